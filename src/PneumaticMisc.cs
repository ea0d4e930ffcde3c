using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Small pneumatic parts, by model. 0, the OR (shuttle) valve: its outlet on top gets the higher
/// of its two inlets' pressures (left and right). 1, the AND (two-pressure) valve: the lower. 2,
/// the check valve: the left port is joined to the right one while it is above it, else both are
/// blocked, so no air goes back.
/// </summary>
public class PneumaticMisc : asi_pneupart<PneumaticMisc.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public uint model___;
  }

  public PneumaticMisc() : base(40, 20, 3) { }

  protected override uint curmodel { get => D.model___; set => D.model___ = value; }

  // The left and right ports, then the outlet on top, which the check valve has not.
  protected override (int x, int y)[] points() =>
    D.model___ == 2 ? new[] { (0, 10), (40, 10) } : new[] { (0, 10), (40, 10), (20, 0) };

  protected override void symbol(int rotation)
  {
    if (D.model___ == 2)
    {
      // The ball against its seat, air going from left to right.
      MoveToEx_(rotation, 0, 10);
      LineTo_(rotation, 15, 10);
      MoveToEx_(rotation, 12, 3);
      LineTo_(rotation, 18, 10);
      LineTo_(rotation, 12, 17);
      Ellipse_(rotation, 18, 5, 28, 15);
      MoveToEx_(rotation, 28, 10);
      LineTo_(rotation, 40, 10);
      return;
    }
    Rectangle_(rotation, 5, 5, 35, 20);
    MoveToEx_(rotation, 0, 10);
    LineTo_(rotation, 5, 10);
    MoveToEx_(rotation, 35, 10);
    LineTo_(rotation, 40, 10);
    MoveToEx_(rotation, 20, 0);
    LineTo_(rotation, 20, 5);
    if (D.model___ == 0)
      Ellipse_(rotation, 16, 7, 24, 15);
    else
    {
      // The two seats of the AND valve.
      Rectangle_(rotation, 8, 7, 14, 15);
      Rectangle_(rotation, 26, 7, 32, 15);
    }
  }

  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
    switch (D.model___)
    {
      case 0:
        matrixwrite[2] = ASI_MATRIX_WRITE;
        matrixout[2] = Math.Max(matrixin[0], matrixin[1]);
        break;
      case 1:
        matrixwrite[2] = ASI_MATRIX_WRITE;
        matrixout[2] = Math.Min(matrixin[0], matrixin[1]);
        break;
      case 2:
        if (matrixin[0] > matrixin[1])
        {
          matrixwrite[0] = ASI_MATRIX_CONNECT;
          matrixout[0] = 1;
        }
        else
        {
          matrixwrite[0] = ASI_MATRIX_BLOCK;
          matrixwrite[1] = ASI_MATRIX_BLOCK;
        }
        break;
    }
  }
}
