using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// A relay coil: a box between a point above and a point below, named by its symbol. The engine
/// joins it to the contacts that bear the same symbol (inityengine_e finds them by the name 1280);
/// asi gives its state to them, and to any part that reads the symbol, through quickvarwrite. It is
/// energised while the value that the engine measures on it, value 0 of a values answer (0x202),
/// is not 0.
/// </summary>
public class asi_coil : asi_elecpart<asi_coil.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_elecdatas
  {
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
    public char[] symbol___ = new char[512];
    public int value___;
  }

  /// <summary>
  /// The engine command 0x80000008 makes inityengine_e write it as a coil (Y_ECOIL) of two points,
  /// with its subtype (0x50000000): 0, the plain coil. One model.
  /// </summary>
  public asi_coil() : base(0x80000008, 20, 40, 1, false) { }

  protected override (int x, int y)[] points() => new[] { (10, 0), (10, 40) };

  protected override object subtype() => 0;

  protected override void symbol(int rotation)
  {
    SelectObject(GetStockObject(NULL_BRUSH));
    MoveToEx_(rotation, 10, 0, null);
    LineTo_(rotation, 10, 10);
    MoveToEx_(rotation, 10, 30, null);
    LineTo_(rotation, 10, 40);
    Rectangle_(rotation, 0, 10, 20, 30);
    Rect rect = new Rect();
    SetRect(ref rect, 24, 10, 60, 30);
    SetBkMode(TRANSPARENT);
    DrawText_(rotation, tostr(D.symbol___), D.symbol___.Length, ref rect, DT_LEFT | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
  }

  /// <summary>
  /// The box in the true pen while energised, in the false pen otherwise.
  /// </summary>
  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= ~ONLYVISUALISATION;
    SelectObject(D.value___ != 0 ? truepen : falsepen);
    SelectObject(GetStockObject(NULL_BRUSH));
    Rectangle_(rotation, 0, 10, 20, 30);
  }

  public override int getproperties___(int propertie, ref object value)
  {
    if (propertie == ASIOBJ + SYMBOL)
    {
      value = D.symbol___;
      return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  /// <summary>
  /// The measured value of a values answer energises the coil or lets it go, and the new state
  /// is written to its symbol.
  /// </summary>
  public override int setproperties___(int propertie, object value)
  {
    switch (propertie)
    {
      case ASIOBJ + SYMBOL: D.symbol___ = asiproperties.stocs(new string((char[])value), 512); return 1;
      case (int)propertyfield.DATA_SIGNEDFLOAT:
        if (onoff(ref D.value___, value))
          quickvarwrite(D.symbol___, D.value___);
        return 1;
    }
    return base.setproperties___(propertie, value);
  }

  /// <summary>
  /// A run starts with the coil let go, and its symbol with it.
  /// </summary>
  public override void init___()
  {
    base.init___();
    D.value___ = 0;
    quickvarwrite(D.symbol___, 0);
  }
}
