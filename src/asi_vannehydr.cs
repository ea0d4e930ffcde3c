/*
 * Defines a two-port drawable component for the lorvenor asi framework. draw___ traces its static
 * outline, choosing a filled pair of triangles or an open outline by D.etatvanne, and visudraw___
 * colours the two stubs from D.etat1___ and D.etat2___. getconnexion___ and getactionzones___
 * report the ports and the clickable area. All state lives in the marshalled datas instance D,
 * which dllinit___ mirrors into an unmanaged block and validatedata___ copies in either direction.
 * Setters and init___ change D and raise bits in D.pleaseredraw___, which the two draw methods
 * clear, and a double click toggles D.ouvferm and reports it through yfasteventh___.
 */
using System.Runtime.InteropServices;
using System;
using lorvenor;
using static lorvenor.asi;

public class asi_vannehydr : asiobj
{
    // ============================================================= CONF -------------------------------
    private const int NMODELS = 1;
    /// <summary>
    /// Empty configuration holder returned by getconf___; it carries no settings, so setconf___
    /// acts on the model number alone.
    /// </summary>
    private class properties
    {
    }
    // ============================================================= DATA -------------------------------
    [StructLayout(LayoutKind.Sequential, Pack = 8)] 
    public class datas
    {
        /// <summary>
        /// Field order and types define the sequential unmanaged layout copied by
        /// Marshal.StructureToPtr and PtrToStructure, so adding, removing or reordering fields
        /// changes datasize and the layout of the block dllinit___ allocates.
        /// </summary>
        public int ouvferm, etatvanne, peint;
        public int posx___, posy___;
        public uint rotation___, largeur___, hauteur___;
        public int selectionne___;
        public uint model___;
        public uint truecolor___, falsecolor___;
        public int etat1___, etat2___;
        public double seuilpression___;
        /// <summary>
        /// Each text field is marshalled inline as exactly 512 chars, which is why setproperties___
        /// passes 512 to asiproperties.stocs.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)] public char[] desi___;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)] public char[] ref___;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)] public char[] fourni___;
        public uint instance___;
        public uint num___;
        /// <summary>
        /// pleaseredraw___ is a bit set: draw___ clears bit 0 (value 1) and visudraw___ clears bit
        /// 1 (value 2), so 3 becomes 2 after draw___ and 0 after visudraw___; setconf___ ORs in 15.
        /// </summary>
        public int lastouvferm, pleaseredraw___;
    }
    /// <summary>
    /// Single shared state object; every method reads or writes these fields, and getD() hands out
    /// this same reference.
    /// </summary>
    public datas	D = new datas();
    /// <summary>
    /// Counts animate___ calls and is reset to 0 each time it reaches 20.
    /// </summary>
    private int	gcount___ = 0;
    /// <summary>
    /// Unmanaged copy of D allocated in dllinit___; validatedata___ moves data between it and D.
    /// </summary>
    private IntPtr acodata;

    // redefinition of getters ----------------------------------------- 
    public override Object getD() { return D; }

    // draw --------------------------------------------------------------
    public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation)
    {
        // Only the outline bit is cleared, so a pending stub redraw in bit 1 survives for
        // visudraw___.
        D.pleaseredraw___ &= 0xFE;	
        resetminmax();
        SelectObject(staticpen);
        if (D.model___ == 0)
        {
            // Three-point buffer reused for both filled triangles; each row is an x,y pair.
            decimal[,] p3=new decimal[3,2];
            // etatvanne 0 draws the outline, a short centre stem with a slanted bar and both
            // triangles filled; 1 draws the same outline with the stem reaching y 0 and a flat bar
            // there; any other value draws no shape.
            if (D.etatvanne == 0)
            {
                MoveToEx_(rotation,5m,3m);
                LineTo_(rotation,5m,17m);
                LineTo_(rotation,35m,3m);
                LineTo_(rotation,35m,17m);
                LineTo_(rotation,5m,3m);
                MoveToEx_(rotation,0m,10m);
                LineTo_(rotation,5m,10m);
                MoveToEx_(rotation,35m,10m);
                LineTo_(rotation,40m,10m);
                MoveToEx_(rotation,20m,4m);
                LineTo_(rotation,20m,10m);
                MoveToEx_(rotation,16m,5m);
                
                LineTo_(rotation,24m,3m);

                // The black brush is selected only for the two Polygon_ calls and NULL_BRUSH
                // restored afterwards, so shapes drawn later are not filled.
                SelectObject(GetStockObject(BLACK_BRUSH));
                // Left triangle (5,3),(5,17),(20,10) and its mirror (20,10),(35,3),(35,17) meet at
                // the centre point 20,10.
                p3[0,0]=5m;p3[0,1]=3m;p3[1,0]=5m;p3[1,1]=17m;p3[2,0]=20m;p3[2,1]=10m;
                Polygon_(rotation, p3, 3);
                p3[0,0]=20m;p3[0,1]=10m;p3[1,0]=35m;p3[1,1]=3m;p3[2,0]=35m;p3[2,1]=17m;
                Polygon_(rotation, p3, 3);
                SelectObject(GetStockObject(NULL_BRUSH));
            }
            if (D.etatvanne == 1)
            {
                MoveToEx_(rotation,5m,3m);
                LineTo_(rotation,5m,17m);
                LineTo_(rotation,35m,3m);
                LineTo_(rotation,35m,17m);
                LineTo_(rotation,5m,3m);
                MoveToEx_(rotation,0m,10m);
                LineTo_(rotation,5m,10m);
                MoveToEx_(rotation,35m,10m);
                LineTo_(rotation,40m,10m);
                MoveToEx_(rotation,20m,0m);
                LineTo_(rotation,20m,10m);
                
                MoveToEx_(rotation,16m,0m);
                LineTo_(rotation,24m,0m);
            }            
        }
    }
    

    public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation)
    {
        // 0xFD clears bit 1 only, so a pending outline redraw in bit 0 stays requested.
        D.pleaseredraw___ &= 0xFD;
        if (D.model___ == 0)
        {
            // The four branches cover every combination: the left stub (0,10)-(5,10) follows
            // etat1___ and the right stub (35,10)-(40,10) follows etat2___, nonzero selecting
            // truepen and zero falsepen; the -1 set in dllinit___ therefore draws as true.
            if (D.etat1___ == 0 && D.etat2___ == 0)
            {
                SelectObject(falsepen);
                MoveToEx_(rotation,0m,10m);
                LineTo_(rotation,5m,10m);
                MoveToEx_(rotation,35m,10m);
                LineTo_(rotation,40m,10m);	    
            }
            if (D.etat1___ == 0 && D.etat2___ != 0)
            {
                SelectObject(falsepen);
                MoveToEx_(rotation,0m,10m);
                LineTo_(rotation,5m,10m);
                SelectObject(truepen);
                MoveToEx_(rotation,35m,10m);
                LineTo_(rotation,40m,10m);	    
            }
            if (D.etat1___ != 0 && D.etat2___ == 0)
            {
                SelectObject(truepen);
                MoveToEx_(rotation,0m,10m);
                LineTo_(rotation,5m,10m);
                SelectObject(falsepen);
                MoveToEx_(rotation,35m,10m);
                LineTo_(rotation,40m,10m);	    
            }
            if (D.etat1___ != 0 && D.etat2___ != 0)
            {
                SelectObject(truepen);
                MoveToEx_(rotation,0m,10m);
                LineTo_(rotation,5m,10m);
                MoveToEx_(rotation,35m,10m);
                LineTo_(rotation,40m,10m);	    
            }
        }
    }

    // -------------------------------------------------------------------- 
    public override void animate___()
    {
        // Pre-increment makes etat1___ flip on every 20th call: calls 1 to 19 only count, call 20
        // turns 0 into 1 or any nonzero into 0 and resets the counter; pleaseredraw___ is not
        // touched.
        if (++gcount___ >= 20)
        {
            D.etat1___ = (D.etat1___ != 0) ? 0 : 1 ;
            gcount___ = 0;
        }
    }

    // ----------------------------------------------------------- 
    public override void getconnexion___(
				ref int[]	nconnexion, ref int[] connexiontype,
				ref decimal[]	connexionsx, ref decimal[]	connexionsy)
    {
    // The caller's arrays must hold at least two entries; model 0 fills index 0 with (0,10) and
    // index 1 with (40,10), both type 3, the outer ends of the stubs; any other model reports a
    // count of 0.
    uint nlocalconn = 0;
	if (D.model___ == 0)
	{
	    connexiontype[nlocalconn] = 3;
	    connexionsx[nlocalconn] = 0m;
	    connexionsy[nlocalconn] = 10m;
	    nlocalconn++;
	    connexiontype[nlocalconn] = 3;
	    connexionsx[nlocalconn] = 40m;
	    connexionsy[nlocalconn] = 10m;
	    nlocalconn++;
	}
	nconnexion[0] = (int)nlocalconn;
    }

    // ------------------ Get properties ------------------ 
    public override int getproperties___(int propertie, ref Object value)
    {
        // Returns 1 for a known property and 0 otherwise, leaving value untouched for unknown ids.
        switch (propertie)
        {
            // general
            case (int)propertyname.pleaseredraw___: value = D.pleaseredraw___; return 1;
            case (int)propertyname.type___: value = 0x80000015; return 1;
            case (int)propertyname.largeur___: value = D.largeur___ ; return 1;
            // For a model other than 0, value is left as the caller passed it, yet 1 is still
            // returned.
            case (int)propertyname.hauteur___: if (D.model___ == 0) value = D.hauteur___; return 1;
            case (int)propertyname.selectionne___: value = D.selectionne___; return 1;
            case (int)propertyname.horizontal___: value = 0; return 1;
            case (int)propertyname.rotation___: value = D.rotation___; return 1;
            case (int)propertyname.posx___: value = D.posx___; return 1;
            case (int)propertyname.posy___: value = D.posy___; return 1;
            // The stored char arrays themselves are handed out, so changes made to them by the
            // caller reach D.
            case (int)propertyname.ref___: value = D.ref___; return 1;
            case (int)propertyname.desi___: value = D.desi___; return 1;
            case (int)propertyname.fourni___: value = D.fourni___; return 1;

        }
        return 0;
    }

    // ------------------ Set properties ------------------
    public override int setproperties___(int propertie, Object value)
    {
	// Returns 1 for handled ids; largeur___ and hauteur___ return 0, so width and height keep the
	// 40 by 20 set in dllinit___.
	switch ((propertyname)propertie) {
	case propertyname.etatvanne:
		// Convert.ToInt32 accepts any convertible boxed value; the redraw flag changes only when
		// the state does, and is assigned 3 rather than ORed, so a pending 15 becomes 3.
		int v = Convert.ToInt32(value);
		if (v != this.D.etatvanne) {
			this.D.etatvanne = v;
			this.D.pleaseredraw___ = 3;
		}

		return 1;
    
    case propertyname.etat1:
        int v1 = Convert.ToInt32(value);
    if (v1 != D.etat1___) {
        D.etat1___ =v1;
        D.pleaseredraw___ = 3;
    }
    return 1;

    case propertyname.etat2:
        int v2 = Convert.ToInt32(value);
    if (v2 != D.etat2___) {
        D.etat2___ =v2;
        D.pleaseredraw___ = 3;
    }
    return 1;
            // These cases unbox directly, so value must already be a boxed int, or a char[] for
            // the text fields, or the cast throws InvalidCastException.
            case propertyname.pleaseredraw___: D.pleaseredraw___ = (int)value; return 1;
		case propertyname.largeur___: return 0;
		case propertyname.hauteur___: return 0;
		case propertyname.selectionne___: D.selectionne___ = (int)value; return 1;
		case propertyname.horizontal___: return 1;
		// In the default unchecked context a negative int wraps, so -90 is stored as 4294967206.
		case propertyname.rotation___: D.rotation___ = (uint)((int)value); return 1;
		case propertyname.posx___: D.posx___ = (int)value; return 1;
		case propertyname.posy___: D.posy___ = (int)value; return 1;
		case propertyname.ref___: D.ref___ = asiproperties.stocs(new string((char[])value), 512); return 1;
		case propertyname.desi___: D.desi___ = asiproperties.stocs(new string((char[])value), 512); return 1;
		case propertyname.fourni___: D.fourni___ = asiproperties.stocs(new string((char[])value), 512); return 1;
	}

        return 0;
    }
    // ------------------ Action Zones ------------------
    public override void getactionzones___(
				int rotation, ref decimal[] nactionzones,
				ref int[] rect, ref int[]  id)
    {
    // One clickable rectangle (15,0)-(25,10), covering the stem and bar drawn at the top, is given
    // unrotated and then rotated in place by rotaterect_.
    uint nlocalzones = 0;
	if (D.model___ == 0)
	{
	    rect[0] = 15;
	    rect[1] = 0;
	    rect[2] = 25;
	    rect[3] = 10;
	    nlocalzones = 1;
	    rotaterect_(rotation, ref rect[0], ref rect[1], ref rect[2], ref rect[3]);
	    // Zone 0 has id 1.
	    id[0] = 1;
	}
	// The count goes into a decimal array, so 1 is stored as 1m, or 0m when the model is not 0.
	nactionzones[0] = nlocalzones;
    }
    
    // ------------------------------------------------------------- 
    public override void init___()
    {
        // ouvferm, lastouvferm and etatvanne all start at 1, so the first double click turns
        // ouvferm to 0 and differs from lastouvferm.
        D.pleaseredraw___ |= 1;
        D.ouvferm = 1;
        D.lastouvferm = 1;
        D.etatvanne = 1;
        D.etat1___ = 0;
        D.etat2___ = 0;
        D.seuilpression___=400.0; 
    }    

    // ------------------------------------------------------------- 
    public override void  setexternals___(uint num)
    {
        D.num___ = num;
    }    
    
    // ------------------------------------------------------------- 
    public override void mouseevent___(int _event, int zone)
    {
        // Only event 2 changes anything; events 0 and 1, any other code and the zone argument are
        // ignored.
        switch (_event)
        {
            case 0:	//  left action
            case 1:	// right action
                break;
            case 2:	// double left action
                // Toggles between 0 and 1; any other value stays as it is. The notification goes
                // out only when ouvferm differs from lastouvferm, with gasi, 0 and the new value,
                // and etatvanne is left unchanged.
                if (D.ouvferm == 0) D.ouvferm = 1;
                else if (D.ouvferm == 1) D.ouvferm = 0;
                if (D.ouvferm != D.lastouvferm)
                {
                    D.lastouvferm = D.ouvferm;
                    yfasteventh___(gasi, 0, D.ouvferm);
                }
                break;
        }
    }


// ------------------------------------------------------------- 
    public override IntPtr dllinit___(asi asi, ref uint datasize)
    {
        // gasi is kept so that mouseevent___ can pass it to yfasteventh___.
        gasi = asi;
        D.hauteur___ = 20;
        D.largeur___ = 40;
        // The block is sized to the marshalled size of datas and filled from D as it stands at
        // this point.
        datasize = (uint)Marshal.SizeOf(D);
        IntPtr p = Marshal.AllocHGlobal((int)datasize);
        Marshal.StructureToPtr(D, p, false);
        // These assignments come after StructureToPtr, so the unmanaged block keeps the earlier
        // values until validatedata___(true) copies D again; the -1 states draw as true in
        // visudraw___.
        D.etat1___ = -1;
        D.etat2___ = -1;
        D.desi___ = new char[512];
        D.ref___ = new char[512];
        D.fourni___ = new char[512];
        acodata = p;
        return p ;
    }


    // ------------------------------------------------------------- 
    public override void validatedata___(bool read)
    {
        // read true pushes D into the unmanaged block and false overwrites D from it, so
        // dllinit___ must have allocated acodata first.
        if (read) Marshal.StructureToPtr(D, acodata, false);
        else Marshal.PtrToStructure(acodata, D);
    }
    
    // =========================================================================
    // =============== MANAGE CONF EDIT ==============================
    // ------------------------------------------------------------- 
    public override Object getconf___(out uint model, out int nmodel)
    {
	    // Returns a fresh empty properties object, with the current model and NMODELS (1) as out
	    // values.
	    properties P = new properties();
	    model = D.model___;
	    nmodel = NMODELS;
	    return P;
    }
    
    public override int setconf___(uint model, Object P)
    {
	    int ret = 0;
	    // uint.MaxValue leaves the model alone; a different model ORs all four low redraw bits
	    // (15) and returns 2, otherwise 0 is returned, and P is never read.
	    if (model != uint.MaxValue)
	    {
	        if (D.model___ != model)
	        {
	            D.pleaseredraw___ |= 15;
	            D.model___ = model;
	            ret |= 2;
	        }
	    }
	    return ret;
    }    
}
