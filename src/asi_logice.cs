/// <summary>
/// Electrical logic gate, of subtypes 8 to 13: NOT, YES, AND, OR, NAND, NOR.
/// </summary>
public class asi_logice : asi_logicgate
{
  public asi_logice() : base(new[]
  {
    (8, "1", true, true), (9, "1", false, true), (10, "&", false, false),
    (11, "≥1", false, false), (12, "&", true, false), (13, "≥1", true, false)
  }) { }
}
