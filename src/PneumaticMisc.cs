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
public class PneumaticMisc : asi_stdobj<PneumaticMisc.datas>
{
  private const int NMODELS = 3;

  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public uint model___;
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 40;
    D.hauteur___ = 20;
    return base.dllinit___(asi, ref datasize);
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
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

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_PNEU;
    connexionsx[0] = 0;
    connexionsy[0] = 10;
    connexiontype[1] = ASI_TECHNOLOGY_PNEU;
    connexionsx[1] = 40;
    connexionsy[1] = 10;
    connexiontype[2] = ASI_TECHNOLOGY_PNEU;
    connexionsx[2] = 20;
    connexionsy[2] = 0;
    nconnexion[0] = D.model___ == 2 ? 2 : 3;
  }

  public override object getconf___(out uint model, out int nmodel)
  {
    model = D.model___;
    nmodel = NMODELS;
    return D;
  }

  public override int setconf___(uint model, object P)
  {
    if (model == uint.MaxValue || model == D.model___ || model >= NMODELS) return 0;
    D.model___ = model;
    D.pleaseredraw___ |= 15;
    return 2;
  }
}
