using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// The data of the pneumatic parts that keep a pressure: the supply's and the accumulator's, and
/// the regulator's setting.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public class asi_pneudatas : asi_stddatas
{
  public double pression___;
}

/// <summary>
/// Base of the pneumatic library parts: their ports, all pneumatic.
/// </summary>
public abstract class asi_pneupart<T> : asi_part<T> where T : asi_stddatas, new()
{
  protected asi_pneupart(uint largeur, uint hauteur, int nmodels = 0) : base(ASI_TECHNOLOGY_PNEU, largeur, hauteur, nmodels) { }
}

/// <summary>
/// Base of the pneumatic parts with one port, on top at (10, 0), 20 wide: supply, exhaust, plug
/// and accumulator. In run mode the part writes on its port at each step, in the given matrix
/// mode, the value it gives from the port's pressure.
/// </summary>
public abstract class asi_pneuport<T> : asi_pneupart<T> where T : asi_stddatas, new()
{
  private readonly int mode;

  protected asi_pneuport(uint hauteur, int mode, int nmodels = 0) : base(20, hauteur, nmodels)
  {
    this.mode = mode;
  }

  protected virtual double value(double port) => 0;

  protected override (int x, int y)[] points() => new[] { (10, 0) };

  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
    matrixwrite[0] = mode;
    matrixout[0] = value(matrixin[0]);
  }
}
