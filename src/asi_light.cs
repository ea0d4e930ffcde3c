using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

[StructLayout(LayoutKind.Sequential, Pack = 8)]
public class asi_lightdatas : asi_elecdatas
{
  /// <summary>
  /// -1 unknown (till the engine's first values), 0 off, 1 lit.
  /// </summary>
  public int lit___;
}

/// <summary>
/// A light: a circle crossed, between two points. The engine is told of it as an output
/// (0x8000000C, subtype 0); the measured value of its values answer (0x202) lights it when it is
/// above 0.01 either way, the threshold the answer's own states use.
/// </summary>
public class asi_light : asi_elecpart<asi_lightdatas>
{
  public asi_light() : base(0x8000000C, 40, 20, 0, true) { }

  protected override (int x, int y)[] points() => new[] { (0, 10), (40, 10) };

  protected override object subtype() => 0;

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.lit___ = -1;
    return base.dllinit___(asi, ref datasize);
  }

  public override void init___()
  {
    base.init___();
    D.lit___ = -1;
    D.pleaseredraw___ |= ONLYVISUALISATION;
  }

  void bulb(int rotation)
  {
    SelectObject(GetStockObject(NULL_BRUSH));
    Ellipse_(rotation, 10, 0, 30, 20);
    MoveToEx_(rotation, 13, 3, null);
    LineTo_(rotation, 27, 17);
    MoveToEx_(rotation, 27, 3, null);
    LineTo_(rotation, 13, 17);
  }

  protected override void symbol(int rotation)
  {
    MoveToEx_(rotation, 0, 10, null);
    LineTo_(rotation, 10, 10);
    MoveToEx_(rotation, 30, 10, null);
    LineTo_(rotation, 40, 10);
    bulb(rotation);
  }

  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= 253;
    SelectObject(D.lit___ == 1 ? truepen : D.lit___ == 0 ? falsepen : unknowpen);
    bulb(rotation);
  }

  public override int setproperties___(int propertie, object value)
  {
    if (propertie == (int)propertyfield.DATA_SIGNEDFLOAT)
    {
      onoff(ref D.lit___, value);
      return 1;
    }
    return base.setproperties___(propertie, value);
  }
}
