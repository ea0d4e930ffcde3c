using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Pneumatic pressure regulator: its inlet on the left, its outlet on the right. In run mode the
/// outlet gets the inlet's pressure, limited to the set one. The setting is kept in the
/// ten-thousandths of a bar of the panel's pneumatic regulator rows (_doublepressureregulpneu),
/// a hundred times the matrix's unit.
/// </summary>
public class PneumaticRegulator : asi_stdobj<PneumaticRegulator.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public double pression___;
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 40;
    D.hauteur___ = 20;
    D.pression___ = 30000;
    return base.dllinit___(asi, ref datasize);
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFE;
    resetminmax();
    SelectObject(staticpen);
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

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    connexiontype[0] = ASI_TECHNOLOGY_PNEU;
    connexionsx[0] = 0;
    connexionsy[0] = 10;
    connexiontype[1] = ASI_TECHNOLOGY_PNEU;
    connexionsx[1] = 40;
    connexionsy[1] = 10;
    nconnexion[0] = 2;
  }

  public override object getconf___(out uint model, out int nmodel)
  {
    model = 0;
    nmodel = 1;
    return D;
  }
}
