using System;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Pneumatic supply: a circle holding the hollow triangle of air, its port on top. In run mode it
/// writes its pressure on the port; pressures are in hundredths of a bar, as the probe reads them.
/// </summary>
public class asi_alimpneu : asi_pneuport<asi_pneudatas>
{
  public asi_alimpneu() : base(30, ASI_MATRIX_WRITE, 1) { }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.pression___ = 600;
    return base.dllinit___(asi, ref datasize);
  }

  protected override double value(double port) => D.pression___;

  protected override void symbol(int rotation)
  {
    MoveToEx_(rotation, 10, 0);
    LineTo_(rotation, 10, 10);
    Ellipse_(rotation, 0, 10, 20, 30);
    MoveToEx_(rotation, 10, 14);
    LineTo_(rotation, 15, 23);
    LineTo_(rotation, 5, 23);
    LineTo_(rotation, 10, 14);
  }
}
