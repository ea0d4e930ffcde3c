using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Pneumatic accumulator (air tank), its port on top. It keeps the pressure it was filled to, in
/// its data, so also from one run to the next: it writes that pressure on its port at each step,
/// and after the first SETTLE steps of run mode, the time the lines it feeds take to reach it (the
/// matrix halves a two-point difference a step), it takes the port's pressure as its own, so it
/// fills and empties with the network and holds what it had when cut off.
/// </summary>
public class asi_acup : asi_stdobj<asi_acup.datas>
{
  private const int SETTLE = 20;
  private int steps;

  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public double pression___;
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 20;
    D.hauteur___ = 40;
    return base.dllinit___(asi, ref datasize);
  }

  public override void init___()
  {
    base.init___();
    steps = 0;
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
    MoveToEx_(rotation, 10, 0);
    LineTo_(rotation, 10, 10);
    Ellipse_(rotation, 0, 10, 20, 40);
  }

  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
    if (steps < SETTLE)
      steps++;
    else
      D.pression___ = matrixin[0];
    matrixwrite[0] = ASI_MATRIX_WRITE;
    matrixout[0] = D.pression___;
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_PNEU;
    connexionsx[0] = 10;
    connexionsy[0] = 0;
    nconnexion[0] = 1;
  }

  public override object getconf___(out uint model, out int nmodel)
  {
    model = 0;
    nmodel = 1;
    return D;
  }
}
