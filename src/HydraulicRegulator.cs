using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Hydraulic pressure regulator between an inlet (left) and an outlet (right): a box crossed by
/// the regulating arrow, its adjustable spring above. The engine takes it by the type 0x80000014
/// with subtype 11, the two-port regulator record, which carries the set pressure (0x50000001).
/// A values answer gives the measured value (0x202), written beside it, and the states of its
/// ports (0x60000000, 0x60000001), drawn on them.
/// </summary>
public class HydraulicRegulator : asi_hydrpart<HydraulicRegulator.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_hydrdatas
  {
    public double pressure___ = 500000; // ten-thousandths of a bar, as the panel's regulator pressures
    public double measure___;
  }

  public HydraulicRegulator() : base(50, 40, 1, (0, 30, 10, 30), (50, 30, 40, 30)) { }

  protected override uint type() => 0x80000014u;

  protected override void symbol(gdiobj mobilpen, int rotation)
  {
    Rectangle_(rotation, 10, 10, 40, 40);
    MoveToEx_(rotation, 10, 30, null);
    LineTo_(rotation, 20, 30);
    LineTo_(rotation, 30, 20);
    LineTo_(rotation, 40, 30);
    filled(rotation, new decimal[,] { { 30, 20 }, { 22, 22 }, { 28, 28 } });
    MoveToEx_(rotation, 25, 10, null);
    LineTo_(rotation, 21, 8);
    LineTo_(rotation, 29, 5);
    LineTo_(rotation, 21, 2);
    LineTo_(rotation, 25, 0);
    MoveToEx_(rotation, 18, 9, null);
    LineTo_(rotation, 32, 1);
  }

  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    base.visudraw___(truepen, falsepen, unknowpen, rotation);
    text(rotation, 45, 0, D.measure___);
  }

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case TYPE: value = 11; return 1;
      case 0x50000001: value = D.pressure___; return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  public override int setproperties___(int propertie, object value)
  {
    if (propertie == 0x202)
      return set(ref D.measure___, Convert.ToDouble(value), 2);
    return base.setproperties___(propertie, value);
  }

  public override void init___()
  {
    base.init___();
    D.measure___ = 0;
  }
}
