using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Numeric display between two points: it shows the number that the engine measures across it.
/// It is the engine's output element (0x8000000C) of subtype 9, whose parameter is the display's
/// resistance, set by the user.
/// </summary>
public class asi_affi : asi_logicpart<asi_affi.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_logicdatas
  {
    public double resistance___;
    public double value___;
  }

  public asi_affi() : base(0x8000000Cu, 80, 40, 1) { }

  protected override (int x, int y, string label)[] pins() =>
    new[] { (0, 10, "+"), (0, 30, "-") };

  protected override object subtype() => 9;

  protected override object param() => D.resistance___;

  protected override void setvalue(double v)
  {
    D.value___ = v;
  }

  protected override void drawinside(gdiobj staticpen, gdiobj connexionpen, int rotation)
  {
    Rectangle_(rotation, 24, 8, 66, 32);
  }

  protected override void visuinside(gdiobj truepen, gdiobj falsepen, int rotation)
  {
    SelectObject(truepen);
    text(rotation, D.value___.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), 24, 8, 66, 32);
  }

  public override void init___()
  {
    base.init___();
    D.value___ = 0;
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.resistance___ = 1e6;
    return base.dllinit___(asi, ref datasize);
  }
}
