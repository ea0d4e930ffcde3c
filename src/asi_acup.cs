using System;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Pneumatic accumulator (air tank), its port on top. It keeps the pressure it was filled to, in
/// its data, so also from one run to the next: it writes that pressure on its port at each step,
/// and after the first SETTLE steps of run mode, the time the lines it feeds take to reach it (the
/// matrix halves a two-point difference a step), it takes the port's pressure as its own, so it
/// fills and empties with the network and holds what it had when cut off.
/// </summary>
public class asi_acup : asi_pneuport<asi_pneudatas>
{
  private const int SETTLE = 20;
  private int steps;

  public asi_acup() : base(40, ASI_MATRIX_WRITE, 1) { }

  public override void init___()
  {
    base.init___();
    steps = 0;
  }

  protected override void symbol(int rotation)
  {
    MoveToEx_(rotation, 10, 0);
    LineTo_(rotation, 10, 10);
    Ellipse_(rotation, 0, 10, 20, 40);
  }

  protected override double value(double port)
  {
    if (steps < SETTLE)
      steps++;
    else
      D.pression___ = port;
    return D.pression___;
  }
}
