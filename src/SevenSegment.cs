using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Seven-segment display with its decoder: four inputs, weights 1, 2, 4 and 8, and the digit
/// they make lit on the segments, 0..9 then A..F. It is the engine's coder element (0x80000011)
/// of subtype 1, the coder's reverse: the engine reads the inputs and answers the digit as value 0.
/// </summary>
public class SevenSegment : asi_logicpart<SevenSegment.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_logicdatas
  {
    public int digit___;
  }

  /// <summary>
  /// Segments a to g: from (x1, y1) to (x2, y2).
  /// </summary>
  static readonly int[,] segments =
  {
    { 25, 6, 39, 6 }, { 40, 7, 40, 24 }, { 40, 26, 40, 43 }, { 25, 44, 39, 44 },
    { 24, 26, 24, 43 }, { 24, 7, 24, 24 }, { 25, 25, 39, 25 }
  };

  /// <summary>
  /// The segments lit for each digit, bit 0 for a to bit 6 for g.
  /// </summary>
  static readonly int[] lit = { 0x3F, 0x06, 0x5B, 0x4F, 0x66, 0x6D, 0x7D, 0x07, 0x7F, 0x6F, 0x77, 0x7C, 0x39, 0x5E, 0x79, 0x71 };

  public SevenSegment() : base(0x80000011u, 60, 50, 0) { }

  protected override (int x, int y, string label)[] pins() =>
    new[] { (0, 10, "1"), (0, 20, "2"), (0, 30, "4"), (0, 40, "8") };

  protected override object subtype() => 1;

  protected override object param() => 0;

  protected override void setvalue(double v)
  {
    D.digit___ = (int)Math.Round(v);
  }

  void segment(int rotation, int s)
  {
    MoveToEx_(rotation, segments[s, 0], segments[s, 1], null);
    LineTo_(rotation, segments[s, 2], segments[s, 3]);
  }

  protected override void drawinside(gdiobj staticpen, gdiobj connexionpen, int rotation)
  {
    SelectObject(connexionpen);
    for (int s = 0; s < 7; s++)
      segment(rotation, s);
  }

  /// <summary>
  /// Lights the segments of the digit; a value out of 0..15 lights none.
  /// </summary>
  protected override void visuinside(gdiobj truepen, gdiobj falsepen, int rotation)
  {
    SelectObject(truepen);
    for (int s = 0; s < 7; s++)
      if (D.digit___ >= 0 && D.digit___ < 16 && (lit[D.digit___] & (1 << s)) != 0)
        segment(rotation, s);
  }

  public override void init___()
  {
    base.init___();
    D.digit___ = -1;
  }
}
