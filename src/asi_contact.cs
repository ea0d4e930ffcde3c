using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// A contact of one pole between a point above and a point below: model 0 is open at rest
/// (normally open), model 1 closed at rest (normally closed). It follows the coil or drive that
/// its symbol names: the engine switches it with the coil of that name, and asi reads the symbol
/// before each pass of the run to draw it; a driven contact leaves its rest position.
/// </summary>
public class asi_contact : asi_elecpart<asi_contact.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_elecdatas
  {
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
    public char[] symbol___ = new char[512];
    public int value___;
  }

  /// <summary>
  /// The engine command 0x8000000B makes inityengine_e write it as a contact (Y_ECONTACT) linked
  /// to the coil of its symbol, with its count of poles (0x50000001), its start position
  /// (0x50000000, the model: 0 open, 1 closed) and its final position (0x50000002), the other one.
  /// </summary>
  public asi_contact() : base(0x8000000B, 20, 40, 2, false) { }

  protected override (int x, int y)[] points() => new[] { (10, 0), (10, 40) };

  protected override object subtype() => D.model___;

  bool closed() => (D.value___ != 0) != (D.model___ == 1);

  /// <summary>
  /// The blade from the lower stub goes up to the upper one when closed and leans away when open.
  /// </summary>
  void blade(int rotation)
  {
    MoveToEx_(rotation, 10, 30, null);
    if (closed())
      LineTo_(rotation, 12, 10);
    else
      LineTo_(rotation, 0, 12);
  }

  protected override void symbol(int rotation)
  {
    MoveToEx_(rotation, 10, 0, null);
    LineTo_(rotation, 10, 10);
    if (D.model___ == 1)
      LineTo_(rotation, 14, 10);
    MoveToEx_(rotation, 10, 30, null);
    LineTo_(rotation, 10, 40);
    blade(rotation);
    Rect rect = new Rect();
    SetRect(ref rect, 18, 10, 60, 30);
    SetBkMode(TRANSPARENT);
    DrawText_(rotation, tostr(D.symbol___), D.symbol___.Length, ref rect, DT_LEFT | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
  }

  /// <summary>
  /// The blade in the true pen while closed, in the false pen while open.
  /// </summary>
  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= ~ONLYVISUALISATION;
    SelectObject(closed() ? truepen : falsepen);
    blade(rotation);
  }

  /// <summary>
  /// A contact is an element of the engine, so run___ is not called for it; the pass's
  /// beforerun___ is, and reads the state of the symbol there.
  /// </summary>
  public override void beforerun___()
  {
    int v = 0;
    if (D.symbol___[0] != 0)
      quickvarread(D.symbol___, ref v);
    v = v != 0 ? 1 : 0;
    if (v != D.value___)
    {
      D.value___ = v;
      D.pleaseredraw___ |= ONLYREDRAW | ONLYVISUALISATION;
    }
  }

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case ASIOBJ + TYPE + READONLY + 1: value = 1; return 1;
      case ASIOBJ + TYPE + READONLY + 2: value = (double)(1 - D.model___); return 1;
      case ASIOBJ + SYMBOL: value = D.symbol___; return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  public override int setproperties___(int propertie, object value)
  {
    if (propertie == ASIOBJ + SYMBOL)
    {
      D.symbol___ = asiproperties.stocs(new string((char[])value), 512);
      return 1;
    }
    return base.setproperties___(propertie, value);
  }

  /// <summary>
  /// A run starts at rest; beforerun___ then reads the symbol.
  /// </summary>
  public override void init___()
  {
    base.init___();
    D.value___ = 0;
  }
}
