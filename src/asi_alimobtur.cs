using System;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Pneumatic plug: the bar that closes its port, on top. In run mode it blocks the port, as
/// asi_vannepneu blocks its ports when closed.
/// </summary>
public class asi_alimobtur : asi_pneuport<asi_stddatas>
{
  public asi_alimobtur() : base(10, ASI_MATRIX_BLOCK) { }

  protected override void symbol(int rotation)
  {
    MoveToEx_(rotation, 10, 0);
    LineTo_(rotation, 10, 8);
    MoveToEx_(rotation, 4, 8);
    LineTo_(rotation, 16, 8);
  }
}
