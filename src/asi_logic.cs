using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Data of the logic gates: the number of inputs of the gates that take several; the model is
/// the gate's function.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public class asi_logicgatedatas : asi_logicdatas
{
  public uint ninputs___;
}

/// <summary>
/// A logic gate, the engine's logic element (0x8000001B): its subtype is the function, its
/// parameter the number of inputs. The inputs are 20 apart on the left, the output on the right
/// at mid height; an inverting function has a bubble on its output. The output shown is the
/// state of that point in the engine's answer.
/// </summary>
public class asi_logicgate : asi_logicpart<asi_logicgatedatas>
{
  private readonly (int subtype, string symbol, bool inverted, bool single)[] functions;

  protected asi_logicgate((int, string, bool, bool)[] functions) : base(0x8000001Bu, 60, 40, functions.Length)
  {
    this.functions = functions;
  }

  uint ninputs() => functions[D.model___].single ? 1 : D.ninputs___;

  protected override uint height() => 20 * ninputs();

  protected override (int x, int y, string label)[] pins()
  {
    uint n = ninputs();
    var l = new (int x, int y, string label)[n + 1];
    for (int k = 0; k < n; k++)
      l[k] = (0, 10 + 20 * k, "");
    l[n] = (60, 10 * (int)n, "");
    return l;
  }

  protected override object subtype() => functions[D.model___].subtype;

  protected override object param() => (int)ninputs();

  protected override void drawinside(gdiobj staticpen, gdiobj connexionpen, int rotation)
  {
    uint h = height();
    text(rotation, functions[D.model___].symbol, 10, 0, 50, (int)h);
    if (functions[D.model___].inverted)
      Ellipse_(rotation, 50, h / 2 - 3, 56, h / 2 + 3);
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.ninputs___ = 2;
    return base.dllinit___(asi, ref datasize);
  }
}

/// <summary>
/// Logic gate of subtypes 0 to 7: AND, OR, NOT, YES, NAND, NOR, XOR, XNOR.
/// </summary>
public class asi_logic : asi_logicgate
{
  public asi_logic() : base(new[]
  {
    (0, "&", false, false), (1, "≥1", false, false), (2, "1", true, true), (3, "1", false, true),
    (4, "&", true, false), (5, "≥1", true, false), (6, "=1", false, false), (7, "=1", true, false)
  }) { }
}
