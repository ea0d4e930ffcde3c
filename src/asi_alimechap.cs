using System;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Pneumatic exhaust: the triangle pointing away from its port, on top. In run mode it brings the
/// port to 0.
/// </summary>
public class asi_alimechap : asi_stdobj<asi_stddatas>
{
  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 20;
    D.hauteur___ = 20;
    return base.dllinit___(asi, ref datasize);
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
    MoveToEx_(rotation, 10, 0);
    LineTo_(rotation, 10, 8);
    MoveToEx_(rotation, 4, 8);
    LineTo_(rotation, 16, 8);
    LineTo_(rotation, 10, 18);
    LineTo_(rotation, 4, 8);
  }

  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
    matrixwrite[0] = ASI_MATRIX_WRITE;
    matrixout[0] = 0;
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_PNEU;
    connexionsx[0] = 10;
    connexionsy[0] = 0;
    nconnexion[0] = 1;
  }
}
