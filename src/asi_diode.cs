using System;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// A diode: anode on the left point, cathode on the right. The engine is told of it by the
/// command 0x8000000D with subtype 0, which inityengine_e writes as a two-point diode.
/// </summary>
public class asi_diode : asi_elecpart<asi_elecdatas>
{
  public asi_diode() : base(0x8000000D, 40, 20, 0, true) { }

  protected override (int x, int y)[] points() => new[] { (0, 10), (40, 10) };

  protected override object subtype() => 0;

  protected override void symbol(int rotation)
  {
    MoveToEx_(rotation, 0, 10, null);
    LineTo_(rotation, 15, 10);
    MoveToEx_(rotation, 25, 10, null);
    LineTo_(rotation, 40, 10);
    MoveToEx_(rotation, 25, 3, null);
    LineTo_(rotation, 25, 17);
    SelectObject(GetStockObject(BLACK_BRUSH));
    decimal[,] points = { { 15, 3 }, { 15, 17 }, { 25, 10 } };
    Polygon_(rotation, points, 3);
  }
}
