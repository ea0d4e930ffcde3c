using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Hydraulic 2/2 valve: one box between two ports, a through arrow when open and two stops when
/// closed, its drive above it. The drive is the model: 0 a lever that a press on the valve throws
/// over, 1 a push button that holds it open while pressed, with a spring (drawn below) that
/// closes it on release. The valve keeps its position and tells it to the engine by a fast event
/// under its id, as asi_vannehydr does; the engine takes it by the type 0x80000015 with subtype 0,
/// and a values answer gives the states of its ports (0x60000000, 0x60000001), drawn on them.
/// </summary>
public class asi_valvehydr : asi_hydrpart<asi_valvehydr.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_hydrdatas
  {
    public int position___;
  }

  public asi_valvehydr() : base(50, 40, 2, (0, 20, 10, 20), (50, 20, 40, 20)) { }

  protected override uint type() => 0x80000015u;

  protected override void symbol(gdiobj mobilpen, int rotation)
  {
    Rectangle_(rotation, 10, 10, 40, 30);
    MoveToEx_(rotation, 25, 10, null);
    LineTo_(rotation, 25, 5);
    if (D.model___ == 0)
      LineTo_(rotation, D.position___ != 0 ? 32 : 18, 0);
    else
    {
      Rectangle_(rotation, 19, 1, 31, 5);
      MoveToEx_(rotation, 25, 30, null);
      LineTo_(rotation, 21, 33);
      LineTo_(rotation, 29, 36);
      LineTo_(rotation, 25, 40);
    }
    if (D.position___ != 0)
    {
      MoveToEx_(rotation, 10, 20, null);
      LineTo_(rotation, 40, 20);
      filled(rotation, new decimal[,] { { 33, 16 }, { 40, 20 }, { 33, 24 } });
    }
    else
    {
      MoveToEx_(rotation, 10, 20, null);
      LineTo_(rotation, 18, 20);
      MoveToEx_(rotation, 18, 15, null);
      LineTo_(rotation, 18, 25);
      MoveToEx_(rotation, 40, 20, null);
      LineTo_(rotation, 32, 20);
      MoveToEx_(rotation, 32, 15, null);
      LineTo_(rotation, 32, 25);
    }
  }

  public override void getactionzones___(int rotation, ref decimal[] nactionzones, ref int[] rect, ref int[] id)
  {
    rect[0] = 10;
    rect[1] = 0;
    rect[2] = 40;
    rect[3] = 30;
    rotaterect_(rotation, ref rect[0], ref rect[1], ref rect[2], ref rect[3]);
    id[0] = 1;
    nactionzones[0] = 1;
  }

  /// <summary>
  /// A press (2) throws the lever over or pushes the button; a release (1) lets the button's
  /// spring close the valve. A change is drawn and sent to the engine.
  /// </summary>
  public override void mouseevent___(int _event, int zone)
  {
    int position = D.position___;
    if (_event == 2)
      position = (D.model___ == 0) ? 1 - D.position___ : 1;
    if (_event == 1 && D.model___ == 1)
      position = 0;
    if (position != D.position___)
    {
      D.position___ = position;
      D.pleaseredraw___ |= 3;
      yfasteventh___(gasi, 0, position);
    }
  }

  public override void init___()
  {
    base.init___();
    D.position___ = 0;
  }
}
