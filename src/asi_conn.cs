using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

[StructLayout(LayoutKind.Sequential, Pack = 8)]
public class asi_conndatas : asi_elecdatas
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
public class asi_conn : asi_elecpart<asi_conndatas>
{
  public asi_conn() : base(0xC0000012, 20, 20, 1, true) { }

  protected override (int x, int y)[] points() => new[] { (0, 10) };

  protected override object subtype() => 5;

  protected override void symbol(int rotation)
  {
    MoveToEx_(rotation, 0, 10, null);
    LineTo_(rotation, 6, 10);
    LineTo_(rotation, 6, 4);
    LineTo_(rotation, 16, 4);
    LineTo_(rotation, 20, 10);
    LineTo_(rotation, 16, 16);
    LineTo_(rotation, 6, 16);
    LineTo_(rotation, 6, 10);
    Rect rect = new Rect();
    SetBkMode(TRANSPARENT);
    string name = tostr(D.symbol___), joined = tostr(D.refsymbol___);
    SetRect(ref rect, -10, -10, 30, 2);
    DrawText_(rotation, name, name.Length, ref rect, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
    SetRect(ref rect, -10, 18, 30, 30);
    DrawText_(rotation, joined, joined.Length, ref rect, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
  }

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case SYMBOL: value = D.symbol___; return 1;
      case 1177: value = D.refsymbol___; return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  public override int setproperties___(int propertie, object value)
  {
    switch (propertie)
    {
      case SYMBOL: D.symbol___ = asiproperties.stocs(new string((char[])value), 512); return 1;
      case 1177: D.refsymbol___ = asiproperties.stocs(new string((char[])value), 512); return 1;
    }
    return base.setproperties___(propertie, value);
  }
}
