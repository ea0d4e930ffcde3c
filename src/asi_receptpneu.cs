/*
 * Implements a drawable, simulated component with seven models (0 to 6) chosen by D.model___, and
 * keeps its persistent state in the marshalled datas record D. dllinit___ must run first: it
 * allocates an unmanaged copy of D and sets acodata, which validatedata___ then uses to copy D in
 * either direction. On each step run___ compares the matrixin values with seuilpression___,
 * updates angle___, position___ and the etat1___/etat2___ states, writes outputs through matrixout
 * with matching matrixwrite flags, and sets bits in pleaseredraw___. draw___ and visudraw___ read
 * that state to paint the outline and the state-coloured port segments, and each clears its own
 * redraw bit. getconnexion___ and getmecconnexion___ report the port and linkage points of the
 * current model.
 */
using System.Runtime.InteropServices;
using System;

using Rectangle = lorvenor.asi.Rect;

using static lorvenor.asi;

using lorvenor;

public class asi_receptpneu:asiobj
{
	/// <summary>
	/// Record that holds all per-instance state. dllinit___ copies it into an unmanaged block and
	/// validatedata___ moves it either way, so any value that must survive in that block has to be
	/// a field of datas.
	/// </summary>
	public datas D = new datas();
	/// <summary>
	/// Model count reported by getconf___; the switch statements handle model values 0 through 6.
	/// </summary>
	static int NMODELS = 7;

	/// <summary>
	/// Property ids handled by getproperties___ and setproperties___, beside the numeric codes
	/// 0x4FFFFFFF, 0x66000000, 0x60000002 and 0x60000003 used there.
	/// </summary>
	const int ASI_LARGEUR=0;
	const int ASI_HAUTEUR=1;
	const int ASI_SELECTIONNE=2;
	const int ASI_NROTATIONS=3;
	const int ASI_ROTATION=4;
	const int ASI_POSX=5;
	const int ASI_POSY=6;
	const int ASI_REF=7;
	const int ASI_DESI=8;
	const int ASI_FOURNISSEUR=9;

    /// <summary>
    /// Sequential layout with Pack=8 fixes the field order and padding of the unmanaged copy.
    /// Reordering, adding or resizing fields changes the block size that dllinit___ computes with
    /// Marshal.SizeOf.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=8)]
    public class datas
	{
		public int posx___,posy___;
		public uint rotation___;
		/// <summary>
		/// Each ByValArray is marshalled as exactly 512 chars, which is why dllinit___ allocates
		/// arrays of that length and setproperties___ rebuilds text with stocs(...,512).
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=512)]
		public char[] capteurminisymbol___;
		public int capteurminivalue___;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=512)]
		public char[] capteurmaxisymbol___;
		public int capteurmaxivalue___;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=512)]
		public char[] possymbol___;
		public uint largeur___,hauteur___;
		public int selectionne___;
		public uint model___;
		public uint truecolor___,falsecolor___;
		/// <summary>
		/// Port states: -1 unknown, 0 not above the threshold, 1 above. visudraw___ chooses the
		/// unknow, false or true pen from them.
		/// </summary>
		public int etat1___,etat2___;
		/// <summary>
		/// Threshold that run___ compares with the matrixin values; init___ sets it to 400.
		/// </summary>
		public double seuilpression___;
		/// <summary>
		/// Travel of model 4. run___ keeps it between 0 and course___, and for that model it sets
		/// course___ to 20.
		/// </summary>
		public uint position___;
		public uint course___;
		/// <summary>
		/// Angle in degrees. Model 2 keeps it within 20..170, and models 0 and 1 wrap it around 360
		/// in run___.
		/// </summary>
		public int angle___;
		public int sens___;
		public uint instance___;
		public uint num___;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=512)]
		public char[] desi___;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=512)]
		public char[] ref___;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=512)]
		public char[] fourni___;
		public double r___;
		public float flux___;
		public uint runcount___;
		public double m___,disp___,friction___,rspeed___;
		public uint lastt___;
		public int lastmove___;
		public double fangle___;
		public double lastrspeed___;
		/// <summary>
		/// Bit flags. draw___ clears value 1 and visudraw___ clears value 2; run___ sets both,
		/// init___ sets only 1, and setconf___ sets 1|2|4|8.
		/// </summary>
		public int pleaseredraw___;
	}

	/// <summary>
	/// Empty configuration object returned by getconf___.
	/// </summary>
	private class properties
	{
	}

	/// <summary>
	/// Direction flag for model 4 in animate___. It is separate from D.sens___ and is not
	/// marshalled: 0 means position___ is rising, nonzero means falling.
	/// </summary>
	int sens___;
	/// <summary>
	/// Unmanaged block set by dllinit___. It is IntPtr.Zero until then, so validatedata___ depends
	/// on dllinit___ having run.
	/// </summary>
	IntPtr acodata;

	public override Object getD()
	{
		return(D);
	}

	public override void draw___(gdiobj staticpen,gdiobj mobilpen,gdiobj connexionpen,int rotation)
	{
		// Clears bit value 1 only. visudraw___ clears value 2, so the outline and the state
		// drawing are tracked separately.
		D.pleaseredraw___ &=0xFE;
	    resetminmax();

        SelectObject(staticpen);
	    SelectObject(GetStockObject(NULL_BRUSH));

	    switch(D.model___)
	    {
	      case 0: {
    		  double PI=3.1415926535;
    		  decimal[,] p=new decimal[3,2];

	MoveToEx_(rotation,20,0,null);
	LineTo_(rotation,20,10);

	MoveToEx_(rotation,20,40,null);
	LineTo_(rotation,20,50);

	Ellipse_(rotation,5,10,35,40);

	MoveToEx_(rotation,34,23,null);
	LineTo_(rotation,45,23);

	MoveToEx_(rotation,34,27,null);
	LineTo_(rotation,45,27);

		    SetArcDirection_(rotation,AD_COUNTERCLOCKWISE);

		    // The arc is drawn in a frame turned by a quarter. The low two bits of rotation
		    // advance by one, and by two more when exactly one scale value is nonzero: rotation 0
		    // unscaled gives quadrant 1, and with one scaled axis it gives 3. The higher bits are
		    // kept, and rotationOLD restores the normal frame afterwards.
		    int scalex=getscalex(rotation);
		    int scaley=getscaley(rotation);
		    int rotationOLD=rotation;
		    int quadrant=((rotation&3)+1)&3;
		    if((scalex!=0)^(scaley!=0))
		     quadrant=(quadrant+2)&3;
		    rotation=(rotation&(~3))|quadrant;

		    // Base values shifted by the lines below. The final arguments are
		    // (35,-42,15,16,-22,-49,-5,33), taken in the quarter-turned frame.
		    int a1=90,a2=-5,a3=40,a4=45;
		    int a5=3,a6=-20,a7=50,a8=70;

		    a2+=-24-13;
		    a4+=-24-5;
		    a6+=-24-5;
		    a8+=-24-13;

		    a1+=-20-35;
		    a3+=-20-5;
		    a5+=-20-5;
		    a7+=-20-35;

		    SetArcDirection_(rotation,AD_COUNTERCLOCKWISE);
		    Arc_(rotation,a1,a2,a3,a4,a5,a6,
		    a7,a8);

		    rotation=rotationOLD;

    	SelectObject(GetStockObject(BLACK_BRUSH));

	    // Solid triangle drawn with the black brush. The brush returns to NULL_BRUSH before the
	    // pointer is drawn, so the pointer stays hollow.
	    p[0,0]=50;
	    p[0,1]=13;

	    p[1,0]=46;
	    p[1,1]=15;

	    p[2,0]=48;
	    p[2,1]=17;

	    Polygon_(rotation,p,3);

    	SelectObject(GetStockObject(NULL_BRUSH));
	    // Pointer triangle around centre (20,25): its tip lies at radius 15 along fangle___ and
	    // its base corners at radius 10, ±10 degrees. With fangle___ 0 the casts truncate toward
	    // zero, giving (35,25), (29,26) and (29,24).
	    p[0,0]=20+(Int32)(15*Math.Cos((D.fangle___)*PI/180));
	    p[0,1]=25+(Int32)(15*Math.Sin((D.fangle___)*PI/180));

	    p[1,0]=20+(Int32)(10*Math.Cos((D.fangle___+10)*PI/180));
	    p[1,1]=25+(Int32)(10*Math.Sin((D.fangle___+10)*PI/180));

	    p[2,0]=20+(Int32)(10*Math.Cos((D.fangle___-10)*PI/180));
	    p[2,1]=25+(Int32)(10*Math.Sin((D.fangle___-10)*PI/180));

	    Polygon_(rotation,p,3);

	    // Linkage point at radius 10 opposite the pointer, e.g. (10,25) at angle 0.
	    // getmecconnexion___ places its box at the same point using angle___, which run___ copies
	    // into fangle___ whenever it moves.
	    Int32 x2=(Int32)(20+(Int32)(10*Math.Cos((D.fangle___+180)*PI/180)));
	    Int32 y2=(Int32)(25+(Int32)(10*Math.Sin((D.fangle___+180)*PI/180)));

	    SelectObject(connexionpen);
	    Ellipse_(rotation,x2-2,y2-2,x2+2,y2+2);

    	    break;
            }
	      // Same body as model 0 plus a bar at x=45 and a second solid triangle. The rotor is two
	      // inward arrows 180 degrees apart, and the linkage point sits at +90 degrees.
	      case 1: {
    		  double PI=3.1415926535;
    		  decimal[,] p=new decimal[3,2];

	MoveToEx_(rotation,20,0,null);
	LineTo_(rotation,20,10);

	MoveToEx_(rotation,20,40,null);
	LineTo_(rotation,20,50);

	Ellipse_(rotation,5,10,35,40);

	MoveToEx_(rotation,34,23,null);
	LineTo_(rotation,45,23);

	MoveToEx_(rotation,34,27,null);
	LineTo_(rotation,45,27);

	MoveToEx_(rotation,45,20,null);
	LineTo_(rotation,45,30);

		    SetArcDirection_(rotation,AD_COUNTERCLOCKWISE);

		    int scalex=getscalex(rotation);
		    int scaley=getscaley(rotation);
		    int rotationOLD=rotation;
		    int quadrant=((rotation&3)+1)&3;
		    if((scalex!=0)^(scaley!=0))
		     quadrant=(quadrant+2)&3;
		    rotation=(rotation&(~3))|quadrant;

		    int a1=90,a2=-5,a3=40,a4=45;
		    int a5=3,a6=-20,a7=50,a8=70;

		    a2+=-24-13;
		    a4+=-24-5;
		    a6+=-24-5;
		    a8+=-24-13;

		    a1+=-20-35;
		    a3+=-20-5;
		    a5+=-20-5;
		    a7+=-20-35;

		    SetArcDirection_(rotation,AD_COUNTERCLOCKWISE);
		    Arc_(rotation,a1,a2,a3,a4,a5,a6,
		    a7,a8);

		    rotation=rotationOLD;

        	SelectObject(GetStockObject(BLACK_BRUSH));

	    p[0,0]=50;
	    p[0,1]=13;

	    p[1,0]=46;
	    p[1,1]=15;

	    p[2,0]=48;
	    p[2,1]=17;

	    Polygon_(rotation,p,3);

	    p[0,0]=50;
	    p[0,1]=37;

	    p[1,0]=46;
	    p[1,1]=35;

	    p[2,0]=48;
	    p[2,1]=33;

	    Polygon_(rotation,p,3);

    	SelectObject(GetStockObject(NULL_BRUSH));

	    p[0,0]=20+(Int32)(10*Math.Cos((D.fangle___)*PI/180));
	    p[0,1]=25+(Int32)(10*Math.Sin((D.fangle___)*PI/180));

	    p[1,0]=20+(Int32)(15*Math.Cos((D.fangle___+10)*PI/180));
	    p[1,1]=25+(Int32)(15*Math.Sin((D.fangle___+10)*PI/180));

	    p[2,0]=20+(Int32)(15*Math.Cos((D.fangle___-10)*PI/180));
	    p[2,1]=25+(Int32)(15*Math.Sin((D.fangle___-10)*PI/180));

	    Polygon_(rotation,p,3);

	    p[0,0]=20+(Int32)(10*Math.Cos((D.fangle___+180)*PI/180));
	    p[0,1]=25+(Int32)(10*Math.Sin((D.fangle___+180)*PI/180));

	    p[1,0]=20+(Int32)(15*Math.Cos((D.fangle___+180+10)*PI/180));
	    p[1,1]=25+(Int32)(15*Math.Sin((D.fangle___+180+10)*PI/180));

	    p[2,0]=20+(Int32)(15*Math.Cos((D.fangle___+180-10)*PI/180));
	    p[2,1]=25+(Int32)(15*Math.Sin((D.fangle___+180-10)*PI/180));

	    Polygon_(rotation,p,3);

	    Int32 x2=(Int32)(20+(Int32)(10*Math.Cos((D.fangle___+90)*PI/180)));
	    Int32 y2=(Int32)(25+(Int32)(10*Math.Sin((D.fangle___+90)*PI/180)));

	    SelectObject(connexionpen);
	    Ellipse_(rotation,x2-2,y2-2,x2+2,y2+2);

	            break;
		    }
	      // Gauge: an arc and a bar at y=5, hollow triangles under the port lines at x=20 and
	      // x=40, and a needle pivoted at (30,5). The needle outline spans radius 25 to 40, at ±10
	      // and ±6 degrees around angle___.
	      case 2: {
    		  double PI=3.1415926535;
    		  decimal[,] P=new decimal[3,2];
		    SetArcDirection_(rotation,AD_COUNTERCLOCKWISE);
		    Arc_(rotation,5,38,55,-20,0,5,40,5);

	    SelectObject(GetStockObject(NULL_BRUSH));
	    MoveToEx_(rotation,5,5,null);
	    LineTo_(rotation,55,5);
	    P[0,0]=15;
	    P[0,1]=5;
	    P[1,0]=20;
	    P[1,1]=13;
	    P[2,0]=25;
	    P[2,1]=5;
	    Polygon_(rotation,P,3);
	    P[0,0]=35;
	    P[0,1]=5;
	    P[1,0]=40;
	    P[1,1]=13;
	    P[2,0]=45;
	    P[2,1]=5;
            Polygon_(rotation,P,3);
	    SelectObject(GetStockObject(NULL_BRUSH));
	    MoveToEx_(rotation,20,5,null);
	    LineTo_(rotation,20,0);
	    MoveToEx_(rotation,40,5,null);
	    LineTo_(rotation,40,0);

	    MoveToEx_(rotation,30+(Int32)(25*Math.Cos((D.angle___+10)*PI/180)),5+(Int32)(25*Math.Sin((D.angle___+10)*PI/180)),null);
	    LineTo_(rotation,30+(Int32)(40*Math.Cos((D.angle___+6)*PI/180)),5+(Int32)(40*Math.Sin((D.angle___+6)*PI/180)));
	    LineTo_(rotation,30+(Int32)(40*Math.Cos((D.angle___-6)*PI/180)),5+(Int32)(40*Math.Sin((D.angle___-6)*PI/180)));
	    LineTo_(rotation,30+(Int32)(25*Math.Cos((D.angle___-10)*PI/180)),5+(Int32)(25*Math.Sin((D.angle___-10)*PI/180)));

		    // Linkage circle at radius 35 along angle___; getmecconnexion___ uses the same centre.
		    SelectObject(connexionpen);
		    Ellipse_(rotation,28+(Int32)(35*Math.Cos(D.angle___*PI/180)),3+(Int32)(35*Math.Sin(D.angle___*PI/180)),
		    32+(Int32)(35*Math.Cos(D.angle___*PI/180)),7+(Int32)(35*Math.Sin(D.angle___*PI/180)));
	    break;
	      }
              // Two arcs whose height follows etat1___. With 0 their boxes are flat (29..31 and
              // 34..36), and with 1 they widen to 25..35 and 28..42. visudraw___ redraws the same
              // arcs in the state pen.
              case 3: {
		      MoveToEx_(rotation,30,0,null);
		      LineTo_(rotation,30,10);
		      LineTo_(rotation,20,10);
		      LineTo_(rotation,20,20);
		      LineTo_(rotation,0,28);
		      LineTo_(rotation,0,30);

		      MoveToEx_(rotation,60,30,null);
		      LineTo_(rotation,60,28);
		      LineTo_(rotation,40,20);
		      LineTo_(rotation,40,10);
		      LineTo_(rotation,30,10);

		    SetArcDirection_(rotation,AD_COUNTERCLOCKWISE);
		    Arc_(rotation,0,29-D.etat1___*4,60,31+D.etat1___*4,60,30,0,30);

		    Arc_(rotation,0,34-D.etat1___*6,60,36+D.etat1___*6,60,35,0,35);
		      break;
	      }
              // Horizontal lines at y 0, 20+position___ and 40+2*position___, so the lower parts
              // move down as position___ grows.
              case 4: {
		      MoveToEx_(rotation,0,0,null);
		      LineTo_(rotation,60,0);

		      MoveToEx_(rotation,0,20+D.position___,null);
		      LineTo_(rotation,60,20+D.position___);

		      MoveToEx_(rotation,0,40+D.position___*2,null);
		      LineTo_(rotation,60,40+(D.position___)*2);

		    SetArcDirection_(rotation,AD_COUNTERCLOCKWISE);

		    int scalex=getscalex(rotation);
		    int scaley=getscaley(rotation);
		    int rotationOLD=rotation;
		    int quadrant=((rotation&3)+1)&3;
		    if((scalex!=0)^(scaley!=0))
		     quadrant=(quadrant+2)&3;
		    rotation=(rotation&(~3))|quadrant;

		    // With p = position___, the offsets give (20+p,-70,0,-50,10,-50,10+p,-70) for the
		    // first arc. Subtracting shift adds 20+p to the x values for the second arc, and
		    // adding it back restores them. The y values are then mirrored (y becomes -60-y) and
		    // the same two arcs are drawn again.
		    int a1=60+(Int32)D.position___;
		    int a2=0;
		    int a3=40;
		    int a4=20;
		    int a5=50;
		    int a6=20;
		    int a7=50+(Int32)D.position___;
		    int a8=0;

		    a2+=-70;
		    a4+=-70;
		    a6+=-70;
		    a8+=-70;

		    a1+=-40;
		    a3+=-40;
		    a5+=-40;
		    a7+=-40;

		    SetArcDirection_(rotation,AD_COUNTERCLOCKWISE);
		    Arc_(rotation,a1,a2,a3,a4,a5,a6,a7,a8);

		    Int32 shift=-20-(Int32)D.position___;

		    a1-=shift;
		    a3-=shift;
		    a5-=shift;
		    a7-=shift;
		    Arc_(rotation,a1,a2,a3,a4,a5,a6,a7,a8);

		    a1+=shift;
		    a3+=shift;
		    a5+=shift;
		    a7+=shift;

		    a2=-60-a2;
		    a4=-60-a4;
		    a6=-60-a6;
		    a8=-60-a8;
		    Arc_(rotation,a1,a2,a3,a4,a5,a6,a7,a8);

		    a1-=shift;
		    a3-=shift;
		    a5-=shift;
		    a7-=shift;
		    Arc_(rotation,a1,a2,a3,a4,a5,a6,a7,a8);

		    rotation=rotationOLD;
		      
		      // Port arrow and stem up to y=-10; getconnexion___ reports (30,-10) as the port.
		      MoveToEx_(rotation,25,0,null);
		      LineTo_(rotation,30,5);
		      LineTo_(rotation,35,0);

		      MoveToEx_(rotation,30,0,null);
		      LineTo_(rotation,30,-10);

		    SelectObject(connexionpen);
		    // Linkage circles centred at x 17 and 43, y 35+2*position___, matching the boxes in
		    // getmecconnexion___.
		    Ellipse_(rotation,15,35+D.position___*2-2,19,35+D.position___*2+2);
		    Ellipse_(rotation,41,35+D.position___*2-2,45,35+D.position___*2+2);
		      
		      break;
	      }
              // Models 5 and 6 share a box, a line at y=10 and a stem at x=30. Model 5 ends the
              // line at x=55 with an arrowhead, while model 6 runs it through to x=60.
              case 5: {
	      Rectangle_(rotation,10,0,50,20);

	      MoveToEx_(rotation,0,10,null);
	      LineTo_(rotation,55,10);
	      MoveToEx_(rotation,55,7,null);
	      LineTo_(rotation,60,10);
              LineTo_(rotation,55,13);
              LineTo_(rotation,55,7);

	      MoveToEx_(rotation,30,15,null);
	      LineTo_(rotation,30,30);

	    // Each arc sets its own direction before it is drawn; the setting left in place is
	    // counter-clockwise.
	    SetArcDirection_(rotation,AD_CLOCKWISE); 
	    Arc_(rotation,20,-5,40,8,10,5,50,5);
	    SetArcDirection_(rotation,AD_COUNTERCLOCKWISE); 
	    Arc_(rotation,20,14,40,25,50,15,10,15);
		      break;
	      }
              case 6: {
	      Rectangle_(rotation,10,0,50,20);

	      MoveToEx_(rotation,0,10,null);
	      LineTo_(rotation,60,10);

	      MoveToEx_(rotation,30,15,null);
	      LineTo_(rotation,30,30);

	    SetArcDirection_(rotation,AD_CLOCKWISE); 
	    Arc_(rotation,20,-5,40,8,10,5,50,5);
	    SetArcDirection_(rotation,AD_COUNTERCLOCKWISE); 
	    Arc_(rotation,20,14,40,25,50,15,10,15);

	      MoveToEx_(rotation,55,7,null);
	      LineTo_(rotation,60,10);
              LineTo_(rotation,55,13);
              LineTo_(rotation,55,7);


		      break;
	      }
	    }

	}

	/// <summary>
	/// Draws only the port segments, in pens chosen from the states, and clears bit value 2 of the
	/// redraw flags.
	/// </summary>
	public override void visudraw___(gdiobj truepen,gdiobj falsepen,gdiobj unknowpen,int rotation)
	{
		D.pleaseredraw___ &=0xFD;
	    // The first segment's pen comes from etat1___: -1 gives the unknown pen, 0 the false pen,
	    // and any other value the true pen.
	    if(D.etat1___==-1)
	    {
	     SelectObject(unknowpen);
	    }
	    else
	    if(D.etat1___==0)
	    {
	     SelectObject(falsepen);
	    }
	    else
	    {
	     SelectObject(truepen);
	    }

	    switch(D.model___)
	    {
	     
	      case 0:
	      case 1:
	            MoveToEx_(rotation,20,0,null);
	            LineTo_(rotation,20,10);

	    // The pen is switched by etat2___, with the same mapping, for the second port segment.
	    if(D.etat2___==-1)
	    {
	     SelectObject(unknowpen);
	    }
	    else
	    if(D.etat2___==0)
	    {
	     SelectObject(falsepen);
	    }
	    else
	    {
	     SelectObject(truepen);
	    }

	            MoveToEx_(rotation,20,40,null);
	            LineTo_(rotation,20,50);
		    break;
	      case 2:

	            MoveToEx_(rotation,20,5,null);
	            LineTo_(rotation,20,0);

	    if(D.etat2___==-1)
	    {
	     SelectObject(unknowpen);
	    }
	    else
	    if(D.etat2___==0)
	    {
	     SelectObject(falsepen);
	    }
	    else
	    {
	     SelectObject(truepen);
	    }

	            MoveToEx_(rotation,40,5,null);
	            LineTo_(rotation,40,0);
		    break;
	      // Model 3 has only the first state, so both arcs take the etat1___ pen and the same
	      // height as in draw___.
	      case 3:
	            MoveToEx_(rotation,30,0,null);
	            LineTo_(rotation,30,10);

		    SetArcDirection_(rotation,AD_COUNTERCLOCKWISE);
		    Arc_(rotation,0,29-D.etat1___*4,60,31+D.etat1___*4,60,30,0,30);

		    Arc_(rotation,0,34-D.etat1___*6,60,36+D.etat1___*6,60,35,0,35);

		    break;
	      // Model 4 draws its stem and arrow in the etat1___ pen; etat2___ is not shown.
	      case 4:
	            MoveToEx_(rotation,30,0,null);
	            LineTo_(rotation,30,-10);

	            MoveToEx_(rotation,25,0,null);
	            LineTo_(rotation,30,5);
		    LineTo_(rotation,35,0);

		    break;
	      case 5:
	            MoveToEx_(rotation,0,10,null);
	            LineTo_(rotation,55,10);

	    if(D.etat2___==-1)
	    {
	     SelectObject(unknowpen);
	    }
	    else
	    if(D.etat2___==0)
	    {
	     SelectObject(falsepen);
	    }
	    else
	    {
	     SelectObject(truepen);
	    }

	            MoveToEx_(rotation,30,15,null);
	            LineTo_(rotation,30,30);
		    break;
	      case 6:
	            MoveToEx_(rotation,0,10,null);
	            LineTo_(rotation,60,10);

	    if(D.etat2___==-1)
	    {
	     SelectObject(unknowpen);
	    }
	    else
	    if(D.etat2___==0)
	    {
	     SelectObject(falsepen);
	    }
	    else
	    {
	     SelectObject(truepen);
	    }

	            MoveToEx_(rotation,30,15,null);
	            LineTo_(rotation,30,30);
		    break;
	    }

	}

	/// <summary>
	/// Steps a preview animation that ignores inputs. Model 0 turns 4 degrees per call, models 1
	/// and 2 bounce between limits, model 3 toggles etat1___, and model 4 moves position___ between
	/// 0 and course___.
	/// </summary>
	public override void animate___()
	{
	    switch(D.model___)
	    {
	     case 0:
		    D.angle___+=4;
		    // The steps of 4 from the 90 set in init___ pass 360 without meeting it, so the angle
		    // wraps from 360 on.
		    if(D.angle___>=360)
		    D.angle___=0;
		    break;
	     // sens___ becomes -4 at 360 or above and +4 at 0 or below, and then the angle steps. From
	     // 356 the angle reaches 360, and the next call turns it back to 356.
	     case 1:
		    if(D.angle___>=360)
		    {
		     D.sens___=-4;
		    }
		    
		    if(D.angle___<=0)
		    {
		     D.sens___=4;
		    }

		    D.angle___+=D.sens___;

		    break;
	     // Same bounce, between 20 and 170.
	     case 2:
		    if(D.angle___>=170)
		    {
		     D.sens___=-4;
		    }
		    
		    if(D.angle___<=20)
		    {
		     D.sens___=4;
		    }

		    D.angle___+=D.sens___;

		    break;
	     // Adds 6 per call. Starting from 90 it reaches 360 after 45 calls and then every 60
	     // calls, and each time etat1___ flips between 0 and 1.
	     case 3:
		    D.angle___+=6;
		    if(D.angle___==360)
		    {
		     D.angle___=0;

		     D.etat1___=D.etat1___==0?1:0;
		    }
		    break;
	     // Uses the class field sens___. While it is nonzero, position___ falls by 1 down to 0 and
	     // sens___ becomes 0; while it is 0, position___ rises to course___ and sens___ becomes 1.
	     case 4:
		    if(sens___!=0)
		    {
		     if(D.position___>0)
		     {
		      D.position___--;
		     }
		     else
		     sens___=0;
		    }
		    else
		    {
		     if(D.position___<D.course___)
		     {
		      D.position___++;
		     }
		     else
		     sens___=1;
		    }
		    break;
	    }
	}

	/// <summary>
	/// One simulation step. Inputs are read from matrixin, and an output goes to matrixout[i]
	/// together with matrixwrite[i]=1. Redraw bits 1|2 are set whenever a drawn value changes.
	/// Models 2 and 4 use iEllapsed as their step size.
	/// </summary>
	override public void run___(Int32 iEllapsed,ref double[] matrixin,ref double[] matrixout,ref Int32[] matrixwrite)
	{
		Int32 dolog=0;

	    switch(D.model___)
	    {
	     case 0: {
		  if(dolog!=0)
                  if((D.runcount___++)>=10)
	          {
	           if(D.disp___!=0)
	            {
	             D.r___=D.friction___/(0.0015*((D.disp___*1000)*(D.disp___*1000)));
		     D.rspeed___=D.flux___/D.disp___;	
	            }
	            else
	            {
	             D.r___=1E+9;
	              D.rspeed___=0;
	            }

	           D.runcount___=0;
	          }


   	       // The rotor turns only when input 0 exceeds input 1 by more than the threshold. It
   	       // moves 1 degree per call regardless of iEllapsed, and 360 becomes 0 before the
   	       // increment, so the angle goes 359, 360, 1. Example: inputs 900 and 300 with threshold
   	       // 400 give 600>400, and both outputs become 890.
   	       if(matrixin[0]-matrixin[1]>D.seuilpression___)	
   	       {
	        if(D.angle___==360)
	         D.angle___=0;

 	        D.angle___++;

	        D.fangle___=D.angle___;

	        D.pleaseredraw___|=1|2;
	        matrixout[0]=matrixin[0]-10;
	        matrixwrite[0]=1;
	        matrixout[1]=matrixin[0]-10;
	        matrixwrite[1]=1;
   	       }

  	       // Each port state is set from its own input alone, apart from the difference test: 1
  	       // above the threshold, otherwise 0.
  	       Int32 newetat=matrixin[0]>D.seuilpression___?1:0;
  	       if(D.etat1___!=newetat)
  	       {
		D.pleaseredraw___|=1|2;

  	        D.etat1___=newetat;
  	       }

  	       newetat=matrixin[1]>D.seuilpression___?1:0;
  	       if(D.etat2___!=newetat)
  	       {
		D.pleaseredraw___|=1|2;

  	        D.etat2___=newetat;
  	       }

		    break;
	     }
	     case 1: {
		  if(dolog!=0)
                  if((D.runcount___++)>=10)
	          {
	           if(D.disp___!=0)
	            {
	             D.r___=D.friction___/(0.0015*((D.disp___*1000)*(D.disp___*1000)));
		     D.rspeed___=D.flux___/D.disp___;	
	            }
	            else
	            {
	             D.r___=1E+9;
	              D.rspeed___=0;
	            }

	           D.runcount___=0;
	          }

   	       // Model 1 turns both ways. When input 0 leads, the angle advances; when input 1 leads
   	       // by more than the threshold, it turns back, with 0 becoming 360 before the decrement.
   	       // Both outputs take the leading input minus 10.
   	       if(matrixin[0]-matrixin[1]>D.seuilpression___)	
   	       {
	        if(D.angle___==360)
	         D.angle___=0;

	        D.pleaseredraw___|=1|2;

 	        D.angle___++;

	        D.fangle___=D.angle___;

	        matrixout[0]=matrixin[0]-10;
	        matrixwrite[0]=1;
	        matrixout[1]=matrixin[0]-10;
	        matrixwrite[1]=1;
   	       }
   	       else
   	       if(matrixin[1]-matrixin[0]>D.seuilpression___)	
   	       {
	        if(D.angle___==0)
	         D.angle___=360;

	        D.pleaseredraw___|=1|2;

 	        D.angle___--;

	        D.fangle___=D.angle___;

	        matrixout[0]=matrixin[1]-10;
	        matrixwrite[0]=1;
	        matrixout[1]=matrixin[1]-10;
	        matrixwrite[1]=1;
   	       }
   	       else
   	       {
	        // When neither side leads, both states are set to -1 along with the redraw flags. The
	        // comparisons below then set each state to 0 or 1 again within this same call.
	        if(D.etat1___!=-1)
		{
		 D.etat1___=-1;
		 D.pleaseredraw___|=1|2;
		}

	        if(D.etat2___!=-1)
		{
		 D.etat2___=-1;
		 D.pleaseredraw___|=1|2;
		}
   	       }

  	       Int32 newetat=matrixin[0]>D.seuilpression___?1:0;
  	       if(D.etat1___!=newetat)
  	       {
		D.pleaseredraw___|=1|2;

  	        D.etat1___=newetat;
  	       }

  	       newetat=matrixin[1]>D.seuilpression___?1:0;
  	       if(D.etat2___!=newetat)
  	       {
		D.pleaseredraw___|=1|2;

  	        D.etat2___=newetat;
  	       }

		    break;
	   }
	     case 2: {

	      // Clamps angle___ into 20..170 before moving it, for example after code 0x66000000 in
	      // setproperties___ wrote a value outside that range.
	      if(D.angle___<20)
	      {
	       D.angle___=20;
		 D.pleaseredraw___|=1|2;
	      }
	      if(D.angle___>170)
	      {
	       D.angle___=170;
		 D.pleaseredraw___|=1|2;
	      }

   	       // A difference exactly equal to the threshold counts here (>=). The angle moves by
   	       // iEllapsed toward 20 and stops there: at 25 with iEllapsed 10, 15 is not above 20, so
   	       // the angle is set to 20. Input 0 minus 10 goes to output 0 and input 1 plus 10 to
   	       // output 1.
   	       if(matrixin[0]-matrixin[1]>=D.seuilpression___)	
   	       {
	        if(D.angle___-iEllapsed>20)
	        {
		 D.angle___-=iEllapsed;
		 D.pleaseredraw___|=1|2;
		}
	        else
		if(D.angle___!=20)
		{
		 D.pleaseredraw___|=1|2;
		 D.angle___=20;
		}

	        D.fangle___=D.angle___;

	        matrixout[0]=matrixin[0]-10;
	        matrixwrite[0]=1;
	        matrixout[1]=matrixin[1]+10;
	        matrixwrite[1]=1;
   	       }
   	       else
   	       if(matrixin[1]-matrixin[0]>D.seuilpression___)	
   	       {
	        if(D.angle___+iEllapsed<170)
	        {
		 D.angle___+=iEllapsed;
		 D.pleaseredraw___|=1|2;
		}
	        else
		if(D.angle___!=170)
		{
		 D.angle___=170;
		 D.pleaseredraw___|=1|2;
		}

	        D.fangle___=D.angle___;

	        matrixout[0]=matrixin[0]+10;
	        matrixwrite[0]=1;
	        matrixout[1]=matrixin[1]-10;
	        matrixwrite[1]=1;
   	       }

  	       Int32 newetat=matrixin[0]>D.seuilpression___?1:0;
  	       if(D.etat1___!=newetat)
  	       {
		D.pleaseredraw___|=1|2;

  	        D.etat1___=newetat;
  	       }

  	       newetat=matrixin[1]>D.seuilpression___?1:0;
  	       if(D.etat2___!=newetat)
  	       {
		D.pleaseredraw___|=1|2;

  	        D.etat2___=newetat;
  	       }

	      // capteurminivalue___ is 1 only at exactly 20, and capteurmaxivalue___ only at exactly
	      // 170.
	      if(D.angle___==20)
	       D.capteurminivalue___=1;
	      else
	       D.capteurminivalue___=0;

	      if(D.angle___==170)
	       D.capteurmaxivalue___=1;
	      else
	      D.capteurmaxivalue___=0;

	      // When possymbol___ is non-empty, the angle is written on a 0..100000 scale. Integer
	      // division truncates before the conversion to double: angle 95 gives 100000*75/150 =
	      // 50000.
	      if(D.possymbol___[0]!=0)
	      {
	       double v=100000*(D.angle___-20)/150;
	       quickvarwrite(D.possymbol___,(Int32)v);
	      }

		    break;
	  }
	    case 3: {
   	       // Model 3 is on when input 0 exceeds the threshold or is below -1; input 1 is not read.
   	       if(matrixin[0]>D.seuilpression___ ||
	       matrixin[0]<-1)	
   	       {
  	        if(D.etat1___!=1)
  	        {
		  D.pleaseredraw___|=1|2;

	  	  D.etat1___=1;
	  	  }
  	       }
  	       else
  	       {
  	        if(D.etat1___!=0)
  	        {

  	        D.etat1___=0;

		D.pleaseredraw___|=1|2;

		return;
	        }
  	       }

		    break;
	 }
	    case 4: {

  	       // Reset on every call, so any stored course___ is replaced by 20.
  	       D.course___=20;

	      if(D.position___<0)
	      {
		 D.position___=0;
		 D.pleaseredraw___|=1|2;
	      }

	      if(D.position___>D.course___)
	      {
		 D.position___=D.course___;
		 D.pleaseredraw___|=1|2;
	      }

   	       // Above the threshold, position___ grows by iEllapsed up to course___ and output 0 is
   	       // input 0 minus 100; otherwise it falls by iEllapsed to 0 and output 0 is input 0 plus
   	       // 100. Example: position 15 with iEllapsed 3 becomes 18. On the next call 21 is not
   	       // below 20, so position___ is set to 20 and no output is written.
   	       if(matrixin[0]>D.seuilpression___)	
   	       {
	        if(D.position___+iEllapsed<D.course___)
	        {
		 D.position___+=(UInt32)iEllapsed;
		 D.pleaseredraw___|=1|2;
	         matrixout[0]=matrixin[0]-100;
	         matrixwrite[0]=1;
	        }
	        else
		if(D.position___!=D.course___)
		{
		 D.position___=D.course___;
		 D.pleaseredraw___|=1|2;
		}
   	       }
   	       else
   	       {
  	        if(D.position___>iEllapsed)
  	        {
		  D.position___-=(UInt32)iEllapsed;
		  D.pleaseredraw___|=1|2;

	          matrixout[0]=matrixin[0]+100;
	          matrixwrite[0]=1;
	  	}
  	        else
		if(D.position___!=0)
		{
		 D.position___=0;
		 D.pleaseredraw___|=1|2;
		}
   	       }

  	       Int32 newetat=matrixin[0]>D.seuilpression___?1:0;
  	       if(D.etat1___!=newetat)
  	       {
		D.pleaseredraw___|=1|2;

  	        D.etat1___=newetat;
  	       }

  	       newetat=matrixin[1]>D.seuilpression___?1:0;
  	       if(D.etat2___!=newetat)
  	       {
		D.pleaseredraw___|=1|2;

  	        D.etat2___=newetat;
  	       }

	      // capteurminivalue___ is 1 while position___ is more than one step above 0, and
	      // capteurmaxivalue___ is 1 while it is more than one step below course___.
	      if(D.position___>iEllapsed)
	       D.capteurminivalue___=1;
	      else
	       D.capteurminivalue___=0;

	      if(D.position___+iEllapsed<D.course___)
	       D.capteurmaxivalue___=1;
	      else
	      D.capteurmaxivalue___=0;

   	      // Unsigned integer arithmetic: position 18 of 20 gives 100000*18/20 = 90000.
   	      if(D.possymbol___[0]!=0)
   	      {
   		  double v;
   		  v=100000*D.position___/D.course___;
   		  quickvarwrite(D.possymbol___,(Int32)v);
   	      }
	    }

		    break;
	     case 5: {
		     
  	       // Output 0 is input 0 minus 50, floored at 0 for inputs up to 50, and output 1 is minus
  	       // half of input 0; both are written on every call. Example: input 600 gives 550 and
  	       // -300.
  	       matrixwrite[0]=1;
  	       if(matrixin[0]>50)
  	        matrixout[0]=matrixin[0]-50;
  	       else
  	        matrixout[0]=0;

  	       matrixout[1]=-matrixin[0]/2;
 	       matrixwrite[1]=1;

  	       // The states follow inputs 0 and 1 against the threshold. Each return ends the call
  	       // just as the break would.
  	       if(matrixin[0]>D.seuilpression___)
  	       {
  		if(D.etat1___!=1)
  		{
  		 D.etat1___=1;
		 D.pleaseredraw___|=1|2;
  		}
  	       }
  	       else
  	       {
  		if(D.etat1___!=0)
  		{
  		 D.etat1___=0;
		 D.pleaseredraw___|=1|2;
  		}
  	       }

  	       if(matrixin[1]>D.seuilpression___)
  	       {
  		if(D.etat2___!=1)
  		{
  		 D.etat2___=1;
		 D.pleaseredraw___|=1|2;

  		 return;
  		}
  	       }
  	       else
  	       {
  		if(D.etat2___!=0)
  		{
  		 D.etat2___=0;
		 D.pleaseredraw___|=1|2;

  		 return;
  		}
  	       }

		    break;
	     }
	     case 6: {
		     
  	       matrixwrite[0]=1;
  	       if(matrixin[0]>50)
  	        matrixout[0]=matrixin[0]-50;
  	       else
  	        matrixout[0]=0;

  	       matrixout[1]=-matrixin[0]/2;
 	       matrixwrite[1]=1;

 	       // Model 6 also passes input 0 unchanged to output 2, and its etat1___ uses input 0
 	       // minus input 2 instead of input 0 alone.
 	       matrixout[2]=matrixin[0];
 	       matrixwrite[2]=1;

  	       if(matrixin[0]-matrixin[2]>D.seuilpression___)
  	       {
  		if(D.etat1___!=1)
  		{
  		 D.etat1___=1;
		 D.pleaseredraw___|=1|2;
  		}
  	       }
  	       else
  	       {
  		if(D.etat1___!=0)
  		{
  		 D.etat1___=0;
		 D.pleaseredraw___|=1|2;
  		}
  	       }


  	       if(matrixin[1]>D.seuilpression___)
  	       {
  		if(D.etat2___!=1)
  		{
  		 D.etat2___=1;
		 D.pleaseredraw___|=1|2;

  		 return;
  		}
  	       }
  	       else
  	       {
  		if(D.etat2___!=0)
  		{
  		 D.etat2___=0;
		 D.pleaseredraw___|=1|2;
  		}
  	       }

		    break;
	     }
	    }

	}

	/// <summary>
	/// Fills the port list for the current model and puts the count in nconnexion[0]. The count is
	/// 2 for models 0, 1, 2 and 5, 1 for models 3 and 4, 3 for model 6, and 0 for any other value.
	/// The arrays must hold three entries for model 6.
	/// </summary>
	public override void getconnexion___(ref Int32[] nconnexion,ref Int32[] connexiontype,
	                                     ref decimal[] connexionsx,ref decimal[] connexionsy)
	{
	    UInt32 index=0;

	    switch(D.model___)
	    {
         	case 0:
          	case 1:
          	connexiontype[index]=1;
          	connexionsx[index]=20;
          	connexionsy[index]=0;
          	index++;
          	connexiontype[index]=1;
          	connexionsx[index]=20;
          	connexionsy[index]=50;
          	index++;

                          break;
         	case 2:
          	connexiontype[index]=1;
          	connexionsx[index]=20;
          	connexionsy[index]=0;
          	index++;
          	connexiontype[index]=1;
          	connexionsx[index]=40;
          	connexionsy[index]=0;
          	index++;

		    break;

         	case 3:
          	connexiontype[index]=1;
          	connexionsx[index]=30;
          	connexionsy[index]=0;
          	index++;
		    break;
         	case 4:
          	connexiontype[index]=1;
          	connexionsx[index]=30;
          	connexionsy[index]=-10;
          	index++;
		    break;
         	case 5:
          	connexiontype[index]=1;
          	connexionsx[index]=0;
          	connexionsy[index]=10;
          	index++;
          	connexiontype[index]=1;
          	connexionsx[index]=30;
          	connexionsy[index]=30;
          	index++;

		    break;
         	case 6:
          	connexiontype[index]=1;
          	connexionsx[index]=0;
          	connexionsy[index]=10;
          	index++;
          	connexiontype[index]=1;
          	connexionsx[index]=30;
          	connexionsy[index]=30;
          	index++;
          	connexiontype[index]=1;
          	connexionsx[index]=60;
          	connexionsy[index]=10;
          	index++;
		    break;

	    }


		nconnexion[0]=(Int32)index;
	}

	/// <summary>
	/// Reports 4x4 boxes centred on the circles drawn with connexionpen: one each for models 0, 1
	/// and 2, and two for model 4. Models 3, 5, 6 and any other value give 0.
	/// </summary>
	public override void getmecconnexion___(ref Int32 nconnexion,ref Rectangle[] rectconn)
	{		

	    Int32 x,y;
	    
	    UInt32 index=0;

	    switch(D.model___)
	    {
	     case 0:
	    double PI=3.1415926535;

	    // Box at radius 10 opposite angle___; angle 0 gives centre (10,25) and the box
	    // (8,23)-(12,27).
	    x=20+(Int32)(10*Math.Cos((D.angle___+180)*PI/180));
	    y=25+(Int32)(10*Math.Sin((D.angle___+180)*PI/180));

	    rectconn[index].left=x-2;
	    rectconn[index].top=y-2;
	    rectconn[index].right=x+2;
	    rectconn[index].bottom=y+2;
	    index++;

	    nconnexion=(Int32)index;

		      break;
	     case 1:
	    double PI2=3.1415926535;

	    x=20+(Int32)(10*Math.Cos((D.angle___+90)*PI2/180));
	    y=25+(Int32)(10*Math.Sin((D.angle___+90)*PI2/180));

	    rectconn[index].left=x-2;
	    rectconn[index].top=y-2;
	    rectconn[index].right=x+2;
	    rectconn[index].bottom=y+2;
	    index++;

	    nconnexion=(Int32)index;

		      break;
	     case 2: 

	    Int32 x2,y2;

	    index=0;

	    double PI3=3.1415926535;

	    x2=(Int32)(30+(Int32)(35*Math.Cos(D.angle___*PI3/180)));
	    y2=(Int32)(5+(Int32)(35*Math.Sin(D.angle___*PI3/180)));

	    rectconn[index].left=x2-2;
	    rectconn[index].top=y2-2;
	    rectconn[index].right=x2+2;
	    rectconn[index].bottom=y2+2;
	    index++;

	    nconnexion=(Int32)index;
	        break;
          case 4: 

	    Int32 x3,y3;

	    index=0;

	    // Both boxes share y=35+2*position___, at x 17 and 43.
	    x3=17;
	    y3=(Int32)(35+D.position___*2);

	    rectconn[index].left=x3-2;
	    rectconn[index].top=y3-2;
	    rectconn[index].right=x3+2;
	    rectconn[index].bottom=y3+2;
	    index++;

	    x3=43;

	    rectconn[index].left=x3-2;
	    rectconn[index].top=y3-2;
	    rectconn[index].right=x3+2;
	    rectconn[index].bottom=y3+2;
	    index++;

	    nconnexion=(Int32)index;
	        break;
	        
          default:
          
          nconnexion=0;
          break;
          }
	}

	/// <summary>
	/// Sets value and returns 1 for a known id; for any other id it returns 0 and leaves value
	/// untouched.
	/// </summary>
	public override Int32 getproperties___(Int32 propertie,ref Object value)
	{
		switch(propertie)
		{
		 case ASI_LARGEUR:
		value=D.largeur___;
		return(1);
		 case ASI_HAUTEUR:
				    
		// The reported height is twice hauteur___, or four times for model 4. With 40 from
		// dllinit___ this gives 80 or 160. For a model above 6, value is left unchanged but 1 is
		// still returned.
		switch(D.model___)
		{
		 case 4:
 		  value=D.hauteur___*4;
		 break;
		 case 0:
		 case 1:
		 case 2:
		 case 3:
		 case 5:
		 case 6:
 		  value=D.hauteur___*2;
		 break;
		}
		
		return(1);
		 case ASI_SELECTIONNE:
		value=D.selectionne___;
		return(1);
		 case ASI_NROTATIONS:
		value=0;
		return(1);
		 case ASI_ROTATION:
		value=D.rotation___;
		return(1);
		 case ASI_POSX:
		value=D.posx___;
		return(1);
		 case ASI_POSY:
		value=D.posy___;
		return(1);
		 case ASI_REF:
		// Hands out the stored char arrays themselves, so changes made through value reach D.
		value=D.ref___;
		return(1);
		 case ASI_DESI:
		value=D.desi___;
		return(1);
		 case ASI_FOURNISSEUR:
		value=D.fourni___;
		return(1);
		 case 0x4FFFFFFF:
		value=D.pleaseredraw___;
		return(1);
		}

		return(0);
	}

	/// <summary>
	/// Returns 1 when the id is handled; width and height are refused with 0.
	/// </summary>
	public override Int32 setproperties___(Int32 propertie,Object value)
	{
		switch(propertie)
		{
		 case 0x4FFFFFFF:
		  D.pleaseredraw___=(Int32)value;
		  return(1);
		 case 0x66000000:

			// Maps the value divided by 1000 onto the model 2 range: 0 gives 170, 500 gives 95 and
			// 1000 gives 20. Values outside 0..1000 fall outside 20..170 until run___ clamps them.
			float frompress=Convert.ToSingle(value);

   		      frompress/=1000;

	             Int32 NEWANGLE=(Int32)(20+150*(1-frompress));

		     if(NEWANGLE!=D.angle___)
		     {
		      D.angle___=NEWANGLE;
		      D.pleaseredraw___|=1|2;
		     }

		  return(1);
		 case ASI_LARGEUR:
		  return(0);
		 case ASI_HAUTEUR:
		  return(0);
		 case ASI_SELECTIONNE:
		  // These unboxing casts need the exact boxed type: int here and for position and
		  // rotation, double for 0x60000002, and char[] for the text ids. Any other type throws
		  // InvalidCastException.
		  D.selectionne___=(Int32)value;
		  return(1);
		 case ASI_NROTATIONS:
		  return(1);
		 case ASI_ROTATION:
		  D.rotation___=(UInt32)(int)value;
		  return(1);
		 case ASI_POSX:
		  D.posx___=(Int32)value;
		  return(1);
		 case ASI_POSY:
		  D.posy___=(Int32)value;
		  return(1);
		 case ASI_REF:
		  // The text is rebuilt to 512 chars so the marshalled array length stays fixed.
		  D.ref___=asiproperties.stocs(new string((char[])value), 512);
		  return(1);
		 case ASI_DESI:
		  D.desi___=asiproperties.stocs(new string((char[])value), 512);
		  return(1);
		 case ASI_FOURNISSEUR:
		  D.fourni___=asiproperties.stocs(new string((char[])value), 512);
		  return(1);
		 case 0x60000002:
		  D.flux___=(float)(double)value;
		  return(1);
		 case 0x60000003:

   		  D.rspeed___=Convert.ToSingle(value);
		  return(1);
		}

		return(0);
	}

	public override void getactionzones___(int rotation,ref decimal[] nactionzones,ref int[] rect,ref int[] id)
	{

      		// This component has no clickable zones, so only the zone count is set.
      		nactionzones[0]=0;

	}

	/// <summary>
	/// Resets the simulation state: both ports unknown (-1), angle 90, threshold 400, friction-free
	/// speed values, and a request for the outline redraw bit only.
	/// </summary>
	public override void init___()
	{
	 D.pleaseredraw___|=1;

	 D.etat1___=-1;
	 D.etat2___=-1;
	 D.sens___=5;
	 D.angle___=90;
	 D.fangle___=0;
	 D.seuilpression___=400;
         D.runcount___=0;
	 D.r___=1E+9;
	 D.flux___=0;
	 D.rspeed___=0;
	 D.lastrspeed___=0;

	}

	public override void mouseevent___(int _event,int zone)
	{
	}

	/// <summary>
	/// Stores asi in gasi and sets the default size to 60x40. It then allocates Marshal.SizeOf(D)
	/// bytes and copies D in before the remaining defaults and the 512-char arrays are assigned, so
	/// the block keeps the earlier values until validatedata___(true). The pointer is kept in
	/// acodata and returned.
	/// </summary>
	public override IntPtr dllinit___(lorvenor.asi asi,ref uint datasize)
	{
		gasi=asi;

        	D.hauteur___=40;
	        D.largeur___=60;

		datasize=(uint)Marshal.SizeOf(D);

		IntPtr tempo=Marshal.AllocHGlobal((int)datasize);

		Marshal.StructureToPtr(D,tempo,false);

		D.etat1___=-1;
		D.etat2___=-1;
		D.sens___=-1;
		D.angle___=90;
		D.friction___=1e-2;
		D.disp___=1e-3;

		D.capteurminisymbol___=new char[512];
		D.capteurmaxisymbol___=new char[512];
		D.possymbol___=new char[512];
		D.desi___=new char[512];
		D.ref___=new char[512];
		D.fourni___=new char[512];

		acodata=tempo;

		return(tempo);
	}

	public override void setexternals___(uint num)
	{
		D.num___=num;
	}

	/// <summary>
	/// true copies D into the unmanaged block; false refreshes D from it.
	/// </summary>
	public override void validatedata___(bool read)
	{

	 if(read)
	 {
          Marshal.StructureToPtr(D,acodata,false);
	 }
	 else
	 {
          Marshal.PtrToStructure(acodata,D);
	 }
	}

	/// <summary>
	/// Returns an empty properties object together with the current model and the model count.
	/// </summary>
	public override Object getconf___(out uint model,out Int32 nmodel)
	{
		properties P=new properties();
	
	    	model=D.model___;
	    	nmodel=NMODELS;

		return(P);
	}

	/// <summary>
	/// 0xFFFFFFFF leaves the model as it is. A different model sets all four redraw bits and
	/// returns 2; otherwise the method returns 0.
	/// </summary>
	public override Int32 setconf___(uint model,Object P)
	{
	    Int32 modif=0;

	    if(model!=0xFFFFFFFF)
	    if(D.model___!=model)
	    {
		  D.pleaseredraw___|=1|2|4|8;

	          D.model___=model;

		  modif|=2;
	    }


	    return(modif);
	}

}
