/*
 * Simulates an element with two connection points, at (0,20) and (80,20), whose seven models
 * differ in drawing and in how run___ turns the two inputs into outputs. run___ compares
 * matrixin[0] and matrixin[1] with seuilpression___ to set etat1___ and etat2___, which
 * visudraw___ uses to pick the pens for the left and right stubs; models 4 to 6 also fetch
 * value___ through quickvarread. animate___ steps position___, which draw___ uses to place the
 * arrow marks. dllinit___ allocates the unmanaged buffer that validatedata___ syncs D with, and
 * init___ resets the working defaults.
 */
using System;
using System.Runtime.InteropServices;
using static lorvenor.asi;

 public class asi_transf : asiobj
{
  /// <summary>
  /// Sequential layout with Pack 8 fixes field order and padding of the unmanaged copy; changing
  /// any field changes Marshal.SizeOf and later offsets.
  /// </summary>
  [StructLayout( LayoutKind.Sequential, Pack = 8)]
  public class datas
  {
    public Int32 posx___;
    public Int32 posy___;
    public UInt32 rotation___;
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 512)] 
    public char[] capteurminisymbol___;
    public Int32 capteurminivalue___;
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 512)] 
    public char[] capteurmaxisymbol___;
    public Int32 capteurmaxivalue___;
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 512)] 
    public char[] symbol___;
    public UInt32 largeur___;
    public UInt32 hauteur___;
    public Int32 selectionne___;
    public UInt32 model___;
    public UInt32 truecolor___;
    public UInt32 falsecolor___;
    public Int32 etat1___;
    public Int32 etat2___;
    public double seuilpression___;
    public UInt32 position___;
    public UInt32 course___;
    public Int32 angle___;
    public Int32 sens___;
    public UInt32 instance___;
    public UInt32 num___;
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 512)] 
    public char[] desi___;
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 512)] 
    public char[] ref___;
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 512)] 
    public char[] fourni___;
    public double pressure___ ;
    public Int32 unit___ ;
    public Int32 quickread___ ;
    public Int32 value___ ;
    public Int32 run___ ;
    public double flow___ ;
    public Int32 running___ = 0 ;
    public Int32 pleaseredraw___;
  }

  public datas D = new datas() ;


  private IntPtr _acodata = IntPtr.Zero ;

  public override object getD()
  {
    return D ;
  }

#region draw

    public override void draw___( gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
  {
      // Masking with 0xFE keeps only bits 1 to 7, clearing the draw___ request in bit 0.
      D.pleaseredraw___ &= 0xFE ;	// draw___

      resetminmax() ;

    SelectObject( staticpen) ;
    // The null brush keeps Ellipse_ to an outline; solid arrows switch to the black brush and back
    // around each Polygon_.
    SelectObject( GetStockObject( NULL_BRUSH)) ;
    // Every model 0 to 6 draws stubs from x 0 to 20 and 60 to 80 at y 20 and the circle from
    // (20,0) to (60,40); they differ in the arrow marks and in whether two lines at x 35 and 45
    // run from y 39 to 60. Other models return without drawing.
    switch( D.model___)
    {
      default :
        return ;
      case 0 :
        UInt32 tmp = 0;
        decimal[,] Points = new decimal[3,2];
        MoveToEx_( rotation, 0, 20, null);
        LineTo_( rotation, 20, 20);
        MoveToEx_( rotation, 60, 20, null);
        LineTo_( rotation, 80, 20);
        // The outline arrow has its base at x 20 + position___ and its tip 3 to the right, so it
        // moves right as animate___ steps position___.
        MoveToEx_( rotation, 20 + 3 + D.position___ - 3, 16, null);
        LineTo_( rotation, 20 + 3 + D.position___ - 3, 24);
        LineTo_( rotation, 20 + 6 + D.position___ - 3, 20);
        LineTo_( rotation, 20 + 3 + D.position___ - 3, 16);
        Ellipse_( rotation, 20, 0, 60, 40);
        MoveToEx_( rotation, 40, 0, null);
        LineTo_( rotation, 40, 40);

        SelectObject( GetStockObject( BLACK_BRUSH));
        // tmp is position___ one step back on the 1 to 10 cycle: 2 gives 11 - 10 = 1, 10 gives 9,
        // and 1 gives 10, which is not above 10 and stays. The filled arrow's base is then at x 47
        // + tmp.
        tmp = D.position___; tmp += 9; if(  tmp > 10)  { tmp -= 10;};
        Points[0,0] = 43+tmp+4; Points[0,1] = 16;
        Points[1,0] = 43+tmp+4; Points[1,1] = 24;
        Points[2,0] = 43+tmp+4+3; Points[2,1] = 20;
        Polygon_( rotation, Points, 3);
        SelectObject( GetStockObject( NULL_BRUSH));
        MoveToEx_( rotation, 35, 39, null);
        LineTo_( rotation, 35, 60);
        MoveToEx_( rotation, 45, 39, null);
        LineTo_( rotation, 45, 60);
        
        break ;
        
      case 1 :
        UInt32 tmp1 = 0;
        decimal[,] Points1 = new decimal[3,2];
        MoveToEx_( rotation, 0, 20, null);
        LineTo_( rotation, 20, 20);
        MoveToEx_( rotation, 60, 20, null);
        LineTo_( rotation, 80, 20);
        // Model 1 swaps the halves: the outline arrow's base is at x 40 + position___ and the
        // filled arrow's, from the same shifted tmp1, at x 27 + tmp1.
        MoveToEx_( rotation, 43 + D.position___ - 3, 16, null);
        LineTo_( rotation, 43 + D.position___ - 3, 24);
        LineTo_( rotation, 43 + D.position___ - 3 + 3, 20);
        LineTo_( rotation, 43 + D.position___ - 3, 16);
        Ellipse_( rotation, 20, 0, 60, 40);
        MoveToEx_( rotation, 40, 0, null);
        LineTo_( rotation, 40, 40);
        
        tmp1 = D.position___; tmp1 += 9; if(  tmp1 > 10)  { tmp1 -= 10;};

        SelectObject( GetStockObject( BLACK_BRUSH));
        Points1[0,0] = 23+tmp1+4; Points1[0,1] = 16;
        Points1[1,0] = 23+tmp1+4; Points1[1,1] = 24;
        Points1[2,0] = 23+tmp1+4+3; Points1[2,1] = 20;
        Polygon_( rotation, Points1, 3);
        SelectObject( GetStockObject( NULL_BRUSH));
        MoveToEx_( rotation, 35, 39, null);
        LineTo_( rotation, 35, 60);
        MoveToEx_( rotation, 45, 39, null);
        LineTo_( rotation, 45, 60);
        break ;
      case 5 :
      case 2 :
        MoveToEx_( rotation, 0, 20, null);
        LineTo_( rotation, 20, 20);
        MoveToEx_( rotation, 60, 20, null);
        LineTo_( rotation, 80, 20);
        // Models 2 and 5 draw one outline arrow, base at x 44 + position___ and tip 4 to the
        // right; model 5 adds the two lines.
        MoveToEx_( rotation, 40+ 4 + D.position___, 16, null);
        LineTo_( rotation, 40 + 4 + D.position___, 24);
        LineTo_( rotation, 40 + 4 + 4 + D.position___, 20);
        LineTo_( rotation, 40 + 4 + D.position___, 16);
        Ellipse_( rotation, 20, 0, 60, 40);
        if( D.model___ == 5)
        {
          MoveToEx_( rotation, 35, 39, null);
          LineTo_( rotation, 35, 60);
          MoveToEx_( rotation, 45, 39, null);
          LineTo_( rotation, 45, 60);
        }
        break ;
        
      case 3 :
      case 6 :
        decimal[,] Points6 = new decimal[3,2];
        MoveToEx_( rotation, 0, 20, null);
        LineTo_( rotation, 20, 20);
        MoveToEx_( rotation, 60, 20, null);
        LineTo_( rotation, 80, 20);
        SelectObject( GetStockObject( BLACK_BRUSH));
        // Models 3 and 6 draw that arrow filled; model 6 adds the two lines.
        Points6[0,0] = 40+ 4 + D.position___; Points6[0,1] = 16;
        Points6[1,0] = 40+ 4 + D.position___; Points6[1,1] = 24;
        Points6[2,0] = 40+ 4 + 4 + D.position___; Points6[2,1] = 20;
        Polygon_( rotation, Points6, 3);
        SelectObject( GetStockObject( NULL_BRUSH));
        Ellipse_( rotation, 20, 0, 60, 40);
        if( D.model___ == 6)
        {
          MoveToEx_( rotation, 35, 39, null);
          LineTo_( rotation, 35, 60);
          MoveToEx_( rotation, 45, 39, null);
          LineTo_( rotation, 45, 60);
        }
        break ;
      case 4 :
        decimal[,] Points4 = new decimal[3,2];
        MoveToEx_( rotation, 0, 20, null);
        LineTo_( rotation, 20, 20);
        MoveToEx_( rotation, 60, 20, null);
        LineTo_( rotation, 80, 20);
        SelectObject( GetStockObject( BLACK_BRUSH));
        Points4[0,0] = 40+ 4 + D.position___; Points4[0,1] = 16;
        Points4[1,0] = 40+ 4 + D.position___; Points4[1,1] = 24;
        Points4[2,0] = 40+ 4 + 4 + D.position___; Points4[2,1] = 20;
        Polygon_( rotation, Points4, 3);
        // The array is reused for a second filled arrow with its base at x 35 - position___ and
        // its tip 4 to the left, so the arrows move apart as position___ grows: for 5 the bases
        // are at 49 and 30.
        Points4[0,0] = 31+ 4 - D.position___ ; Points4[0,1] = 16;
        Points4[1,0] = 31+ 4 - D.position___ ; Points4[1,1] = 24;
        Points4[2,0] = 31+ 4 - D.position___  - 4; Points4[2,1] = 20;
        Polygon_( rotation, Points4, 3);
        SelectObject( GetStockObject( NULL_BRUSH));
        Ellipse_( rotation, 20, 0, 60, 40);
        {
          MoveToEx_( rotation, 35, 39, null);
          LineTo_( rotation, 35, 60);
          MoveToEx_( rotation, 45, 39, null);
          LineTo_( rotation, 45, 60);
        }
        break ;
    }
  }
#endregion

#region visudraw

  public override void visudraw___( gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
  {
    D.pleaseredraw___ &= 0xFD ;	// visudraw___

    // etat1___ -1 picks the unknown pen, 0 the false pen and any other value the true pen; the
    // right stub uses etat2___ the same way. Both are -1 after dllinit___ and init___ until run___
    // or setproperties___ sets them.
    if( D.etat1___ == -1)
      SelectObject( unknowpen) ;
    else if( D.etat1___ == 0)
      SelectObject( falsepen) ;
    else
      SelectObject( truepen) ;
    switch( D.model___)
    {
    case 0 :
    case 1 :
    case 2 :
    case 3 :
    case 4 :
    case 5 :
    case 6 :
        MoveToEx_( rotation, 0, 20, null) ;
        LineTo_( rotation, 20, 20) ;
        if( D.etat2___ == -1)
          SelectObject( unknowpen) ;
        else if( D.etat2___ == 0)
          SelectObject( falsepen) ;
        else
          SelectObject( truepen) ;
        MoveToEx_( rotation, 60, 20, null) ;
        LineTo_( rotation, 80, 20) ;
        // Models 4 to 6 also draw the two lines, in the true pen when value___ is non-zero and the
        // false pen otherwise.
        if( ( D.model___ == 4) || ( D.model___ == 5) || ( D.model___ == 6))
        {
          if( D.value___ != 0)
            SelectObject( truepen) ;
          else

            SelectObject( falsepen) ;
          MoveToEx_( rotation, 35, 39, null) ;
          LineTo_( rotation, 35, 60) ;
          MoveToEx_( rotation, 45, 39, null) ;
          LineTo_( rotation, 45, 60) ;
        }
        break ;
    default :
        break ;
    }
  }
#endregion

#region animate

  public override void animate___()
  {
    // position___ wraps from 10 to 0 before the increment, so from 0 it runs 1, 2, ..., 10, 1.
    if( D.position___ == 10)
      D.position___ = 0 ;
    D.position___++ ;
  }
#endregion

#region getlinkedconnexion

  public override Int32 getlinkedconnexion___( UInt32 num, ref UInt32[] list)
  {
    return 0 ;
  }
#endregion

#region initvd

  public override void initvd___()
  {
    D.running___ = 1 ;
  }
#endregion

#region uninitvd

  public override void uninitvd___()
  {
    D.running___ = 0 ;
  }
#endregion

#region run


  public override void run___( int iEllapsed, ref Double[] matrixin, ref Double[] matrixout, ref Int32[] matrixwrite)
  {
    // The comparison includes equality: with the threshold 400 set by init___, 400 gives state 1
    // and 399.9 gives 0. Both states are rewritten every call.
    if( matrixin[0] >=D.seuilpression___ )
    {
      D.etat1___ = 1;
    }
    else
    {
      D.etat1___=0;
    }
    if( matrixin[1] >=D.seuilpression___ )
    {
      D.etat2___= 1;
    }
    else
    {
      D.etat2___ = 0;
    }

    // quickread___ is cleared each call and set only on a successful read; with an empty symbol___
    // or a failed read, value___ keeps its previous value.
    D.quickread___ = 0;
    if( (D.model___ == 4) || ( D.model___ == 5) || (D.model___ == 6))
    {
        if (D.symbol___[0] != 0)
        {
          Int32 v = 0;
          if (quickvarread(D.symbol___, ref v) == true)
          {
            D.quickread___ = 1;
            D.value___ = v;
          }
        }
    }

    switch( D.model___)
    {
      default :
        break ;
      case 0:
      case 1:
          // Models 0 and 1 copy input 0 to output 1 and mark only index 1 as written.
          matrixout[1] = matrixin[0] ;
          matrixwrite[1] = 1 ;
          D.run___ = 1 ;
        break ;

      case 2 :
      {
          // Models 2 and 3 behave identically: while input 1 is below seuilpression___, output 1
          // is input 1 plus pressure___ / 10; after that it is pressure___. With pressure___
          // 1000000 and input 0 the output is 100000.
          double v = 10;
          matrixwrite[1] = 1 ;

          if( matrixin[1] < D.seuilpression___)
          {
            matrixout[1] = matrixin[1] + (D.pressure___ / v);          
          }
          else
          {
            matrixout[1] = D.pressure___ ;
          }
      }
      break ;

      case 3 :
      {
          double v = 10;
          matrixwrite[1] = 1 ;
          if( matrixin[1] < D.seuilpression___)
          {
            matrixout[1] = matrixin[1] + (D.pressure___ / v);
          }
          else
          {
            matrixout[1] = D.pressure___ ;
          }
      }
      break ;
      
      case 4 :
      {
          D.run___ = 0 ;
          // Model 4 follows the sign of value___: positive sets output 0 to input 0 minus
          // pressure___ / 10 and output 1 to pressure___ / 10 with run___ 1; negative swaps the
          // indexes and sets run___ -1. Each branch needs its source input at or above -100;
          // otherwise, or for 0, nothing is written and run___ stays 0.
          if( ( D.value___ > 0) && (matrixin[0] >= -100))
          {
            double v = 10.0;
            // The compound assignment also lowers matrixin[0] itself, in the caller's array,
            // before it is copied to output 0.
            matrixout[0] = matrixin[0] -= (D.pressure___ / v) ;
            matrixwrite[0] = 1 ;
            matrixout[1] = D.pressure___ / (v) ;
            matrixwrite[1] = 1 ;
            D.run___ = 1 ;
          }

          else if( ( D.value___ < 0) && (matrixin[1] >= -100))
          {
              double v = 10.0;
              matrixout[1] = matrixin[1] - (D.pressure___ / v) ;
              matrixwrite[1] = 1 ;
              matrixout[0] = D.pressure___ / (v) ;
              matrixwrite[0] = 1 ;
              D.run___ = -1 ;
          }
      }
      break ;

      case 5 :
      {
          D.run___ = 0 ;
          // Models 5 and 6 behave identically and act as model 4's positive branch for any
          // non-zero value___, so a negative value___ also writes outputs 0 and 1 with run___ 1.
          if( (D.value___ != 0 ) && (matrixin[0] >= -100))
          {
            double v = 10.0;
            D.run___ = 1;
            matrixout[0] = matrixin[0] - (D.pressure___ / v ) ;
            matrixwrite[0] = 1 ;
            matrixout[1] = D.pressure___ / v ;
            matrixwrite[1] = 1 ;
          } 
      }
      break ;
      
      case 6 :
      {
          D.run___ = 0 ;
          if( (D.value___ != 0 ) && (matrixin[0] >= -100))
          {
            double v = 10.0;
            D.run___ = 1 ;
            matrixout[0] = matrixin[0] - (D.pressure___ / v) ;
            matrixwrite[0] = 1 ;
            matrixout[1] = D.pressure___ / (v ) ;
            matrixwrite[1] = 1 ;
          } 
      }
      break ;
      
      
    }
  }
#endregion

#region getconnexion

  public override void getconnexion___( ref Int32[] nconnexion, ref Int32[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy)
  {
    // Every model 0 to 6 writes two points, so the arrays need room for indexes 0 and 1; an
    // unknown model reports 0.
    UInt32 c = 0 ;
    switch( D.model___)
    {
      // The ends are always (0,20) and (80,20); models differ only in connexiontype, with 0 and 1
      // swapping types 1 and 3 between the ends.
      case 0 :
      {
        connexiontype[c] = 1 ;
        connexionsx[c] = 0 ;
        connexionsy[c] = 20 ; c++ ;
        connexiontype[c] = 3 ;
        connexionsx[c] = 80 ;
        connexionsy[c] = 20 ; c++ ;
      }
      break ;
      
      case 1 :
      {
        connexiontype[c] = 3 ;
        connexionsx[c] = 0 ;
        connexionsy[c] = 20 ; c++ ;
        connexiontype[c] = 1 ;
        connexionsx[c] = 80 ;
        connexionsy[c] = 20 ; c++ ;
      }
      break ;
      case 2 :
      case 5 :
      {
        connexiontype[c] = 1 ;
        connexionsx[c] = 0 ;
        connexionsy[c] = 20 ; c++ ;
        connexiontype[c] = 1 ;
        connexionsx[c] = 80 ;
        connexionsy[c] = 20 ; c++ ;
      }
      break ;
      case 3 :
      case 4 :
      case 6 :
      {
        connexiontype[c] = 3 ;
        connexionsx[c] = 0 ;
        connexionsy[c] = 20 ; c++ ;
        connexiontype[c] = 3 ;
        connexionsx[c] = 80 ;
        connexionsy[c] = 20 ; c++ ;
      }
      break ;

    }
    nconnexion[0] = (Int32)c ;

  }
#endregion

#region getproperty

  public override Int32 getproperties___( Int32 propertie, ref object value)
  {
    switch( propertie)
    {
      case 1342177279 : //ASIPROPOSITION_POLLINGRECALLNEED :
        value = D.pleaseredraw___ ;
        return 1 ;

      case 0x66778899 :

        // Models 2 and 5 return 0, giving no value for this code; every other model returns the
        // fixed uint 0x80000005.
        if( D.model___ == 2 || D.model___ == 5)
        {
          return 0;
        }
        value = 0x80000005;
        return 1;

      // C# rejects duplicate case labels, so none of the constants imported from lorvenor.asi may
      // equal 3 or any other label in this switch.
      case LARGEUR:
        value = D.largeur___;
        return 1 ;
      case HAUTEUR:
        value = D.hauteur___;
        return 1 ;
      case SELECT:
        value = D.selectionne___;
        return 1 ;
      // Property 3 always reads 0; setproperties___ accepts it and returns 1 without storing
      // anything.
      case 3:
        value = 0 ;
        return 1 ;
      case ROTATION:
        value = D.rotation___;
        return 1 ;
      case POSX:
        value = D.posx___;
        return 1 ;
      case POSY:
        value = D.posy___;
        return 1 ;
      case REF:
        value = D.ref___ ;
        return 1 ;
      case DESI:
        value = D.desi___;
        return 1 ;
      case FOURNI:
        value = D.fourni___;
        return 1;

      // flow___ and pressure___ are handed out narrowed to float, so precision beyond float's is
      // lost.
      case 0x00000103:
        value = (float)D.flow___;
        return 1;

      case 0x00000400:
        value = (float)D.pressure___;
        return 1;


      case 0x00000500:
        value = (float)D.flow___;
        return 1;

      case 0x00000401:
        value = (float)D.pressure___;
        return 1;

      case 0x00000501:
        value = (float)D.flow___;
        return 1;

      default:
        break;
    }
    return 0 ;
  }
#endregion

#region setproperty

  public override Int32 setproperties___( Int32 propertie, object value)
  {

    switch( propertie)
    {
      case 0x60000000 :
        // The state and bits 0 and 1 change only when the value differs, so repeating a state
        // requests no redraw; value must be a boxed Int32.
        if( D.etat1___ != (Int32)value)
        {
          D.etat1___ = (Int32)value ;
          D.pleaseredraw___ |= 0x00000003 ;	// draw___, visudraw___
        }
        return 1 ;
      case 0x60000001 :
        if( D.etat2___ != (Int32)value)
        {
          D.etat2___ = (Int32)value ;
          D.pleaseredraw___ |= 0x00000003 ;	// draw___, visudraw___
        }
        return 1 ;
      case 1342177279 : //ASIPROPOSITION_POLLINGRECALLNEED :
        D.pleaseredraw___ = (Int32)value;
        return 1;
      // Returning 0 refuses the change, keeping the 80 by 40 box set by init___.
      case LARGEUR : //ASIPROPOSITION_LARGEUR :
        return 0 ;
      case HAUTEUR : //ASIPROPOSITION_HAUTEUR :
        return 0 ;
      case SELECT : //ASIPROPOSITION_SELECTIONNE :
        D.selectionne___ = (Int32)value ;
        return 1 ;
      case 3 : //ASIPROPOSITION_POINTILLE :
        return 1 ;
      case ROTATION : //ASIPROPOSITION_ROTATION :
        // The boxed Int32 is reinterpreted as unsigned, so -1 is stored as 0xFFFFFFFF.
        D.rotation___ = (UInt32)(Int32)value ;
        return 1 ;
      case POSX: //ASIPROPOSITION_POSITIONX :
        D.posx___ = (Int32)value ;
        return 1 ;
      case POSY: //ASIPROPOSITION_POSITIONY :
        D.posy___ = (Int32)value ;
        return 1 ;
      case REF : //ASIPROPOSITION_REF :
        D.ref___ = asiproperties.stocs(new string((char[])value), 512) ;
        return 1 ;
      case DESI : //ASIPROPOSITION_DESI :
        D.desi___= asiproperties.stocs(new string((char[])value), 512) ;
        return 1 ;
      case FOURNI : //ASIPROPOSITION_FOURNISSEUR :
        D.fourni___ = asiproperties.stocs(new string((char[])value), 512) ;
        return 1 ;
      case 0x00000200 :
        D.unit___ = (Int32)value;
        return 1;
      }
    return 0 ;
  }
#endregion 
  

#region getactionzones
  public override void getactionzones___( int rotation, ref decimal[] nactionzones, ref int[] rect, ref int[] id)
  {
    // Reports zero action zones and leaves rect and id untouched.
    nactionzones[0] = 0 ;
  }
#endregion

#region init

  public override void init___()
	{
    D.pleaseredraw___ |= 0x00000001 ;  // draw___

    // Resets the run state: both ends unknown (-1), no read value, threshold 400 and position___
    // 0, the later of its two assignments; pressure___ is not reset and keeps its current value.
    D.running___ = 0 ;
    D.value___ = 0 ;
    D.quickread___ = 0 ;
    D.hauteur___ = 40 ;
    D.largeur___ = 80 ;
    D.position___ = 10 ;
    D.etat1___ = -1 ;
    D.etat2___ = -1 ;
    D.sens___ = 5 ;
    D.angle___ = 90 ;
    D.seuilpression___ = 400 ;
    D.position___ = 0 ;
    // flow___ falls back to 2.0 only when zero, so a non-zero value already in flow___ survives.
    if (D.flow___ == 0.0)
      D.flow___ = 2.0 ;
    
	}
	
#endregion 

#region mouseevent
	
	public override void mouseevent___( int _event, int zone)
	{
	}
	
#endregion

#region dllinit

  public override IntPtr dllinit___( lorvenor.asi asi, ref UInt32 datasize)
  {
gasi = asi ;
    datasize = (UInt32)Marshal.SizeOf( D) ;
    IntPtr outbuf = Marshal.AllocHGlobal( (Int32)datasize) ;
    // D is copied before the assignments below, so they reach the buffer only on the next
    // validatedata___(true).
    Marshal.StructureToPtr( D, outbuf, false) ;
    D.etat1___ = -1 ;
    D.etat2___ = -1 ;
    D.sens___ = -1 ;
    D.angle___ = 90 ;
    // pressure___ is set only here, giving run___ a step of pressure___ / 10 = 100000 unless
    // validatedata___(false) replaces it.
    D.pressure___ = 1000000.0 ;
    D.position___ = 0 ;
    D.capteurminisymbol___ = new char[512] ; //ASIMODULERESERVEDSIZE__] ;
    D.capteurmaxisymbol___ = new char[512] ; //ASIMODULERESERVEDSIZE__] ;
    D.symbol___ = new char[512] ; //ASIMODULERESERVEDSIZE__] ;
    D.desi___ = new char[512] ; //ASIMODULERESERVEDSIZE__] ;
    D.ref___ = new char[512] ; //ASIMODULERESERVEDSIZE__] ;
    D.fourni___ = new char[512] ; //ASIMODULERESERVEDSIZE__] ;
    _acodata = outbuf ;
    return outbuf ;
  }
#endregion

#region validate

  public override void validatedata___( bool read)
  {
    // true writes D to the buffer from dllinit___; false refills D in place from it.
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
    // 0xFFFFFFFF keeps the current model; a different model sets redraw bits 0 to 3 and returns 2,
    // otherwise 0 is returned, with no check against NMODELS.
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
  /// Matches the seven models, 0 to 6, handled by the draw, run and connection switches.
  /// </summary>
  private static Int32 NMODELS = 7 ;
#endregion
}
