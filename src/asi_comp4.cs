using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// 4-bit comparator: inputs A0..A3 and B0..B3 (weights 1 to 8), outputs A&gt;B, A=B, A&lt;B and A≠B.
/// It is the engine's comparator element (0x80000017) of subtype 0, the only one inityengine_e
/// sizes; the outputs it shows are the states of its points in the engine's answer.
/// </summary>
public class asi_comp4 : asi_logicpart<asi_logicdatas>
{
  public asi_comp4() : base(0x80000017u, 70, 90, 0) { }

  protected override (int x, int y, string label)[] pins() =>
    new[]
    {
      (0, 10, "A0"), (0, 20, "A1"), (0, 30, "A2"), (0, 40, "A3"),
      (0, 50, "B0"), (0, 60, "B1"), (0, 70, "B2"), (0, 80, "B3"),
      (70, 20, "A>B"), (70, 40, "A=B"), (70, 60, "A<B"), (70, 80, "A≠B")
    };

  protected override object subtype() => 0;

  protected override object param() => 0;
}
