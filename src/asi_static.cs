/*
 * Keeps a passive drawing element whose settings live in the marshalled datas instance D:
 * dllinit___ sets defaults, allocates an unmanaged buffer sized by the marshalled layout and
 * copies D into it, and validatedata___ later copies D to or from that buffer. draw___ paints, by
 * model___, a line of text, a rectangle or an ellipse, while run___ and animate___ do nothing and
 * getconnexion___ reports no connection points. Setters flag the passes they need by setting bits
 * in pleaseredraw___, and draw___ and visudraw___ clear their own bit when they run.
 */
using System;
using System.Runtime.InteropServices;
using static lorvenor.asi;

 public class asi_static : asiobj
{
  /// <summary>
  /// Sequential layout with Pack 8 fixes the field order and padding of the unmanaged copy, so
  /// adding, removing or reordering a field changes Marshal.SizeOf and every later offset.
  /// </summary>
  [StructLayout( LayoutKind.Sequential, Pack = 8)]
  public class datas
  {
    public Int32 posx___;
    public Int32 posy___;
    public Int32 rotation___;
    public UInt32 largeur___;
    public UInt32 hauteur___;
    public UInt32 selectionne___;
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 512)] 
    public char[] symbol___; 
    public UInt32 model___;
    public UInt32 instance___;
    public UInt32 num___;
    public UInt32 color___;
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 92)] 
    public char[] lf___; 
    public UInt32 fillcolor___;
    public bool bNoFill___ = false ;
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 2048)] 
    public char[] file___; 
    public UInt32 hb___;
    public UInt32 hemf___;
    public UInt16 wDx___;
    public UInt16 wDy___;
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 512)]
    public char[] desi___;
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 512)] 
    public char[] ref___;
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 512)] 
    public char[] fourni___;
    public Int32 line___;
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 512)] 
    public char[] draganddrop___;
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 2048)]
    public char[] display___;
    public bool hideconfforuser___ = false ;
    public Int32 pleaseredraw___;
  }

  public datas D = new datas() ;

  /// <summary>
  /// Set only by dllinit___ and stays IntPtr.Zero until then, so validatedata___ must not run
  /// first.
  /// </summary>
  private IntPtr _acodata = IntPtr.Zero ;

  public override object getD()
  {
    return D ;
  }

#region draw

  public override void draw___( gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
    // Masking with 0xFE keeps only bits 1 to 7 of pleaseredraw___, clearing the draw___ request in
    // bit 0.
    D.pleaseredraw___ &= 0xFE ;	// draw___
    resetminmax() ;

    SelectObject( staticpen) ;
    // Model 0 draws symbol___ as text, 1 a rectangle and 2 an ellipse, each over the box from
    // (0,0) to (largeur___, hauteur___); any other model only selects the pen and paints nothing.
    switch( D.model___)
    {
    case 0 :
      Rect rc = new Rect() ;
      rc.left = 0 ;
      rc.right = (Int32)D.largeur___ ;
      rc.top = 0 ;
      rc.bottom = (Int32)D.hauteur___ ;
      SetTextColor( D.color___) ;
      SetBkMode( TRANSPARENT) ;

      Int32 scalex = getscalex( rotation) ;
      Int32 scaley = getscaley( rotation) ;
      // The text box is slid by largeur___ along x for quadrants 0 and 2, or along y for 1 and 3,
      // depending on the signs of the scale factors; rotation & 3 is always 0 to 3, so the default
      // branch never runs.
      switch( rotation & 3)
      {
        default :
            break ;
        case 0 :
            {
              // With largeur___ 40, a negative scaley alone moves the box to 40..80; if scalex is
              // negative too, the second shift cancels it and the box stays at 0..40.
              if( scaley < 0)
              {
                rc.right += (Int32)D.largeur___ ;
                rc.left += (Int32)D.largeur___ ;
              }
              if( scalex < 0)
              {
                rc.right -= (Int32)D.largeur___ ;
                rc.left -= (Int32)D.largeur___ ;
              }
            }
            break ;
        case 1 :
            {
              if( scalex < 0)
              {
                rc.top -= (Int32)D.largeur___ ;
                rc.bottom -= (Int32)D.largeur___ ;
              }
              if( scaley < 0)
              {
                rc.top += (Int32)D.largeur___ ;
                rc.bottom += (Int32)D.largeur___ ;
              }
            }
            break ;
        case 2 :
            {
              if( scalex < 0)
              {
                rc.right += (Int32)D.largeur___ ;
                rc.left += (Int32)D.largeur___ ;
              }
              if( scaley < 0)
              {
                rc.right -= (Int32)D.largeur___ ;
                rc.left -= (Int32)D.largeur___ ;
              }
            }
            break ;
        case 3 :
        		{
              if( scalex < 0)
              {
                rc.top += (Int32)D.largeur___ ;
                rc.bottom += (Int32)D.largeur___ ;
              }
              if( scaley < 0)
              {
                rc.top -= (Int32)D.largeur___ ;
                rc.bottom -= (Int32)D.largeur___ ;
              }
            }
            break ;
      }
      // The count passed is the array length, 512 after dllinit___, not the length of the string
      // cstos builds from it; DT_NOCLIP lets the text run past the box.
      DrawText_( rotation, asiproperties.cstos( D.symbol___), D.symbol___.Length, ref rc, DT_SINGLELINE | DT_NOCLIP) ;
      break ;
    case 1 :
    case 2 :
      SetBkMode( TRANSPARENT) ;
      if( D.model___ == 1)
        Rectangle_( rotation, 0, 0, D.largeur___, D.hauteur___) ;
      else
        Ellipse_( rotation, 0, 0, D.largeur___, D.hauteur___) ;
      break ;
    }
  }
#endregion

#region visudraw

  public override void visudraw___( gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    // Masking with 0xFD keeps bits 0 and 2 to 7, clearing the visudraw___ request in bit 1;
    // nothing is drawn.
    D.pleaseredraw___ &= 0xFD ;	// visudraw___
  }
#endregion

#region animate

  public override void animate___()
  {
  }
#endregion

#region run


  public override void run___( int iEllapsed, ref Double[] matrixin, ref Double[] matrixout, ref Int32[] matrixwrite)
  {
  }
#endregion

#region getconnexion

  public override void getconnexion___( ref Int32[] nconnexion, ref Int32[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    // A count of zero tells the caller there are no connection points, so the other arrays are
    // left untouched.
    nconnexion[0] = 0 ;
  }
#endregion

#region getproperty

  /// <summary>
  /// Returns 1 with value set for a known code and 0 otherwise; the char array codes hand back D's
  /// own arrays, so writing into them changes D.
  /// </summary>
  public override Int32 getproperties___( Int32 propertie, ref object value)
  {
    switch( propertie)
    {
      case 0 : //ASIPROPOSITION_LARGEUR :
        value = D.largeur___ ;
        return 1 ;
      case 1 : //ASIPROPOSITION_HAUTEUR :
        value = D.hauteur___ ;
        return 1 ;
      case 2 : //ASIPROPOSITION_SELECTIONNE :
        value = D.selectionne___ ;
        return 1 ;
      case 3 : //ASIPROPOSITION_POINTILLE :
        value = 3 ;
        return 1 ;
      case 4 : //ASIPROPOSITION_ROTATION :
        value = D.rotation___ ;
        return 1 ;
      case 5 : //ASIPROPOSITION_POSITIONX :
        value = D.posx___ ;
        return 1 ;
      case 6 : //ASIPROPOSITION_POSITIONY :
        value = D.posy___ ;
        return 1 ;
      case 7 : //ASIPROPOSITION_REF :
        value = D.ref___ ;
        return 1 ;
      case 8 : //ASIPROPOSITION_DESI :
        value = D.desi___ ;
        return 1 ;
      case 9 : //ASIPROPOSITION_FOURNISSEUR :
        value = D.fourni___ ;
        return 1 ;
      case 286331153 : //SCADAPROPOSITION_STATIC :
        value = 3 ;
        return 1 ;
      case 1342177279 :
        value = D.pleaseredraw___ ;
        return 1 ;
    }
		return 0 ;
	}
#endregion

#region setproperty

  public override Int32 setproperties___( Int32 propertie, object value)
  {
    switch( propertie)
    {
      case 0 : //ASIPROPOSITION_LARGEUR :
      	try
      	{
          // Math.Max keeps the size at least 5: 3 becomes 5, 40 stays 40, and null converts to 0
          // and becomes 5. A negative or non-numeric value throws inside the try, leaving size and
          // flags unchanged while 1 is still returned.
          D.largeur___ = Math.Max( 5, Convert.ToUInt32( value)) ;
		      D.pleaseredraw___ |= 0x0000000F ;	// draw___, visudraw___, animate___, initvd___, *.acudraw___
      	} 
      	catch( Exception )
      	{}
        return 1 ;
      case 1 : //ASIPROPOSITION_HAUTEUR :
      	try
      	{
          D.hauteur___ = Math.Max( 5, Convert.ToUInt32( value)) ;
		      D.pleaseredraw___ |= 0x0000000F ;	// draw___, visudraw___, animate___, initvd___, *.acudraw___
      	}
      	catch( Exception )
      	{}
        return 1 ;
      case 2 : //ASIPROPOSITION_SELECTIONNE :
        // value must be a boxed Int32, or the unbox throws uncaught; -1 is stored as 0xFFFFFFFF.
        D.selectionne___ = (UInt32)(Int32)value ;
        return 1 ;
      // Property 3 cannot be set, and getproperties___ always reports 3 for it.
      case 3 : //ASIPROPOSITION_POINTILLE :
        return 0 ;
      case 4 : //ASIPROPOSITION_ROTATION :
        D.rotation___ = (Int32)value ;
        return 1 ;
      case 5 : //ASIPROPOSITION_POSITIONX :
        D.posx___ = (Int32)value ;
        return 1 ;
      case 6 : //ASIPROPOSITION_POSITIONY :
        D.posy___ = (Int32)value ;
        return 1 ;
      case 7 : //ASIPROPOSITION_REF :
        // The caller's chars are copied into a new 512-char buffer, the size the structure
        // marshals, whatever the length of the caller's array.
        D.ref___ = asiproperties.stocs( new string( (char[])value), 512) ;
        return 1 ;
      case 8 : //ASIPROPOSITION_DESI :
        D.desi___ = asiproperties.stocs( new string( (char[])value), 512) ;
        return 1 ;
      case 9 : //ASIPROPOSITION_FOURNISSEUR :
        D.fourni___ = asiproperties.stocs( new string( (char[])value), 512) ;
        return 1 ;
      case 1342177279 :
		    D.pleaseredraw___ = (Int32)value ;
        return 1 ;
    }
		return 0 ;
	}
#endregion 

#region init

  public override void init___()
  {
    D.pleaseredraw___ |= 0x00000001 ;	// draw___
  }
#endregion

#region setexternalnum

  public override void setexternals___( UInt32 num)
  {
    D.num___ = num ;
  }
#endregion

#region afterloadinit

  public override void afterloadinit___()
  {
    D.pleaseredraw___ |= 0x00000001 ;	// draw___
	}
#endregion

#region dllinit

  public override IntPtr dllinit___( lorvenor.asi asi, ref UInt32 datasize)
  {
gasi = asi ;
    // Defaults are set before Marshal.SizeOf and the first copy, so the buffer starts with a 40 by
    // 40 box, black text and white fill.
    D.largeur___ = 40 ;
    D.hauteur___ = 40 ;
    D.color___ = RGB( 0, 0, 0) ;
    D.fillcolor___ = RGB( 0xFF, 0xFF, 0xFF) ;
    D.bNoFill___ = false ;

    datasize = (UInt32)Marshal.SizeOf( D) ;
    IntPtr outbuf = Marshal.AllocHGlobal( (Int32)datasize) ;
    Marshal.StructureToPtr( D, outbuf, false) ;
    // The char arrays are created after that copy and reach the buffer only on the next
    // validatedata___(true).
    D.symbol___ = new char[512] ; //ASIMODULERESERVEDSIZE__] ;
    D.file___ = new char[2048] ;
    D.desi___ = new char[512] ; //ASIMODULERESERVEDSIZE__] ;
    D.ref___ = new char[512] ; //ASIMODULERESERVEDSIZE__] ;
    D.fourni___ = new char[512] ; //ASIMODULERESERVEDSIZE__] ;
    D.draganddrop___ = new char[512] ;
    D.display___ = new char[2048] ;
    _acodata = outbuf ;
    return outbuf ;
  }
#endregion

#region validate

  public override void validatedata___( bool read)
  {
    // true copies the managed D out to the buffer; false refills D in place from the buffer.
    if( read == true)
      Marshal.StructureToPtr( D, _acodata, false) ;
    else
      Marshal.PtrToStructure( _acodata, D) ;
    return ;
  }
#endregion

#region configuration

  private class properties
  {
  }

  public override object getconf___( out UInt32 model, out Int32 nmodel)
  {
    properties P = new properties() ;
    model = D.model___ ;
    nmodel = NMODELS ;
    return P ;
  }

  public override Int32 setconf___( UInt32 model, object P)
  {
    Int32 ret = 0 ;
    // 0xFFFFFFFF means keep the current model. A different model sets redraw bits 0 to 3 and
    // returns 2; otherwise 0 is returned. The value is not checked against NMODELS, and an unknown
    // model makes draw___ paint nothing.
    if( model != 0xFFFFFFFF)
    {
      if( D.model___ != model)
      {
        D.pleaseredraw___ |= 0x0000000F ;	// draw___, visudraw___, animate___, initvd___, *.acudraw___
        D.model___ = model ;
        ret |= 2 ;
      }
    }
    return ret ;
  }
#endregion

#region string

  /// <summary>
  /// Matches the three models, 0 to 2, that draw___ handles.
  /// </summary>
  private const Int32 NMODELS = 3 ;
#endregion
}
