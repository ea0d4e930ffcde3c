using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Hydraulic detector: a 2/2 valve worked by a roller, its two ports below. Each step of run mode
/// it looks for a mechanical connexion (a cylinder's rod end) on its roller; the valve is open
/// while one is there. A change is drawn and sent to the engine by a fast event under its id. The
/// engine takes it by the type 0xC0000006 with the subtype of a mechanical sensor drive
/// (ASI_DDRIVE_MSENSOR), a two-port record; that type runs the part's run___. A values answer
/// gives the states of the ports (0x60000000, 0x60000001), drawn on them.
/// </summary>
public class asi_dethydr : asi_hydrpart<asi_dethydr.datas>
{
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_hydrdatas
  {
    public int value___;
  }

  public asi_dethydr() : base(40, 50, 0, (10, 50, 10, 40), (30, 50, 30, 40)) { }

  protected override uint type() => 0xC0000006u;

  protected override void symbol(gdiobj mobilpen, int rotation)
  {
    Rectangle_(rotation, 0, 20, 40, 40);
    int y = D.value___ == 1 ? 4 : 0;
    MoveToEx_(rotation, 20, y + 8, null);
    LineTo_(rotation, 20, 20);
    Ellipse_(rotation, 16, y, 24, y + 8);
    if (D.value___ == 1)
    {
      MoveToEx_(rotation, 10, 40, null);
      LineTo_(rotation, 10, 30);
      LineTo_(rotation, 30, 30);
      LineTo_(rotation, 30, 40);
    }
    else
    {
      MoveToEx_(rotation, 10, 40, null);
      LineTo_(rotation, 10, 32);
      MoveToEx_(rotation, 6, 32, null);
      LineTo_(rotation, 14, 32);
      MoveToEx_(rotation, 30, 40, null);
      LineTo_(rotation, 30, 32);
      MoveToEx_(rotation, 26, 32, null);
      LineTo_(rotation, 34, 32);
    }
  }

  /// <summary>
  /// The roller's square, in the part's own units, is tested against the others' mechanical
  /// connexions; run calls this with eventobject set to this part, whose id the fast event takes.
  /// </summary>
  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
    Rect rect = new Rect(16, 0, 24, 8);
    uint num = 0;
    int value = ismecconnexiontrue___(ref rect, (uint)gasi.asiobjs.IndexOf(this), ref num) ? 1 : 0;
    if (value != D.value___)
    {
      D.value___ = value;
      D.pleaseredraw___ |= 3;
      yfasteventh___(gasi, 0, value);
    }
  }

  public override int getproperties___(int propertie, ref object value)
  {
    if (propertie == TYPE)
    {
      value = ASI_DDRIVE_MSENSOR;
      return 1;
    }
    return base.getproperties___(propertie, ref value);
  }

  public override void init___()
  {
    base.init___();
    D.value___ = 0;
  }
}
