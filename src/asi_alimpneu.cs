using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Pneumatic supply: a circle holding the hollow triangle of air, its port on top. In run mode it
/// writes its pressure on the port; pressures are in hundredths of a bar, as the probe reads them.
/// </summary>
public class asi_alimpneu : asi_stdobj<asi_alimpneu.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public double pression___;
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 20;
    D.hauteur___ = 30;
    D.pression___ = 600;
    return base.dllinit___(asi, ref datasize);
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
    MoveToEx_(rotation, 10, 0);
    LineTo_(rotation, 10, 10);
    Ellipse_(rotation, 0, 10, 20, 30);
    MoveToEx_(rotation, 10, 14);
    LineTo_(rotation, 15, 23);
    LineTo_(rotation, 5, 23);
    LineTo_(rotation, 10, 14);
  }

  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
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
