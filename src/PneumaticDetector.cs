using System;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Pneumatic limit detector: a roller valve, its outlet A on top and its inlet P below, the roller
/// on the right. While a mechanical connexion (a cylinder's rod end) touches the roller, P is
/// joined to A; else A is exhausted to 0 and P blocked.
/// </summary>
public class PneumaticDetector : asi_pneupart<asi_stddatas>
{
  private int touched;

  public PneumaticDetector() : base(30, 40) { }

  public override void init___()
  {
    base.init___();
    touched = 0;
  }

  protected override (int x, int y)[] points() => new[] { (10, 0), (10, 40) };

  protected override void symbol(int rotation)
  {
    MoveToEx_(rotation, 10, 0);
    LineTo_(rotation, 10, 10);
    MoveToEx_(rotation, 10, 30);
    LineTo_(rotation, 10, 40);
    Rectangle_(rotation, 0, 10, 20, 30);
    MoveToEx_(rotation, 20, 20);
    LineTo_(rotation, 22, 20);
    Ellipse_(rotation, 22, 16, 30, 24);
  }

  /// <summary>
  /// Touched: the passage from P to A; else P's bar.
  /// </summary>
  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFD;
    SelectObject(touched != 0 ? truepen : falsepen);
    MoveToEx_(rotation, 10, 30);
    LineTo_(rotation, 10, touched != 0 ? 10 : 25);
    if (touched == 0)
    {
      MoveToEx_(rotation, 7, 25);
      LineTo_(rotation, 13, 25);
    }
  }

  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
    Rect roller = new Rect(22, 16, 30, 24);
    uint o = 0;
    int t = ismecconnexiontrue___(ref roller, (uint)gasi.asiobjs.IndexOf(this), ref o) ? 1 : 0;
    if (t != touched)
    {
      touched = t;
      D.pleaseredraw___ |= 2;
    }
    if (touched != 0)
    {
      matrixwrite[1] = ASI_MATRIX_CONNECT;
      matrixout[1] = 0;
    }
    else
    {
      matrixwrite[0] = ASI_MATRIX_WRITE;
      matrixout[0] = 0;
      matrixwrite[1] = ASI_MATRIX_BLOCK;
    }
  }
}
