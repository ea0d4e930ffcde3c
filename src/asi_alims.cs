using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// An electrical supply: a rail bar under its label, with one point at the foot of its stem. The
/// engine learns what it is from its command on 0x55667788: inityengine_e writes 0x80000000 to
/// 0x80000003 as a DC source (0 V, 24 V, the adjustable supply's voltage, the neutral at 0 V) and
/// 0x80000004 to 0x80000006 as the AC phases L1, L2, L3 (220 V at 0, 120 and 240 degrees).
/// </summary>
public class asi_alim<T> : asi_elecpart<T> where T : asi_elecdatas, new()
{
  private readonly string label;

  protected asi_alim(uint command, string label, int nmodel) : base(command, 20, 20, nmodel, true)
  {
    this.label = label;
  }

  protected virtual string text() => label;

  protected override (int x, int y)[] points() => new[] { (10, 20) };

  protected override void symbol(int rotation)
  {
    Rect rect = new Rect();
    SetRect(ref rect, -10, 0, 30, 8);
    SetBkMode(TRANSPARENT);
    string s = text();
    DrawText_(rotation, s, s.Length, ref rect, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
    MoveToEx_(rotation, 2, 10, null);
    LineTo_(rotation, 18, 10);
    MoveToEx_(rotation, 10, 10, null);
    LineTo_(rotation, 10, 20);
  }
}

public class asi_alim0v : asi_alim<asi_elecdatas> { public asi_alim0v() : base(0x80000000, "0V", 0) { } }
public class asi_alim24v : asi_alim<asi_elecdatas> { public asi_alim24v() : base(0x80000001, "+24V", 0) { } }
public class asi_alimn : asi_alim<asi_elecdatas> { public asi_alimn() : base(0x80000003, "N", 0) { } }
public class asi_aliml1 : asi_alim<asi_elecdatas> { public asi_aliml1() : base(0x80000004, "L1", 0) { } }
public class asi_aliml2 : asi_alim<asi_elecdatas> { public asi_aliml2() : base(0x80000005, "L2", 0) { } }
public class asi_aliml3 : asi_alim<asi_elecdatas> { public asi_aliml3() : base(0x80000006, "L3", 0) { } }

[StructLayout(LayoutKind.Sequential, Pack = 8)]
public class asi_alimvdatas : asi_elecdatas
{
  public double tension___;
}

/// <summary>
/// The adjustable DC supply: the engine reads its voltage on 1024 (0x400), and the label shows it.
/// </summary>
public class asi_alimv : asi_alim<asi_alimvdatas>
{
  public asi_alimv() : base(0x80000002, null, 1) { }

  protected override string text() => D.tension___.ToString("0.##") + "V";

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.tension___ = 12.0;
    return base.dllinit___(asi, ref datasize);
  }

  public override int getproperties___(int propertie, ref object value)
  {
    if (propertie == 1024)
    {
      value = D.tension___;
      return 1;
    }
    return base.getproperties___(propertie, ref value);
  }
}
