using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// An electric motor: a circle marked M below its points, three for model 0 (three-phase, "3~"),
/// two for model 1. It turns while the value that the engine measures on it, value 0 of a values
/// answer (0x202), is not 0.
/// </summary>
public class Motor : asi_elecpart<Motor.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_elecdatas
  {
    public double voltage___;
    public double speed___;
    public double value___;
  }

  /// <summary>
  /// The engine command 0x80000010 makes inityengine_e write it as a motor (Y_EMOT), of three
  /// points for subtype 0 and two for subtype 1 (0x50000000, the model), with its voltage
  /// (0x50000001) and speed (0x50000002).
  /// </summary>
  public Motor() : base(0x80000010, 40, 50, 2, false) { }

  protected override (int x, int y)[] points() =>
    D.model___ == 0 ? new[] { (10, 0), (20, 0), (30, 0) } : new[] { (10, 0), (30, 0) };

  protected override object subtype() => D.model___;

  bool turning() => Math.Abs(D.value___) > 0.01;

  protected override void symbol(int rotation)
  {
    SelectObject(GetStockObject(NULL_BRUSH));
    Ellipse_(rotation, 0, 10, 40, 50);
    MoveToEx_(rotation, 10, 0, null);
    LineTo_(rotation, 10, 13);
    MoveToEx_(rotation, 30, 0, null);
    LineTo_(rotation, 30, 13);
    if (D.model___ == 0)
    {
      MoveToEx_(rotation, 20, 0, null);
      LineTo_(rotation, 20, 10);
    }
    Rect rect = new Rect();
    SetBkMode(TRANSPARENT);
    SetRect(ref rect, 0, 15, 40, 35);
    DrawText_(rotation, "M", 1, ref rect, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
    if (D.model___ == 0)
    {
      SetRect(ref rect, 0, 32, 40, 44);
      DrawText_(rotation, "3~", 2, ref rect, DT_CENTER | DT_VCENTER | DT_SINGLELINE | DT_NOCLIP);
    }
  }

  /// <summary>
  /// The circle in the true pen while turning, in the false pen otherwise.
  /// </summary>
  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= ~ONLYVISUALISATION;
    SelectObject(turning() ? truepen : falsepen);
    SelectObject(GetStockObject(NULL_BRUSH));
    Ellipse_(rotation, 0, 10, 40, 50);
  }

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case ASIOBJ + TYPE + READONLY + 1: value = D.voltage___; return 1;
      case ASIOBJ + TYPE + READONLY + 2: value = D.speed___; return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  /// <summary>
  /// The measured value of a values answer: it turns while it is not 0.
  /// </summary>
  public override int setproperties___(int propertie, object value)
  {
    if (propertie == (int)propertyfield.DATA_SIGNEDFLOAT)
    {
      bool was = turning();
      D.value___ = Convert.ToDouble(value);
      if (turning() != was)
        D.pleaseredraw___ |= ONLYVISUALISATION;
      return 1;
    }
    return base.setproperties___(propertie, value);
  }

  public override void init___()
  {
    base.init___();
    D.value___ = 0;
  }

  /// <summary>
  /// 220 V is the voltage of the engine's phases (inityengine_e); 1500 rpm, a motor of four poles
  /// on 50 Hz.
  /// </summary>
  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.voltage___ = 220.0;
    D.speed___ = 1500.0;
    return base.dllinit___(asi, ref datasize);
  }
}
