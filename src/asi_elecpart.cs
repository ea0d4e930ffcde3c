using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// The data that every electrical part holds besides the standard fields: its model, which stays 0
/// for the parts of one model.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public class asi_elecdatas : asi_stddatas
{
  public uint model___;
}

/// <summary>
/// Base of the electrical parts: each is an element of the engine on the _e channel, which
/// inityengine_e writes by its command (0x55667788) and its subtype (0x50000000). It holds the
/// part's size as it is created (and refuses other sizes when fixedsize), its electrical points
/// and its count of models: 0 for none (the panel does not open on it), 1, or 2 that the panel's
/// model row switches between.
/// </summary>
public abstract class asi_elecpart<T> : asi_part<T> where T : asi_elecdatas, new()
{
  private readonly uint command;
  private readonly bool fixedsize;

  protected asi_elecpart(uint command, uint largeur, uint hauteur, int nmodel, bool fixedsize) : base(ASI_TECHNOLOGY_ELEC, largeur, hauteur, nmodel)
  {
    this.command = command;
    this.fixedsize = fixedsize;
  }

  protected override uint curmodel { get => D.model___; set => D.model___ = value; }

  /// <summary>
  /// The subtype, or null for a part that the engine knows by its command alone.
  /// </summary>
  protected virtual object subtype() => null;

  /// <summary>
  /// Takes the measured value of a values answer (0x202) as on (1) when it is above 0.01 either
  /// way, the threshold the answer's own states use, and as off (0) otherwise. A new state has the
  /// running state redrawn; true when the state changed.
  /// </summary>
  protected bool onoff(ref int state, object value)
  {
    int v = Math.Abs(Convert.ToDouble(value)) > 0.01 ? 1 : 0;
    if (v == state)
      return false;
    state = v;
    D.pleaseredraw___ |= ONLYVISUALISATION;
    return true;
  }

  public override int getproperties___(int propertie, ref object value)
  {
    if (propertie == ASIOBJ + NPARAM + READONLY)
    {
      value = command;
      return 1;
    }
    if (propertie == ASIOBJ + TYPE + READONLY && subtype() != null)
    {
      value = subtype();
      return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  /// <summary>
  /// A fixed size is the drawing's, so width and height are refused, as the other parts
  /// do.
  /// </summary>
  public override int setproperties___(int propertie, object value)
  {
    if (fixedsize && (propertie == LARGEUR || propertie == HAUTEUR))
      return 0;
    return base.setproperties___(propertie, value);
  }
}
