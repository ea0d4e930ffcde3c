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
/// Base of the pneumatic library parts: their size when made, their ports, all pneumatic, the
/// start of their drawing and their models. nmodels is the number of models the panel offers; 1
/// for a part that has only panel rows, 0 for one the panel does not open on.
/// </summary>
public abstract class asi_pneupart<T> : asi_stdobj<T> where T : asi_stddatas, new()
{
  private readonly uint largeur, hauteur;
  private readonly int nmodels;

  protected asi_pneupart(uint largeur, uint hauteur, int nmodels = 0)
  {
    this.largeur = largeur;
    this.hauteur = hauteur;
    this.nmodels = nmodels;
  }

  /// <summary>
  /// The ports in the engine's order, (x, y) in the part.
  /// </summary>
  protected abstract (int x, int y)[] ports();

  /// <summary>
  /// What the part draws with the static pen.
  /// </summary>
  protected abstract void symbol(int rotation);

  /// <summary>
  /// The model, kept in the data of a part that has several.
  /// </summary>
  protected virtual uint curmodel { get => 0; set { } }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = largeur;
    D.hauteur___ = hauteur;
    return base.dllinit___(asi, ref datasize);
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
    symbol(rotation);
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    var l = ports();
    for (int k = 0; k < l.Length; k++)
    {
      connexiontype[k] = ASI_TECHNOLOGY_PNEU;
      connexionsx[k] = l[k].x;
      connexionsy[k] = l[k].y;
    }
    nconnexion[0] = l.Length;
  }

  public override object getconf___(out uint model, out int nmodel)
  {
    if (nmodels == 0)
      return base.getconf___(out model, out nmodel);
    model = curmodel;
    nmodel = nmodels;
    return D;
  }

  public override int setconf___(uint model, object P)
  {
    if (model == uint.MaxValue || model == curmodel || model >= nmodels) return 0;
    curmodel = model;
    D.pleaseredraw___ |= 15;
    return 2;
  }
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

  protected override (int x, int y)[] ports() => new[] { (10, 0) };

  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
    matrixwrite[0] = mode;
    matrixout[0] = value(matrixin[0]);
  }
}
