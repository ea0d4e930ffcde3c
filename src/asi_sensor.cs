/*
 * Simulates a sensor component with three drawable models: relay, remote contact and detector. All
 * of its state lives in the marshalled `datas` record `D`. `dllinit___` allocates an unmanaged
 * copy of `D`, and `validatedata___` copies data between that copy and `D`. On each `run___`, the
 * code tests whether the connection circle is connected, sets `value___` to 1 or 0, writes the
 * symbol variable and raises `pleaseredraw___` flags. `draw___` and `visudraw___` clear their flag
 * and repaint from `model___` and `value___`. The detector model also links its connection points
 * and reports state either through `yfastevent___` or through `matrixout`.
 */
using System;
using System.Runtime.InteropServices;
using lorvenor;

public class asi_sensor : asi.asiobj
{
 /// <summary>
 /// Model count returned by `getconf___`; `draw___` handles three model cases.
 /// </summary>
 static int NMODELS = 3;
 /// <summary>
 /// Sequential layout with Pack 8 and Ansi chars, so the four 512-element char arrays are
 /// marshalled inline into the unmanaged block.
 /// </summary>
 [StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Ansi)]
public class datas
 { 
	 public int posx___,posy___;
 public int rotation___;
 public uint largeur___,hauteur___;
 public uint selectionne___;
 [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
 public char[] symbol___;
 public uint model___;
 public uint instance___;
 public int value___;
 public uint num___;
 [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
 public char[] desi___;
 [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
 public char[] ref___;
 [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
 public char[] fourni___;
 public int yengine___;
 /// <summary>
 /// Last value sent through `yfastevent___`, so the detector fires an event only when `value___`
 /// changes.
 /// </summary>
 public int lastvalue___;
 /// <summary>
 /// Bit flags: `run___` and `setconf___` set `ONLYREDRAW` and `ONLYVISUALISATION`, and `draw___`
 /// and `visudraw___` each clear their own bit.
 /// </summary>
 public int pleaseredraw___;
 }
 
 private class	properties
	  {
	  
	  	  public properties()
        {

        
        }	  
	  
	  }

 public datas D = new datas();
 /// <summary>
 /// Unmanaged block returned by `dllinit___` and used by `validatedata___` for both copy
 /// directions.
 /// </summary>
 IntPtr acodata = new IntPtr();
 /// <summary>
 /// Call counter used by `animate___` to pace the value toggling.
 /// </summary>
 int gcount = 0;

 public override Object getD()
 {
  return(D);
 }
 
 public override void draw___(asi.gdiobj staticpen, asi.gdiobj mobilpen, asi.gdiobj connexionpen, int rotation)
 
 {
 int x,y;
 asi.Rect rect = new asi.Rect();
  // The flag is cleared before drawing, so a later `run___` change raises it again for the next
  // repaint.
  D.pleaseredraw___&= ~(ONLYREDRAW);
  
  asi.resetminmax();
  SelectObject(staticpen);
  switch (D.model___)
  {
   case asi.TELERUPTEUR :
  
   MoveToEx_(rotation,10,0,null);
   LineTo_(rotation,20,10);
   LineTo_(rotation,10,20);
   LineTo_(rotation,0,10);
   LineTo_(rotation,10,0);
   MoveToEx_(rotation,7,3,null);
   LineTo_(rotation,7,17);
   MoveToEx_(rotation,13,3,null);
   LineTo_(rotation,13,17);
   MoveToEx_(rotation,2,20,null);
   LineTo_(rotation,18,20);
  
  
 
 asi.SetRect (ref rect,5,-20,10,-10); 
 SetBkMode(TRANSPARENT);
SetTextColor(asi.RGB(0,0,0));
 // The symbol label box has negative y values, so the text sits above the shape.
 DrawText_(rotation,tostr(D.symbol___),D.symbol___.Length,ref rect,DT_CENTER|DT_VCENTER|DT_NOCLIP);
   break;

   case asi.TELECONTACT :
 SelectObject(GetStockObject(NULL_BRUSH));
   RoundRect_(rotation,0,5,20,20,20,10);
   // A value of 1 draws the contact lines closed; any other value, including the -1 set by
   // `init___`, draws them open.
   if (D.value___==1) 
    {
	MoveToEx_(rotation,-10,9,null);
   LineTo_(rotation,7,9);
   LineTo_(rotation,15,16);
   MoveToEx_(rotation,30,15,null);
   LineTo_(rotation,13,15);
   LineTo_(rotation,5,9);
   
   
   
    }
	else
	{
	MoveToEx_(rotation,-10,9,null);
   LineTo_(rotation,7,9);
   LineTo_(rotation,15,13);
   MoveToEx_(rotation,30,15,null);
   LineTo_(rotation,13,15);
   LineTo_(rotation,5,11);
	  }
	  
	  asi.SetRect (ref rect,5,-20,10,-10); 
 SetBkMode(TRANSPARENT);
SetTextColor(asi.RGB(0,0,0));
 DrawText_(rotation,tostr(D.symbol___),D.symbol___.Length,ref rect,DT_CENTER|DT_VCENTER|DT_NOCLIP);
	  
	  
	  
	  
	  
	  
	  break;
	  
     case asi.TELEDETECTEUR : 
 	 // `y` is the lower end of the two vertical legs, and the arc is a 10-wide box centred on it;
 	 // for example, value 1 gives the box 35,60..45,70.
 	 if (D.value___==1)
 	  y=65;
 	 else
 	  y=75;
 	  
    MoveToEx_(rotation,10,10,null);
   LineTo_(rotation,50,10);
   LineTo_(rotation,50,50);
   LineTo_(rotation,45,50);
   
   MoveToEx_(rotation,35,50,null);
   LineTo_(rotation,10,50);
   LineTo_(rotation,10,10);
   
   MoveToEx_(rotation,35,40,null);
   LineTo_(rotation,35,y);
   MoveToEx_(rotation,45,40,null);
   LineTo_(rotation,45,y);
   SetArcDirection_(rotation,AD_COUNTERCLOCKWISE);
   Arc_(rotation,35,y-5,45,y+5,35,y,45,y);
   
   MoveToEx_(rotation,0,30,null);
   LineTo_(rotation,20,30);
   
   MoveToEx_(rotation,40,30,null);
   LineTo_(rotation,60,30);
   MoveToEx_(rotation,35,20,null);
   LineTo_(rotation,60,20);
   MoveToEx_(rotation,20,30,null);
   // The switch blade starts at (20,30) and ends on the upper output (35,20) when the value is 1;
   // otherwise it stops at (39,30).
   if (D.value___==1)
    LineTo_(rotation,35,20);
   else
    LineTo_(rotation,39,30);
   
   asi.SetRect (ref rect,25,-30,30,-20); 
SetBkMode(TRANSPARENT);
SetTextColor(asi.RGB(0,0,0));
 DrawText_(rotation,tostr(D.symbol___),D.symbol___.Length,ref rect,DT_CENTER|DT_VCENTER|DT_NOCLIP);
     break;
  
  }
  SelectObject(connexionpen);
  SelectObject(GetStockObject(NULL_BRUSH));
  // Centre of the 6-radius connection circle: (10,30) for relay and contact, (40,80) for the
  // detector. `run___` tests the same box.
  if (D.model___==asi.TELERUPTEUR||D.model___==asi.TELECONTACT)
   {
   	x=10;y=30;
   }
  else
  {
   x=40;y=80;
  }
  
  Ellipse_(rotation,x-6,y-6,x+6,y+6 );
}
 public override void visudraw___(asi.gdiobj truepen,asi.gdiobj falsepen,asi.gdiobj unknowpen,int rotation)

      {
      
       // Pen choice: value 1 uses `truepen`, 0 uses `falsepen`, and any other value, such as the
       // -1 from `init___`, uses `unknowpen`.
       D.pleaseredraw___&= ~(ONLYVISUALISATION) ;
     if (D.value___==1)
    {
   SelectObject(truepen);
   }
  else if (D.value___==0)
  SelectObject(falsepen); 
  else 
  SelectObject(unknowpen);
  
 switch (D.model___)
  {
   case asi.TELERUPTEUR :
  
   MoveToEx_(rotation,10,0,null);
   LineTo_(rotation,20,10);
   LineTo_(rotation,10,20);
   LineTo_(rotation,0,10);
   LineTo_(rotation,10,0);
   MoveToEx_(rotation,7,3,null);
   LineTo_(rotation,7,17);
   MoveToEx_(rotation,13,3,null);
   LineTo_(rotation,13,17);
   MoveToEx_(rotation,2,20,null);
   LineTo_(rotation,18,20);
   break;

   case asi.TELECONTACT :
 SelectObject(GetStockObject(NULL_BRUSH));
   RoundRect_(rotation,0,5,20,20,20,10);
   if (D.value___==1) 
    {
	MoveToEx_(rotation,-10,9,null);
   LineTo_(rotation,7,9);
   LineTo_(rotation,15,16);
   MoveToEx_(rotation,30,15,null);
   LineTo_(rotation,13,15);
   LineTo_(rotation,5,9);
   
   
   
    }
	else
	{
	MoveToEx_(rotation,-10,9,null);
   LineTo_(rotation,7,9);
   LineTo_(rotation,15,13);
   MoveToEx_(rotation,30,15,null);
   LineTo_(rotation,13,15);
   LineTo_(rotation,5,11);
	  }
	  break;
	  
     case asi.TELEDETECTEUR : 
    // Only a value of 0 gives 75 here, so the unknown value -1 draws the legs at 65.
    int y;
    if (D.value___==0)
     y=75;
   else y=65;
   
    MoveToEx_(rotation,10,10,null);
   LineTo_(rotation,50,10);
   LineTo_(rotation,50,50);
   LineTo_(rotation,45,50);
   
   MoveToEx_(rotation,35,50,null);
   LineTo_(rotation,10,50);
   LineTo_(rotation,10,10);
   
   MoveToEx_(rotation,35,40,null);
   LineTo_(rotation,35,y);
   MoveToEx_(rotation,45,40,null);
   LineTo_(rotation,45,y);
   SetArcDirection_(rotation,AD_COUNTERCLOCKWISE);
   Arc_(rotation,35,y-5,45,y+5,35,y,45,y);
    break;
  
  }   
 }

 public override void animate___()
      {
 // The value flips once `gcount` reaches 101, so it toggles every 101 calls, after which the
 // counter restarts from 0.
 gcount++;
 if (gcount>100)
  {
    D.value___=D.value___==0?1:0;
	gcount=0;
  }    
}
 public  override void run___(int iEllapsed,ref double[] matrixin,ref double[] matrixout,ref int[] matrixwrite)
      {
 asi.Rect rect= new asi.Rect();
       uint num;
 int x,y;
 if (D.model___==asi.TELERUPTEUR||D.model___==asi.TELECONTACT)
   {
   	x=10;y=30;
   }
  else
  {
   x=40;y=80;
  }
   
   // The 12×12 box around the connection circle drawn in `draw___`.
   rect.left=x-6;rect.top=y-6;rect.right=x+6;rect.bottom=y+6;
   num=0;
   // The symbol write and redraw flags happen only when `value___` actually changes; after
   // `init___` sets -1, the first pass always writes.
   if (ismecconnexiontrue___(ref rect,D.num___,ref num)) 
    {
	 if (D.value___!=1)
	  {
	   quickvarwrite(D.symbol___,1);
       D.value___=1;
	   D.pleaseredraw___ |= ONLYVISUALISATION+ONLYREDRAW;
	  }
	}
  else
  {
   if (D.value___!=0)
	  {
	   quickvarwrite(D.symbol___,0);
       D.value___=0;
	   D.pleaseredraw___ |= ONLYVISUALISATION+ONLYREDRAW;
	  }
  }
  	   
  // `yengine___` is set by a `getproperties___` `NPARAM` query. With it set, changes go out as
  // events; without it, `matrixout[0]` becomes 1 when the value is nonzero and 2 otherwise, and
  // `matrixwrite[0]` is always 2.
  if (D.model___==asi.TELEDETECTEUR)
   {if (D.yengine___==1)
    {
	
     if (D.value___!=D.lastvalue___)
	 {
	  D.lastvalue___=D.value___;
      yfastevent___(gasi,0,D.value___);
	  D.pleaseredraw___ |= ONLYVISUALISATION+ONLYREDRAW;
	 }
	}
 else
  {
   if (D.value___!=0) 
    {
	 matrixout[0]=1;
	 matrixwrite[0]=2;
	}
  else
   {
    matrixout[0]=2;
	 matrixwrite[0]=2;
   }
  }
 }
 }

 /// <summary>
 /// For the detector, value nonzero links point 0 with point 1 (60,20), and value zero links 0 with
 /// 2 (60,30), matching the drawn blade. Each link fills `list[0]` and returns a count of 1; other
 /// cases return 0.
 /// </summary>
 public override int getlinkedconnexion___(uint num,ref uint[] list)
      {
 if (D.model___==asi.TELEDETECTEUR)
  {
   if (D.value___!=0)
   switch (num)
    {
	 case 0 : list[0]=1;return(1);
	 case 1 : list[0]=0;return(1);
	}
   else
     switch (num)
    {
	 case 0 : list[0]=2;return(1);
	 case 2 : list[0]=0;return(1);
	}
  }
 return(0);
}

  
  public override void getconnexion___(ref int[] nconnexion,ref int[] connexiontype,ref decimal[] connexionsx,ref decimal[] connexionsy)
      
  {
   // Only the detector exposes connection points: three internal ones at (0,30), (60,20) and
   // (60,30).
   nconnexion[0]=0;
   if (D.model___==asi.TELEDETECTEUR)
    {connexiontype[0]=asi.CONNEXIONINT;
	connexionsx[0]=0;connexionsy[0]=30;
	connexiontype[1]=asi.CONNEXIONINT;
	connexionsx[1]=60;connexionsy[1]=20;
	connexiontype[2]=asi.CONNEXIONINT;
	connexionsx[2]=60;connexionsy[2]=30;
	nconnexion[0]=3;
	
	}	
 }

 
 public override int getproperties___(int propertie,ref Object value)
      {switch(propertie)
       {
	   
	        
		     case AUTROIDU+POINTEURDE+ONLYREDRAW : value=D.pleaseredraw___;return(1);
			 
			  // For a detector, this query also sets `yengine___` to 1, switching `run___` to
			  // event mode; for other models it falls through and returns 0.
			  case ASIOBJ+NPARAM+READONLY :
	        if (D.model___==asi.TELEDETECTEUR)
		 {
		 D.yengine___=1;
		  value=DLLVERSION+YENGINE;
		  return(1)  ;
		 }
       break;
		       case ASIOBJ+TYPE+READONLY : if (D.model___==asi.TELEDETECTEUR)
		 {
		  value=D.model___;
		  return(1)  ;
		 }
		 break;
	   
        // Size is fixed by model and stored into `D` as a side effect: 20 wide and 35 high for
        // relay and contact, 50 by 75 for the detector.
        case ASIOBJ+LARGEUR:if (D.model___==asi.TELERUPTEUR||D.model___==asi.TELECONTACT)
		   {
	      D.largeur___=20; 
	      value=D.largeur___;
	      }
	      else
	      {
	      
	       D.largeur___=50; 
	       value=D.largeur___;
	      }
	      return(1);
	      
        case ASIOBJ+HAUTEUR:
	      if (D.model___==asi.TELERUPTEUR||D.model___==asi.TELECONTACT)
	      {
	       D.hauteur___=35; 
	       value=D.hauteur___;
	      }
	      else
	      {
	       D.hauteur___=75; 
	       value=D.hauteur___;
	      }
	     
	      return(1);
	         
	      
        case ASIOBJ+SELECT:value=D.selectionne___;return(1);
        case ASIOBJ+NBDYNAMICLABEL:value=0;return(1);
        case ASIOBJ+ROTATION:value=D.rotation___;return(1);
        case ASIOBJ+POSX:value=D.posx___;return(1);
        case ASIOBJ+POSY:value=D.posy___;return(1);
		
		
        case ASIOBJ+REF:value=D.ref___;return(1);
        case ASIOBJ+DESI:value=D.desi___;return(1);
        case ASIOBJ+FOURNI:value=D.fourni___;return(1);
        case ASIOBJ+SYMBOL:value=D.symbol___;return(1);
        

       }
       return(0);
      
 }
 public override int setproperties___(int propertie,Object value)
      {switch(propertie)
       {
        // `value` must be a boxed int here; `SELECT` is unboxed as int before the conversion to
        // uint.
        case AUTROIDU+POINTEURDE+ONLYREDRAW : D.pleaseredraw___=(int)value;return(1);
	 
        // Size is derived from the model, so width and height writes are refused with 0.
        case ASIOBJ+LARGEUR:return(0);
        case ASIOBJ+HAUTEUR:return(0);
        
        case ASIOBJ+SELECT:D.selectionne___=(uint)(int)value;return(1);
        case ASIOBJ+NBDYNAMICLABEL:return(0);
        case ASIOBJ+ROTATION:D.rotation___=(int)value;return(1);
        case ASIOBJ+POSX:D.posx___=(int)value;return(1);
        case ASIOBJ+POSY:D.posy___=(int)value;return(1);
        // Text properties arrive as a `char[]` and are stored through `asiproperties.stocs` with
        // the 512 field size.
        case ASIOBJ+REF: D.ref___=asiproperties.stocs(new string((char[])value),512);return(1);
        case ASIOBJ+DESI:D.desi___=asiproperties.stocs(new string((char[])value),512);return(1);
        case ASIOBJ+FOURNI:D.fourni___=asiproperties.stocs(new string((char[])value),512);return(1);
        case ASIOBJ+SYMBOL: D.symbol___=asiproperties.stocs(new string((char[])value),512);return(1);
    	    
       }
       return(0);
      
 }
 
 public override void getactionzones___(int rotation,ref decimal[] nactionzones,ref  int[] rect,ref int[] id)
      {
      // The sensor reports no action zones, which matches the empty `mouseevent___`.
      nactionzones[0]=0;
 }
 public override void init___()
      {
         D.pleaseredraw___|=ONLYREDRAW;
  // -1 marks an unknown value, so the first `run___` always writes 0 or 1 and raises redraw flags,
  // and the first detector event always fires.
  D.value___=-1;
  D.lastvalue___=-1;
  D.yengine___=0;
    }

 public override void mouseevent___(int _event,int zone)
      {
	  }

  public override void setexternals___(uint num)
      {
	   // Connection number later passed to `ismecconnexiontrue___`.
	   D.num___=num;
      }

  public override IntPtr dllinit___(lorvenor.asi asi,ref uint datasize)
      {
	  gasi=asi;
       // The block size comes from the marshalled layout of `D`; the char arrays are allocated
       // only after the first copy into the block.
       datasize=(uint)Marshal.SizeOf(D);
       IntPtr ptr=Marshal.AllocHGlobal((int)datasize);
       Marshal.StructureToPtr(D,ptr,false);
       D.symbol___ = new char[512];
       D.desi___ = new char[512];
       D.ref___ = new char[512];
       D.fourni___ = new char[512];
       acodata=ptr;
	
	return(ptr);
      }
      
   public override void validatedata___(bool read)
      {
   	// `true` copies managed `D` into the unmanaged block, while `false` reloads `D` from it.
   	if (read) 
   	 {Marshal.StructureToPtr(D,acodata,false);
   	 }
   	else 
   	  Marshal.PtrToStructure(acodata,D);
}
  
  /// <summary>
  /// Returns an empty `properties` object along with the current model and `NMODELS`.
  /// </summary>
  public override  Object getconf___(out uint model,out int nmodel)
      {properties cf=new properties();
       
       model=D.model___;
       nmodel=NMODELS;
       return(cf);
  }
  
    
 public override  int setconf___(uint model,Object P)
      {
	  int ret=0;
       
       // uint.MaxValue leaves the model unchanged. Bit 2 of the result reports that the model was
       // changed, and all redraw and validation flags are raised so the new symbol is rebuilt.
       if (model!=uint.MaxValue)
        {
         // Setting the model it already has changes nothing and returns 0.
         if (D.model___!=model)
	      {
          D.pleaseredraw___|=ONLYVISUALISATION+ONLYREDRAW+ONLYMODEL+ONLYVALIDATEDATA ;
          D.model___=model;
	      ret|=2;
	     }
    	 }
	 
		return(ret);
  }
 
}
