using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// Pneumatic directional valve. Its model is one of the ASI_VALVE_* ones (up to 5/3): one box a
/// position, the ports on the rest box's top and bottom edges. A drive at each end (ASI_DDRIVE_*)
/// moves it: a push button while held or a lever from one click to the next, through the action
/// zone at that end; a pilot pressure above the threshold, at the pilot port of that end; the
/// symbol that quickvarread reads, while not 0; a spring brings it back to rest when no drive
/// acts. The left drive sets position 1, the right one position 2 (on a two-position valve, the
/// rest). In run mode each port is joined to another or blocked, as the position says.
/// </summary>
public class PneumaticValve : asi_pneupart<PneumaticValve.datas>
{
  /// <summary>
  /// By model: the rest box's top and bottom ports, at 10, 20 and 30 from its left ('.' for
  /// none), then the ports each position joins, the air going from the first of a pair to the
  /// second: position 0 (rest), 1 (left drive), 2 (right drive). A port not joined is blocked.
  /// </summary>
  private static readonly string[][] models =
  {
    new[] { ".A.", "P.R", "AR", "PA" },           // ASI_VALVE_3CON2POS
    new[] { ".A.", "P.R", "", "PA", "AR" },       // ASI_VALVE_3CON3POS, closed centre
    new[] { ".A.", ".P.", "", "PA" },             // ASI_VALVE_2CON2POS
    new[] { "A.B", "P.R", "PB AR", "PA BR" },     // ASI_VALVE_4CON2POS
    new[] { "A.B", "P.R", "", "PA BR", "PB AR" }, // ASI_VALVE_4CON3POS, closed centre
    new[] { "A.B", "RPS", "PB AR", "PA BS" },     // ASI_VALVE_5CON2POS
    new[] { "A.B", "RPS", "", "PA BS", "PB AR" }, // ASI_VALVE_5CON3POS, closed centre
  };

  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public class datas : asi_stddatas
  {
    public uint model___;
    public int drive1___, drive2___;
    public double seuilpression___;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
    public char[] symbol1___ = new char[512];
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
    public char[] symbol2___ = new char[512];
    public int position___;
  }

  // Push button held or lever thrown, at the left (1) and right (2) ends.
  private readonly int[] held = new int[3];

  private string[] table => models[D.model___];
  private int npos => table.Length - 2;
  private int width => 40 + 40 * npos;
  // The boxes from left to right: position 1, the rest, then position 2.
  private static int boxx(int pos) => 20 + 40 * (pos == 1 ? 0 : pos == 0 ? 1 : 2);

  // Made as model 0, the 3/2 valve: its two boxes and the drives at both ends.
  public PneumaticValve() : base(120, 40, models.Length) { }

  protected override uint curmodel
  {
    get => D.model___;
    set
    {
      D.model___ = value;
      D.position___ = 0;
      D.largeur___ = (uint)width;
    }
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.drive1___ = ASI_DDRIVE_PUSHBUTTON;
    D.drive2___ = ASI_DDRIVE_SPRING;
    D.seuilpression___ = 100;
    return base.dllinit___(asi, ref datasize);
  }

  public override void init___()
  {
    base.init___();
    D.position___ = 0;
    Array.Clear(held, 0, 3);
  }

  /// <summary>
  /// The connexion index of port c, with its place in a box: x from the box's left, y 10 on the
  /// top edge or 30 on the bottom one.
  /// </summary>
  private int port(char c, out int x, out int y)
  {
    int n = 0;
    x = y = 0;
    for (int row = 0; row < 2; row++)
      for (int k = 0; k < 3; k++)
      {
        if (table[row][k] == '.') continue;
        if (table[row][k] == c) { x = 10 * (k + 1); y = 10 + 20 * row; return n; }
        n++;
      }
    return n;
  }

  protected override void symbol(int rotation)
  {
    for (int pos = 0; pos < npos; pos++)
    {
      int bx = boxx(pos);
      Rectangle_(rotation, bx, 10, bx + 40, 30);
      string joins = table[2 + pos];
      foreach (char c in table[0] + table[1])
      {
        if (c == '.') continue;
        port(c, out int x, out int y);
        if (pos == 0)
        {
          MoveToEx_(rotation, bx + x, y);
          LineTo_(rotation, bx + x, y == 10 ? 0 : 40);
        }
        if (joins.IndexOf(c) >= 0) continue;
        int d = y == 10 ? 5 : -5;
        MoveToEx_(rotation, bx + x, y);
        LineTo_(rotation, bx + x, y + d);
        MoveToEx_(rotation, bx + x - 3, y + d);
        LineTo_(rotation, bx + x + 3, y + d);
      }
      foreach (string j in joins.Split(' ', StringSplitOptions.RemoveEmptyEntries))
      {
        port(j[0], out int x1, out int y1);
        port(j[1], out int x2, out int y2);
        arrow(rotation, bx + x1, y1, bx + x2, y2);
      }
    }
    drawdrive(rotation, D.drive1___, 0, 1);
    drawdrive(rotation, D.drive2___, width, -1);
  }

  private void arrow(int rotation, int x1, int y1, int x2, int y2)
  {
    MoveToEx_(rotation, x1, y1);
    LineTo_(rotation, x2, y2);
    double l = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
    decimal ux = (decimal)((x2 - x1) / l), uy = (decimal)((y2 - y1) / l);
    decimal[,] p = { { x2, y2 }, { x2 - 5 * ux - 2 * uy, y2 - 5 * uy + 2 * ux }, { x2 - 5 * ux + 2 * uy, y2 - 5 * uy - 2 * ux } };
    SelectObject(GetStockObject(BLACK_BRUSH));
    Polygon_(rotation, p, 3);
    SelectObject(GetStockObject(NULL_BRUSH));
  }

  /// <summary>
  /// The drive at the end x0, drawn outwards from its box (s 1 at the left end, -1 at the right).
  /// </summary>
  private void drawdrive(int rotation, int drive, int x0, int s)
  {
    switch (drive)
    {
      case ASI_DDRIVE_SPRING:
        MoveToEx_(rotation, x0 + s * 20, 20);
        for (int i = 1; i <= 4; i++)
          LineTo_(rotation, x0 + s * (20 - 4 * i), i % 2 == 0 ? 26 : 14);
        break;
      case ASI_DDRIVE_PUSHBUTTON:
        MoveToEx_(rotation, x0 + s * 20, 20);
        LineTo_(rotation, x0 + s * 6, 20);
        Rectangle_(rotation, x0 + s * 2, 13, x0 + s * 6, 27);
        break;
      case ASI_DDRIVE_LEVER:
        MoveToEx_(rotation, x0 + s * 20, 20);
        LineTo_(rotation, x0 + s * 12, 20);
        MoveToEx_(rotation, x0 + s * 16, 20);
        LineTo_(rotation, x0 + s * 7, 10);
        Ellipse_(rotation, x0 + s * 3, 5, x0 + s * 9, 11);
        break;
      case ASI_DDRIVE_PNEU:
        MoveToEx_(rotation, x0, 20);
        LineTo_(rotation, x0 + s * 20, 20);
        decimal[,] p = { { x0 + s * 20, 20 }, { x0 + s * 13, 16 }, { x0 + s * 13, 24 } };
        Polygon_(rotation, p, 3);
        break;
      case ASI_DDRIVE_ELEC:
        Rectangle_(rotation, x0 + s * 8, 12, x0 + s * 20, 28);
        MoveToEx_(rotation, x0 + s * 8, 28);
        LineTo_(rotation, x0 + s * 20, 12);
        break;
    }
  }

  /// <summary>
  /// The box of the position the valve is in, with the pen of a pressure.
  /// </summary>
  public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFD;
    SelectObject(truepen);
    int bx = boxx(D.position___);
    Rectangle_(rotation, bx, 10, bx + 40, 30);
  }

  /// <summary>
  /// Whether the drive at an end (1 left, 2 right) acts; a pilot port is read at index k, the
  /// next one after the ports.
  /// </summary>
  private bool acts(int drive, int side, double[] matrixin, ref int k)
  {
    switch (drive)
    {
      case ASI_DDRIVE_PUSHBUTTON:
      case ASI_DDRIVE_LEVER:
        return held[side] != 0;
      case ASI_DDRIVE_PNEU:
        return matrixin[k++] > D.seuilpression___;
      case ASI_DDRIVE_ELEC:
        int v = 0;
        quickvarread(side == 1 ? D.symbol1___ : D.symbol2___, ref v);
        return v != 0;
    }
    return false;
  }

  public override void run___(int iEllapsed, ref double[] matrixin, ref double[] matrixout, ref int[] matrixwrite)
  {
    int nports = port('\0', out _, out _), k = nports;
    bool a1 = acts(D.drive1___, 1, matrixin, ref k), a2 = acts(D.drive2___, 2, matrixin, ref k);
    int pos = D.position___;
    if (a1 && !a2) pos = 1;
    else if (a2 && !a1) pos = npos > 2 ? 2 : 0;
    else if (!a1 && !a2 && (D.drive1___ == ASI_DDRIVE_SPRING || D.drive2___ == ASI_DDRIVE_SPRING)) pos = 0;
    if (pos != D.position___)
    {
      D.position___ = pos;
      D.pleaseredraw___ |= 2;
    }
    for (int i = 0; i < nports; i++)
      matrixwrite[i] = ASI_MATRIX_BLOCK;
    foreach (string j in table[2 + pos].Split(' ', StringSplitOptions.RemoveEmptyEntries))
    {
      int i1 = port(j[0], out _, out _), i2 = port(j[1], out _, out _);
      matrixwrite[i1] = ASI_MATRIX_CONNECT;
      matrixout[i1] = i2;
      matrixwrite[i2] = ASI_MATRIX_NOTHING;
    }
  }

  /// <summary>
  /// The ports at the rest box, then the pilot ports of pilot drives, at mid-height of each end.
  /// </summary>
  protected override (int x, int y)[] points()
  {
    var l = new List<(int x, int y)>();
    foreach (char c in table[0] + table[1])
    {
      if (c == '.') continue;
      port(c, out int x, out int y);
      l.Add((boxx(0) + x, y == 10 ? 0 : 40));
    }
    if (D.drive1___ == ASI_DDRIVE_PNEU) l.Add((0, 20));
    if (D.drive2___ == ASI_DDRIVE_PNEU) l.Add((width, 20));
    return l.ToArray();
  }

  /// <summary>
  /// The ends whose drive is a push button or a lever, ids 1 (left) and 2 (right).
  /// </summary>
  public override void getactionzones___(int rotation, ref decimal[] nactionzones, ref int[] rect, ref int[] id)
  {
    int n = 0;
    for (int side = 1; side <= 2; side++)
    {
      int drive = side == 1 ? D.drive1___ : D.drive2___;
      if (drive != ASI_DDRIVE_PUSHBUTTON && drive != ASI_DDRIVE_LEVER) continue;
      rect[4 * n] = side == 1 ? 0 : width - 20;
      rect[4 * n + 1] = 10;
      rect[4 * n + 2] = side == 1 ? 20 : width;
      rect[4 * n + 3] = 30;
      rotaterect_(rotation, ref rect[4 * n], ref rect[4 * n + 1], ref rect[4 * n + 2], ref rect[4 * n + 3]);
      id[n++] = side;
    }
    nactionzones[0] = n;
  }

  /// <summary>
  /// A press (2) on a push button holds it until the release (1); a press on a lever throws it
  /// or brings it back.
  /// </summary>
  public override void mouseevent___(int evt, int zone)
  {
    if (zone != 1 && zone != 2) return;
    int drive = zone == 1 ? D.drive1___ : D.drive2___;
    if (drive == ASI_DDRIVE_PUSHBUTTON && (evt == 1 || evt == 2)) held[zone] = evt == 2 ? 1 : 0;
    if (drive == ASI_DDRIVE_LEVER && evt == 2) held[zone] ^= 1;
  }
}
