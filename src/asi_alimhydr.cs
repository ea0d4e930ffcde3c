using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Hydraulic supply: a circle with a filled triangle, its port below. The engine takes it as a
/// source (type 0x80000000): inityengine writes a reservoir one grid unit above the port and a
/// source from there to the port, followed by the flow (0x500) and the pressure (0x400, divided
/// by 1000 there). One model; the conf is not null, so the panel opens on the part's values.
/// </summary>
public class asi_alimhydr : asi_hydrpart<asi_alimhydr.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_hydrdatas
  {
    public double pressure___ = 10000; // hundredths of a bar, as the panel's pressures
    public double flow___ = 10;
  }

  public asi_alimhydr() : base(20, 30, 1, (10, 30, 10, 20)) { }

  protected override uint type() => 0x80000000u;

  protected override void symbol(gdiobj mobilpen, int rotation)
  {
    Ellipse_(rotation, 0, 0, 20, 20);
    filled(rotation, new decimal[,] { { 5, 8 }, { 15, 8 }, { 10, 17 } });
  }

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case 0x400: value = D.pressure___; return 1;
      case 0x500: value = D.flow___; return 1;
    }
    return base.getproperties___(propertie, ref value);
  }
}
