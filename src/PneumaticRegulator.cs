using System;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Pneumatic pressure regulator: its inlet on the left, its outlet on the right. In run mode the
/// outlet gets the inlet's pressure, limited to the set one. The setting is kept in the
/// ten-thousandths of a bar of the panel's pneumatic regulator rows (_doublepressureregulpneu),
/// a hundred times the matrix's unit.
/// </summary>
public class PneumaticRegulator : asi_pneupart<asi_pneudatas>
{
  public PneumaticRegulator() : base(40, 20, 1) { }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.pression___ = 30000;
    return base.dllinit___(asi, ref datasize);
  }

  protected override (int x, int y)[] points() => new[] { (0, 10), (40, 10) };

  protected override void symbol(int rotation)
  {
    MoveToEx_(rotation, 0, 10);
    LineTo_(rotation, 10, 10);
    MoveToEx_(rotation, 30, 10);
    LineTo_(rotation, 40, 10);
    Rectangle_(rotation, 10, 0, 30, 20);
    // The passage, and the slanted arrow of a setting.
    MoveToEx_(rotation, 10, 10);
    LineTo_(rotation, 30, 10);
    MoveToEx_(rotation, 12, 18);
    LineTo_(rotation, 28, 2);
    LineTo_(rotation, 22, 3);
    MoveToEx_(rotation, 28, 2);
    LineTo_(rotation, 27, 8);
  }

  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
    matrixwrite[1] = ASI_MATRIX_WRITE;
    matrixout[1] = Math.Min(matrixin[0], D.pression___ / 100);
  }
}
