using System;
using System.Runtime.InteropServices;
using lorvenor;
using static lorvenor.asi;

/// <summary>
/// The data block that every library part holds: position, rotation, size, selection, the three
/// texts and the redraw bits. A part with more data derives its block from this one, so the
/// standard fields come first in the saved bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 8)]
public class asi_stddatas
{
  public int posx___;
  public int posy___;
  public uint rotation___;
  public uint largeur___;
  public uint hauteur___;
  public int selectionne___;
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
  public char[] desi___ = new char[512];
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
  public char[] ref___ = new char[512];
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
  public char[] fourni___ = new char[512];
  public int pleaseredraw___;
}

/// <summary>
/// Base of the library parts built on the standard data block D. It holds D, answers
/// and writes the standard properties, and copies D to and from the block that the diagram saves
/// and loads. A part answers its own properties first and passes the others to these.
/// </summary>
public class asi_stdobj<T> : asiobj where T : asi_stddatas, new()
{
  public T D = new T();
  private IntPtr acodata;

  public override object getD() => D;

  public override int getproperties___(int propertie, ref object value)
  {
    switch (propertie)
    {
      case LARGEUR: value = D.largeur___; return 1;
      case HAUTEUR: value = D.hauteur___; return 1;
      case SELECT: value = D.selectionne___; return 1;
      case ROTATION: value = D.rotation___; return 1;
      case POSX: value = D.posx___; return 1;
      case POSY: value = D.posy___; return 1;
      case REF: value = D.ref___; return 1;
      case DESI: value = D.desi___; return 1;
      case FOURNI: value = D.fourni___; return 1;
      case AUTROIDU + POINTEURDE + ONLYREDRAW: value = D.pleaseredraw___; return 1;
    }
    return 0;
  }

  public override int setproperties___(int propertie, object value)
  {
    switch (propertie)
    {
      case LARGEUR: D.largeur___ = (uint)(int)value; return 1;
      case HAUTEUR: D.hauteur___ = (uint)(int)value; return 1;
      case SELECT: D.selectionne___ = (int)value; return 1;
      case ROTATION: D.rotation___ = (uint)(int)value; return 1;
      case POSX: D.posx___ = (int)value; return 1;
      case POSY: D.posy___ = (int)value; return 1;
      case REF: D.ref___ = asiproperties.stocs(new string((char[])value), 512); return 1;
      case DESI: D.desi___ = asiproperties.stocs(new string((char[])value), 512); return 1;
      case FOURNI: D.fourni___ = asiproperties.stocs(new string((char[])value), 512); return 1;
      case AUTROIDU + POINTEURDE + ONLYREDRAW: D.pleaseredraw___ = (int)value; return 1;
    }
    return 0;
  }

  public override void init___()
  {
    D.pleaseredraw___ |= 1;
  }

  /// <summary>
  /// The block is sized by Marshal from T, so it holds the standard fields and the part's own.
  /// </summary>
  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    gasi = asi;
    datasize = (uint)Marshal.SizeOf(D);
    acodata = Marshal.AllocHGlobal((int)datasize);
    Marshal.StructureToPtr(D, acodata, false);
    return acodata;
  }

  /// <summary>
  /// With read true D is written to the block before a save; with false the loaded block is read
  /// back into D.
  /// </summary>
  public override void validatedata___(bool read)
  {
    if (read)
      Marshal.StructureToPtr(D, acodata, false);
    else
      Marshal.PtrToStructure(acodata, D);
  }
}

/// <summary>
/// Base of the library parts whose points are all of one technology: their size when made, their
/// points and their models. nmodels is the number of models the panel offers; 1 for a part that
/// has only panel rows, 0 for one the panel does not open on.
/// </summary>
public abstract class asi_part<T> : asi_stdobj<T> where T : asi_stddatas, new()
{
  private readonly int technology, nmodels;
  private readonly uint largeur, hauteur;

  protected asi_part(int technology, uint largeur, uint hauteur, int nmodels)
  {
    this.technology = technology;
    this.largeur = largeur;
    this.hauteur = hauteur;
    this.nmodels = nmodels;
  }

  /// <summary>
  /// The points in the engine's order, (x, y) in the part.
  /// </summary>
  protected abstract (int x, int y)[] points();

  /// <summary>
  /// The model, kept in the data of a part that has several.
  /// </summary>
  protected virtual uint curmodel { get => 0; set { } }

  /// <summary>
  /// What the part draws with the static pen.
  /// </summary>
  protected virtual void symbol(int rotation)
  {
  }

  public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    D.pleaseredraw___ &= ~ONLYREDRAW;
    resetminmax();
    SelectObject(staticpen);
    symbol(rotation);
  }

  public override IntPtr dllinit___(asi asi, ref uint datasize)
  {
    D.largeur___ = largeur;
    D.hauteur___ = hauteur;
    return base.dllinit___(asi, ref datasize);
  }

  public override void getconnexion___(ref int[] nconnexion, ref int[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    var l = points();
    for (int k = 0; k < l.Length; k++)
    {
      connexiontype[k] = technology;
      connexionsx[k] = l[k].x;
      connexionsy[k] = l[k].y;
    }
    nconnexion[0] = l.Length;
  }

  /// <summary>
  /// The object given makes the editor open the panel on the part's values.
  /// </summary>
  public override object getconf___(out uint model, out int nmodel)
  {
    if (nmodels == 0)
      return base.getconf___(out model, out nmodel);
    model = curmodel;
    nmodel = nmodels;
    return D;
  }

  /// <summary>
  /// A new model is drawn again whole; 0xFFFFFFFF, the engine's question, changes nothing.
  /// </summary>
  public override int setconf___(uint model, object P)
  {
    if (model >= nmodels || model == curmodel)
      return 0;
    curmodel = model;
    D.pleaseredraw___ |= 15;
    return 2;
  }
}
