using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Thumbwheel coder: the user sets a digit 0..9 with its + and - zones in run mode (or in the
/// properties panel) and the engine puts it on the four outputs, weights 1, 2, 4 and 8. It is the
/// engine's coder element (0x80000011) of subtype 0, with the digit as its parameter.
/// </summary>
public class asi_rcod : asi_logicpart<asi_rcod.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_logicdatas
  {
    public uint setting___;
  }

  public asi_rcod() : base(0x80000011u, 60, 50, 1) { }

  protected override (int x, int y, string label)[] pins() =>
    new[] { (60, 10, "1"), (60, 20, "2"), (60, 30, "4"), (60, 40, "8") };

  protected override object subtype() => 0;

  protected override object param() => (int)D.setting___;

  protected override void drawinside(gdiobj staticpen, gdiobj connexionpen, int rotation)
  {
    Rectangle_(rotation, 14, 3, 34, 13);
    text(rotation, "+", 14, 3, 34, 13);
    Rectangle_(rotation, 14, 16, 34, 34);
    text(rotation, D.setting___.ToString(), 14, 16, 34, 34);
    Rectangle_(rotation, 14, 37, 34, 47);
    text(rotation, "-", 14, 37, 34, 47);
  }

  /// <summary>
  /// Zone 1 is the + key, zone 2 the - key.
  /// </summary>
  public override void getactionzones___(int rotation, ref decimal[] nactionzones, ref int[] rect, ref int[] id)
  {
    rect[0] = 14; rect[1] = 3; rect[2] = 34; rect[3] = 13; id[0] = 1;
    rotaterect_(rotation, ref rect[0], ref rect[1], ref rect[2], ref rect[3]);
    rect[4] = 14; rect[5] = 37; rect[6] = 34; rect[7] = 47; id[1] = 2;
    rotaterect_(rotation, ref rect[4], ref rect[5], ref rect[6], ref rect[7]);
    nactionzones[0] = 2;
  }

  /// <summary>
  /// On release the digit steps up or down, 9 wrapping to 0 and back, and the engine gets it as
  /// a fast event.
  /// </summary>
  public override void mouseevent___(int _event, int zone)
  {
    if (_event != 1)
      return;
    D.setting___ = (D.setting___ + (zone == 1 ? 1u : 9u)) % 10;
    D.pleaseredraw___ |= 3;
    yfastevent___(gasi, 0, D.setting___);
  }
}
