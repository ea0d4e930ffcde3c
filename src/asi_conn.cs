using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

[StructLayout(LayoutKind.Sequential, Pack = 8)]
public class asi_conndatas : asi_stddatas
{
  /// <summary>
  /// The connection's own name (1280) and the name of the connection it joins (1177).
  /// </summary>
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
  public char[] symbol___ = new char[512];
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
  public char[] refsymbol___ = new char[512];
}

/// <summary>
/// A connection: a flag on one point, its name above and the name of the connection it joins
/// below. The engine is told of it as the element 0xC0000012 with subtype 5, which inityengine_e
/// writes as a connection record carrying the object that bears the joined name, and a resistor
/// from its point to that object's point.
/// </summary>
public class asi_conn : asi_stdobj<asi_conndatas>
{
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
    MoveToEx_(rotation, 0, 10, null);
    LineTo_(rotation, 6, 10);
    LineTo_(rotation, 6, 4);
    LineTo_(rotation, 16, 4);
    LineTo_(rotation, 20, 10);
    LineTo_(rotation, 16, 16);
    LineTo_(rotation, 6, 16);
    LineTo_(rotation, 6, 10);
    Rect rect = new Rect();
    SetBkMode(0);
    string name = tostr(D.symbol___), joined = tostr(D.refsymbol___);
    SetRect(ref rect, -10, -10, 30, 2);
    DrawText_(rotation, name, name.Length, ref rect, 293u);
    SetRect(ref rect, -10, 18, 30, 30);
    DrawText_(rotation, joined, joined.Length, ref rect, 293u);
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_ELEC;
    connexionsx[0] = 0;
    connexionsy[0] = 10;
    nconnexion[0] = 1;
  }

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case ASIOBJ + NPARAM + READONLY: value = 0xC0000012u; return 1;
      case ASIOBJ + TYPE + READONLY: value = 5; return 1;
      case SYMBOL: value = D.symbol___; return 1;
      case 1177: value = D.refsymbol___; return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  public override int setproperties___(int propertie, object value)
  {
    switch (propertie)
    {
      case LARGEUR:
      case HAUTEUR:
        return 0;
      case SYMBOL: D.symbol___ = (char[])value; return 1;
      case 1177: D.refsymbol___ = (char[])value; return 1;
    }
    return base.setproperties___(propertie, value);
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
