using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// An input of the circuit: a box that a click in run mode switches on and off, over the point
/// that it feeds. The engine holds it as an input element and takes each new state from a fast
/// event.
/// </summary>
public class asi_inpu : asi_elecpart<asi_inpu.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_elecdatas
  {
    public int value___;
  }

  /// <summary>
  /// The engine command 0xC0000012 with the subtype 1 (0x50000000) makes inityengine_e write it as
  /// an input element (ElementInput) of one point.
  /// </summary>
  public asi_inpu() : base(0xC0000012, 20, 30, 0, false) { }

  protected override (int x, int y)[] points() => new[] { (10, 30) };

  protected override object subtype() => 1;

  protected override void symbol(int rotation)
  {
    SelectObject(GetStockObject(NULL_BRUSH));
    Rectangle_(rotation, 0, 0, 20, 20);
    MoveToEx_(rotation, 10, 20, null);
    LineTo_(rotation, 10, 30);
  }

  /// <summary>
  /// The box in the true pen while on, in the false pen while off.
  /// </summary>
  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= ~ONLYVISUALISATION;
    SelectObject(D.value___ != 0 ? truepen : falsepen);
    SelectObject(GetStockObject(NULL_BRUSH));
    Rectangle_(rotation, 0, 0, 20, 20);
  }

  /// <summary>
  /// The box is the zone that a click switches.
  /// </summary>
  public override void getactionzones___(int rotation, ref decimal[] nactionzones, ref int[] rect, ref int[] id)
  {
    rect[0] = 0;
    rect[1] = 0;
    rect[2] = 20;
    rect[3] = 20;
    rotaterect_(rotation, ref rect[0], ref rect[1], ref rect[2], ref rect[3]);
    id[0] = 1;
    nactionzones[0] = 1;
  }

  /// <summary>
  /// A release of the left button on the box (event 1) switches the input and sends its new state
  /// to the engine.
  /// </summary>
  public override void mouseevent___(int _event, int zone)
  {
    if (_event != 1)
      return;
    D.value___ = D.value___ == 0 ? 1 : 0;
    D.pleaseredraw___ |= ONLYVISUALISATION;
    yfastevent___(gasi, 0, D.value___);
  }

  /// <summary>
  /// A run starts with the input off.
  /// </summary>
  public override void init___()
  {
    base.init___();
    D.value___ = 0;
  }
}
