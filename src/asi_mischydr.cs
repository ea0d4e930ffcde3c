using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Hydraulic line parts between two ports, one a model: 0 a check valve, free from the left port
/// to the right one, which the engine takes by the type 0x80000008 (a check valve record); 1 a
/// throttle, type 0x80000003 (a resistor record carrying the resistance, 0x101). A values answer
/// gives the states of the ports (0x60000000, 0x60000001), drawn on them, and for the check valve
/// whether the left port's pressure is under the right one's (0x60000002): the ball then sits on
/// its seat.
/// </summary>
public class asi_mischydr : asi_hydrpart<asi_mischydr.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_hydrdatas
  {
    public double resistance___ = 100;
    public int closed___;
  }

  public asi_mischydr() : base(40, 20, 2, (0, 10, 10, 10), (40, 10, 30, 10)) { }

  protected override uint type() => D.model___ == 0 ? 0x80000008u : 0x80000003u;

  protected override void symbol(gdiobj mobilpen, int rotation)
  {
    if (D.model___ == 0)
    {
      int x = D.closed___ == 1 ? 16 : 11;
      MoveToEx_(rotation, 10, 10, null);
      LineTo_(rotation, x, 10);
      Ellipse_(rotation, x, 5, x + 10, 15);
      MoveToEx_(rotation, 30, 3, null);
      LineTo_(rotation, 24, 10);
      LineTo_(rotation, 30, 17);
      MoveToEx_(rotation, 24, 10, null);
      LineTo_(rotation, 30, 10);
    }
    else
    {
      MoveToEx_(rotation, 10, 10, null);
      LineTo_(rotation, 30, 10);
      MoveToEx_(rotation, 12, 3, null);
      LineTo_(rotation, 20, 7);
      LineTo_(rotation, 28, 3);
      MoveToEx_(rotation, 12, 17, null);
      LineTo_(rotation, 20, 13);
      LineTo_(rotation, 28, 17);
    }
  }

  public override int getproperties___(int propertie, ref object value)
  {
    if (propertie == 0x101)
    {
      value = D.resistance___;
      return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  public override int setproperties___(int propertie, object value)
  {
    if (propertie == 0x60000002)
      return set(ref D.closed___, Convert.ToInt32(value), 3);
    return base.setproperties___(propertie, value);
  }

  public override void init___()
  {
    base.init___();
    D.closed___ = 0;
  }
}
