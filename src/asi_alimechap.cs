using System;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Pneumatic exhaust: the triangle pointing away from its port, on top. In run mode it brings the
/// port to 0.
/// </summary>
public class asi_alimechap : asi_pneuport<asi_stddatas>
{
  public asi_alimechap() : base(20, ASI_MATRIX_WRITE) { }

  protected override void symbol(int rotation)
  {
    MoveToEx_(rotation, 10, 0);
    LineTo_(rotation, 10, 8);
    MoveToEx_(rotation, 4, 8);
    LineTo_(rotation, 16, 8);
    LineTo_(rotation, 10, 18);
    LineTo_(rotation, 4, 8);
  }
}
