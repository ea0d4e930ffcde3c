using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// An electrical supply: a rail bar under its label, with one point at the foot of its stem. The
/// engine learns what it is from its command on 0x55667788: inityengine_e writes 0x80000000 to
/// 0x80000003 as a DC source (0 V, 24 V, the adjustable supply's voltage, the neutral at 0 V) and
/// 0x80000004 to 0x80000006 as the AC phases L1, L2, L3 (220 V at 0, 120 and 240 degrees).
/// </summary>
public class asi_alim<T> : asi_stdobj<T> where T : asi_stddatas, new()
{
  private readonly uint command;
  private readonly string label;

  protected asi_alim(uint command, string label)
  {
    this.command = command;
    this.label = label;
  }

  protected virtual string text() => label;

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 20;
    D.hauteur___ = 20;
    return base.dllinit___(asi, ref datasize);
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 254;
    resetminmax();
    SelectObject(staticpen);
    Rect rect = new Rect();
    SetRect(ref rect, -10, 0, 30, 8);
    SetBkMode(0);
    string s = text();
    DrawText_(rotation, s, s.Length, ref rect, 293u);
    MoveToEx_(rotation, 2, 10, null);
    LineTo_(rotation, 18, 10);
    MoveToEx_(rotation, 10, 10, null);
    LineTo_(rotation, 10, 20);
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_ELEC;
    connexionsx[0] = 10;
    connexionsy[0] = 20;
    nconnexion[0] = 1;
  }

  public override int getproperties___(int propertie, ref object value)
  {
    if (propertie == ASIOBJ + NPARAM + READONLY)
    {
      value = command;
      return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  /// <summary>
  /// The size is the drawing's, so width and height are refused, as the first commit's parts do.
  /// </summary>
  public override int setproperties___(int propertie, object value)
  {
    if (propertie == LARGEUR || propertie == HAUTEUR)
      return 0;
    return base.setproperties___(propertie, value);
  }
}

public class asi_alim0v : asi_alim<asi_stddatas> { public asi_alim0v() : base(0x80000000, "0V") { } }
public class asi_alim24v : asi_alim<asi_stddatas> { public asi_alim24v() : base(0x80000001, "+24V") { } }
public class asi_alimn : asi_alim<asi_stddatas> { public asi_alimn() : base(0x80000003, "N") { } }
public class asi_aliml1 : asi_alim<asi_stddatas> { public asi_aliml1() : base(0x80000004, "L1") { } }
public class asi_aliml2 : asi_alim<asi_stddatas> { public asi_aliml2() : base(0x80000005, "L2") { } }
public class asi_aliml3 : asi_alim<asi_stddatas> { public asi_aliml3() : base(0x80000006, "L3") { } }

[StructLayout(LayoutKind.Sequential, Pack = 8)]
public class asi_alimvdatas : asi_stddatas
{
  public double tension___;
}

/// <summary>
/// The adjustable DC supply: the engine reads its voltage on 1024 (0x400), and the label shows it.
/// </summary>
public class asi_alimv : asi_alim<asi_alimvdatas>
{
  public asi_alimv() : base(0x80000002, null) { }

  protected override string text() => D.tension___.ToString("0.##") + "V";

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.tension___ = 12.0;
    return base.dllinit___(asi, ref datasize);
  }

  public override int getproperties___(int propertie, ref object value)
  {
    if (propertie == 1024)
    {
      value = D.tension___;
      return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  /// <summary>
  /// One model; the object given makes the editor open the panel on the part's values.
  /// </summary>
  public override object getconf___(out uint model, out int nmodel)
  {
    model = 0;
    nmodel = 1;
    return new object();
  }
}
