using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Hydraulic tank, the return of the circuit: an open box that the line from its port, above,
/// dips into. The engine takes it by the type 0x80000001, which inityengine writes as a reservoir
/// at the port.
/// </summary>
public class asi_alimexhydr : asi_hydrpart<asi_hydrdatas>
{
  public asi_alimexhydr() : base(20, 20, 0, (10, 0, 10, 16)) { }

  protected override uint type() => 0x80000001u;

  protected override void symbol(gdiobj mobilpen, int rotation)
  {
    MoveToEx_(rotation, 0, 8, null);
    LineTo_(rotation, 0, 20);
    LineTo_(rotation, 20, 20);
    LineTo_(rotation, 20, 8);
  }
}
