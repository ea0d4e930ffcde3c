using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Pneumatic cylinder, drawn lying with its rod to the right and its ports under the body. Model 0
/// is double acting: the rod goes out while the rear chamber (port 0) is above the front one
/// (port 1) by more than the threshold, and back for the reverse. Model 1 is single acting with a
/// spring return: out while its one port is above the threshold, else back. The rod moves one
/// unit a step over a stroke of 30, and its end shows to detectors as a mechanical connexion.
/// </summary>
public class PneumaticCylinder : asi_pneupart<PneumaticCylinder.datas>
{
  private const int COURSE = 30;

  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public uint model___;
    public double seuilpression___;
    public int position___;
    public int etat1___, etat2___;
  }

  public PneumaticCylinder() : base(100, 20, 2) { }

  protected override uint curmodel { get => D.model___; set => D.model___ = value; }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.seuilpression___ = 100;
    return base.dllinit___(asi, ref datasize);
  }

  public override void init___()
  {
    base.init___();
    D.etat1___ = -1;
    D.etat2___ = -1;
  }

  // The rear port, then the front one, which the single-acting model has not.
  protected override (int x, int y)[] points() =>
    D.model___ == 0 ? new[] { (10, 20), (50, 20) } : new[] { (10, 20) };

  protected override void symbol(int rotation)
  {
    int x = 10 + D.position___;
    Rectangle_(rotation, 0, 0, 60, 20);
    MoveToEx_(rotation, x, 1);
    LineTo_(rotation, x, 19);
    MoveToEx_(rotation, x, 10);
    LineTo_(rotation, x + 60, 10);
    if (D.model___ == 1)
    {
      // The spring, between the piston and the front wall.
      MoveToEx_(rotation, x, 4);
      for (int i = 1; i <= 6; i++)
        LineTo_(rotation, x + (60 - x) * i / 6, i % 2 == 0 ? 4 : 16);
    }
  }

  /// <summary>
  /// Each chamber drawn with the pen of its pressure.
  /// </summary>
  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFD;
    int x = 10 + D.position___;
    SelectObject(D.etat1___ == -1 ? unknowpen : D.etat1___ != 0 ? truepen : falsepen);
    Rectangle_(rotation, 0, 0, x, 20);
    SelectObject(D.etat2___ == -1 ? unknowpen : D.etat2___ != 0 ? truepen : falsepen);
    Rectangle_(rotation, x, 0, 60, 20);
  }

  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
    double front = D.model___ == 0 ? matrixin[1] : 0;
    int position = D.position___;
    if (matrixin[0] - front > D.seuilpression___)
      position = Math.Min(COURSE, position + iEllapsed);
    else if (D.model___ == 1 || front - matrixin[0] > D.seuilpression___)
      position = Math.Max(0, position - iEllapsed);
    int etat1 = matrixin[0] > D.seuilpression___ ? 1 : 0;
    int etat2 = front > D.seuilpression___ ? 1 : 0;
    if (position != D.position___ || etat1 != D.etat1___ || etat2 != D.etat2___)
    {
      D.position___ = position;
      D.etat1___ = etat1;
      D.etat2___ = etat2;
      D.pleaseredraw___ |= 1 | 2;
    }
  }

  /// <summary>
  /// The rod's end, a 4 by 8 rectangle round it.
  /// </summary>
  public override void getmecconnexion___(ref int nconnexion, ref Rect[] rectconn)
  {
    rectconn[0] = new Rect(68 + D.position___, 6, 72 + D.position___, 14);
    nconnexion = 1;
  }
}
