using System;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// A straight link that loop makes from each segment of a line drawn between two connection
/// points. It sits at its left or upper end and one of its two sizes is 0, so its far end is at
/// (largeur, hauteur) whichever way it runs.
/// </summary>
public class asi_link : asi_part<asi_stddatas>
{
  private readonly int technology;

  protected asi_link(int technology) : base(technology, 0, 0, 0)
  {
    this.technology = technology;
  }

  protected override (int x, int y)[] points() => new[] { (0, 0), ((int)D.largeur___, (int)D.hauteur___) };

  protected override void symbol(int rotation)
  {
    MoveToEx_(rotation, 0, 0, null);
    LineTo_(rotation, D.largeur___, D.hauteur___);
  }

  /// <summary>
  /// Joins the two ends with a wire in the value matrix: mode 2 with the other end's index.
  /// </summary>
  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
    matrixwrite[0] = ASI_MATRIX_CONNECT;
    matrixout[0] = 1;
  }

  /// <summary>
  /// The engine is told of hydraulic links by the type 0x80000002, which inityengine writes as a
  /// two-point hydraulic wire, and of electrical ones by the command 0x8000000A, which
  /// inityengine_e writes as an electrical wire. Pneumatic links stay in the value matrix.
  /// </summary>
  public override int getproperties___(int propertie, ref object value)
  {
    if (propertie == (int)propertyname.type___ && technology == ASI_TECHNOLOGY_HYDR)
    {
      value = 0x80000002u;
      return 1;
    }
    if (propertie == NPARAM && technology == ASI_TECHNOLOGY_ELEC)
    {
      value = 0x8000000Au;
      return 1;
    }
    return base.getproperties___(propertie, ref value);
  }
}

public class PneuLinkH : asi_link { public PneuLinkH() : base(ASI_TECHNOLOGY_PNEU) { } }
public class PneuLinkV : asi_link { public PneuLinkV() : base(ASI_TECHNOLOGY_PNEU) { } }
public class asi_linkhelec : asi_link { public asi_linkhelec() : base(ASI_TECHNOLOGY_ELEC) { } }
public class asi_linkvelec : asi_link { public asi_linkvelec() : base(ASI_TECHNOLOGY_ELEC) { } }
public class HydraulicLinkH : asi_link { public HydraulicLinkH() : base(ASI_TECHNOLOGY_HYDR) { } }
public class HydraulicLinkV : asi_link { public HydraulicLinkV() : base(ASI_TECHNOLOGY_HYDR) { } }
