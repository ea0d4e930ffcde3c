using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Hydraulic accumulator: the gas-over-fluid oval on a line with a port at each end. The engine
/// takes it as storage, by the type 0x80000005: inityengine writes a source between the two ports
/// followed by the volume (0x500) and the precharge pressure (0x400, divided by 10000 there). A
/// values answer gives the states of the ports (0x60000000, 0x60000001), drawn on them.
/// </summary>
public class HydraulicAccumulator : asi_hydrpart<HydraulicAccumulator.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_hydrdatas
  {
    public double pressure___ = 5000; // hundredths of a bar, as the panel's pressures
    public double volume___ = 1;
  }

  public HydraulicAccumulator() : base(30, 40, 1, (0, 40, 15, 40), (30, 40, 15, 40)) { }

  protected override uint type() => 0x80000005u;

  protected override void symbol(gdiobj mobilpen, int rotation)
  {
    Ellipse_(rotation, 5, 0, 25, 30);
    MoveToEx_(rotation, 5, 15, null);
    LineTo_(rotation, 25, 15);
    MoveToEx_(rotation, 15, 30, null);
    LineTo_(rotation, 15, 40);
  }

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case 0x400: value = D.pressure___; return 1;
      case 0x500: value = D.volume___; return 1;
    }
    return base.getproperties___(propertie, ref value);
  }
}
