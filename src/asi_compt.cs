using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Counter, the engine's counter element (0x80000013) with its model as subtype and the preset
/// as parameter; it shows the count the engine answers as value 0. Models: 0 up/down counter
/// (inputs +, -, load P, reset R; outputs Q, count at the preset, and Z, count at 0), 1 up
/// counter (+, R; Q), 2 down counter (-, P; Z), 3 and 4 the same with an enable input E.
/// </summary>
public class asi_compt : asi_logicpart<asi_compt.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_logicdatas
  {
    public int preset___;
    public int count___;
  }

  static readonly (int x, int y, string label)[][] models =
  {
    new[] { (0, 10, "+"), (0, 20, "-"), (0, 30, "P"), (0, 40, "R"), (60, 10, "Q"), (60, 40, "Z") },
    new[] { (0, 10, "+"), (0, 40, "R"), (60, 10, "Q") },
    new[] { (0, 10, "-"), (0, 30, "P"), (60, 40, "Z") },
    new[] { (0, 10, "+"), (0, 20, "E"), (0, 40, "R"), (60, 10, "Q") },
    new[] { (0, 10, "-"), (0, 20, "E"), (0, 30, "P"), (60, 40, "Z") },
  };

  public asi_compt() : base(0x80000013u, 60, 50, models.Length) { }

  protected override (int x, int y, string label)[] pins() => models[D.model___];

  protected override object subtype() => (int)D.model___;

  protected override object param() => D.preset___;

  protected override void setvalue(double v)
  {
    D.count___ = (int)Math.Round(v);
  }

  protected override void visuinside(gdiobj truepen, gdiobj falsepen, int rotation)
  {
    SelectObject(truepen);
    text(rotation, D.count___.ToString(), 22, 15, 38, 35);
  }

  public override void init___()
  {
    base.init___();
    D.count___ = 0;
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.preset___ = 10;
    return base.dllinit___(asi, ref datasize);
  }
}
