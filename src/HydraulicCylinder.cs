using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Single-acting hydraulic cylinder, its port under the cap end and a spring in the rod chamber.
/// The engine takes it by the type 0x80000016: inityengine writes a cylinder at the one port with
/// a stroke of 10000, and a values answer gives the rod's position (0x66000000, in the units of
/// that stroke) and a second value (0x66000001), shown beside the rod. The rod's end is the
/// cylinder's mechanical connexion, which detectors see.
/// </summary>
public class HydraulicCylinder : asi_hydrpart<HydraulicCylinder.datas>
{
  const double STROKE = 10000;

  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_hydrdatas
  {
    public double position___;
    public double value2___;
  }

  public HydraulicCylinder() : base(110, 30, 0, (10, 30, 10, 20)) { }

  protected override uint type() => 0x80000016u;

  // The piston's x: 5 retracted, 45 out.
  int piston()
  {
    return 5 + (int)(40 * Math.Min(Math.Max(D.position___ / STROKE, 0), 1));
  }

  protected override void symbol(gdiobj mobilpen, int rotation)
  {
    Rectangle_(rotation, 0, 0, 60, 20);
    int x = piston();
    SelectObject(mobilpen);
    MoveToEx_(rotation, x, 0, null);
    LineTo_(rotation, x, 20);
    Rectangle_(rotation, x, 8, x + 60, 12);
    // The spring, from the piston to the rod end's wall.
    MoveToEx_(rotation, x, 10, null);
    for (int k = 1; k <= 6; k++)
      LineTo_(rotation, x + (60 - x) * k / 6m, k == 6 ? 10 : (k % 2 == 1 ? 3 : 17));
  }

  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    base.visudraw___(truepen, falsepen, unknowpen, rotation);
    text(rotation, 65, 15, D.value2___);
  }

  public override void getmecconnexion___(ref int nconnexion, ref Rect[] rectconn)
  {
    int x = piston() + 60;
    rectconn[0] = new Rect(x - 2, 8, x + 2, 12);
    nconnexion = 1;
  }

  public override int setproperties___(int propertie, object value)
  {
    switch (propertie)
    {
      case 0x66000000: return set(ref D.position___, Convert.ToDouble(value), 3);
      case 0x66000001: return set(ref D.value2___, Convert.ToDouble(value), 2);
    }
    return base.setproperties___(propertie, value);
  }

  public override void init___()
  {
    base.init___();
    D.position___ = 0;
    D.value2___ = 0;
  }
}
