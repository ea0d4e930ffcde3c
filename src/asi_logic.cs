using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Data of the logic gates: the model (the gate's function) and the number of inputs of the
/// gates that take several.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public class asi_logicgatedatas : asi_logicdatas
{
  public uint model___;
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

  protected asi_logicgate((int, string, bool, bool)[] functions) : base(0x8000001Bu)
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

  protected override int subtype() => functions[D.model___].subtype;

  protected override object param() => (int)ninputs();

  protected override void drawinside(gdiobj staticpen, gdiobj connexionpen, int rotation)
  {
    uint h = height();
    text(rotation, functions[D.model___].symbol, 10, 0, 50, (int)h);
    if (functions[D.model___].inverted)
      Ellipse_(rotation, 50, h / 2 - 3, 56, h / 2 + 3);
  }

  public override object getconf___(out uint model, out int nmodel)
  {
    model = D.model___;
    nmodel = functions.Length;
    return D;
  }

  public override int setconf___(uint model, object P)
  {
    if (model >= functions.Length || model == D.model___)
      return 0;
    D.model___ = model;
    D.pleaseredraw___ |= 15;
    return 2;
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = 60;
    D.hauteur___ = 40;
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
