using System;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Pneumatic differential manometer: a dial, its + port below on the left and its - port on the
/// right. In run mode it shows the pressure of + less that of -, in the unit chosen for
/// pneumatics.
/// </summary>
public class asi_manod : asi_pneupart<asi_stddatas>
{
  private string shown = "";

  public asi_manod() : base(40, 40) { }

  public override void init___()
  {
    base.init___();
    shown = "";
  }

  protected override (int x, int y)[] points() => new[] { (10, 40), (30, 40) };

  protected override void symbol(int rotation)
  {
    Ellipse_(rotation, 5, 0, 35, 30);
    MoveToEx_(rotation, 10, 26);
    LineTo_(rotation, 10, 40);
    MoveToEx_(rotation, 30, 26);
    LineTo_(rotation, 30, 40);
  }

  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFD;
    SelectObject(truepen);
    SetBkMode(TRANSPARENT);
    Rect rc = new Rect(0, 5, 40, 25);
    DrawText_(rotation, shown, shown.Length, ref rc, (uint)(Format.DT_SINGLELINE | Format.DT_VCENTER | Format.DT_CENTER));
  }

  /// <summary>
  /// A pressure in hundredths of a bar, in the unit chosen (as the probe scales it).
  /// </summary>
  private static string text(double v)
  {
    string unit = asiproperties.getpressureunit(ASI_TECHNOLOGY_PNEU);
    switch (unit)
    {
      case "psi": v = asiproperties.bartopsi(v / 100); break;
      case "bar": v /= 100; break;
      case "hPa": v *= 10; break;
      case "mPa": v /= 1000; break;
    }
    return v.ToString("0.00") + " " + unit;
  }

  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
    string t = text(matrixin[0] - matrixin[1]);
    if (t != shown)
    {
      shown = t;
      D.pleaseredraw___ |= 2;
    }
  }
}
