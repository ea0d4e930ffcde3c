using System;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Pneumatic plug: the bar that closes its port, on top. In run mode it blocks the port, as
/// asi_vannepneu blocks its ports when closed.
/// </summary>
public class asi_alimobtur : asi_stdobj<asi_stddatas>
{
  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 20;
    D.hauteur___ = 10;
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
  }

  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
    matrixwrite[0] = ASI_MATRIX_BLOCK;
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
