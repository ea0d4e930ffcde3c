/*
 * Draws, animates and wires a set of hydraulic schematic symbols, choosing the variant from
 * D.model___ through the overridden asiobj entry points. All per-instance state lives in the
 * marshalable D object. dllinit___ allocates an unmanaged block of D's size and returns it, and
 * validatedata___ copies D into or out of that block, so the host and this object share state
 * through that pointer. draw___ paints the fixed outline, and visudraw___ repaints the
 * state-carrying parts in a pen chosen from etat1___/etat2___ and prints the rotation speed.
 * animate___ advances angle or position once per tick, and getconnexion___/getmecconnexion___
 * report the ports and moving dots in the same local coordinates the drawing uses. Bits of
 * pleaseredraw___ are raised by init___, setproperties___, setconf___ and visudraw___, and cleared
 * by draw___ (bit 0) and visudraw___ (bit 1).
 */
using System;
using System.Runtime.InteropServices;
using ffi;
using static ffi.gdi;
using static lorvenor.asi;

/// <summary>
/// 
/// Ce fichier décrit une pompe pour fluide hydraulique.
/// Ce fichier doit être compilé en 32 bits uniquement.
/// Il faut donc absolument lancer le compilateur en ligne de commande, le bureau
/// de Visual Studio permet la compilation 64 bits par défaut.
/// La ligne de commande compile pour x86 par défaut
/// commande conseillée :
/// csc.exe /target:library /optimize+ /deterministic /out:asi_recepthydr.dll asi_recepthydr.cs
/// 
/// </summary>
/// 

public class asi_recepthydr : asiobj
{
   /// <summary>
   /// Holds every value the host can see. Its sequential layout with Pack 8 lets Marshal.SizeOf and
   /// StructureToPtr copy it into the block returned by dllinit___.
   /// </summary>
   public datas D = new datas();

   
   
   /// <summary>
   /// Handed back to the host as nmodel by getconf___.
   /// </summary>
   static int NMODELS = 3; //le nombre de symboles différents offerts par la classe.

   /// <summary>
   /// This is a separate field from D.sens___. Only animate___ model 4 reads it, as a direction
   /// flag: nonzero lowers position___, zero raises it. Because it sits outside D, validatedata___
   /// never copies it.
   /// </summary>
   int sens___;

   //datas utilisateur. On peut ajouter ce qu'on veut ici, y compris des chaines dynamiques. (eg string)
   //pour définir une variable dans asimenu, il faut obligatoirement la placer ici.
   [StructLayout(LayoutKind.Sequential, Pack = 8)]
   public class datas{
      //propriétés generiques
      public int posx___;
      public int posy___;
      public uint rotation___;
      /// <summary>
      /// Each ByValArray char field is marshalled inline as exactly 512 chars. For that reason
      /// dllinit___ and setproperties___ create these arrays at length 512.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512 )]
      public char[] capteurminisymbol___;
      public int capteurminivalue___;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512 )]
      public char[] capteurmaxisymbol___;
      public int capteurmaxivalue___;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512 )]
      public char[] possymbol___;

      public uint largeur___;
      public uint hauteur___;
      public int selectionne___;

      //propriétés specifiques 
      public uint model___; //le modèle
      public uint truecolor___;//la couleur des symboles à l'état 'vrai'
      public uint falsecolor___;//la couleur des symboles à l'état 'faux'
      public int etat1___;//l'état actuel des symboles 1 : -1 indéterminé 0 faux sinon vrai
      public int etat2___;//l'état actuel des symboles 2 : -1 indéterminé 0 faux sinon vrai
      public double seuilpression___;//non utilisé
      public uint position___;//la position du dessin (réservé pour la simulation des vérins notamment)
      public uint course___;//la course max autorisée pour le dessin 1
      public int angle___;//l'angle locale pour le dessin 1
      public int sens___;//le sens de rotation actuel de l'objet pour le dessin 1

      public uint instance___;
      public uint num___;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512 )]
      public char[] desi___;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512 )]
      public char[] ref___;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512 )]
      public char[] fourni___;

      /// <summary>
      /// Returned as a float for property 0x101, but only on models 0 and 1. init___ sets it to
      /// 1e9.
      /// </summary>
      public double r___;
      /// <summary>
      /// Written by setproperties___ through both property 0x202 and propertiesname.volume.
      /// </summary>
      public float flux___;
      public uint runcount___;
      /// <summary>
      /// Read back as the volume property. Nothing in this class writes it.
      /// </summary>
      public double m___;
      public double disp___;
      public double friction___;
      /// <summary>
      /// Only the speed_rpm property sets this. visudraw___ displays its absolute value, smoothed.
      /// </summary>
      public double rspeed___;
      public uint lastt___;
      public int lastmove___;
      /// <summary>
      /// Angle in degrees of the rotating arrow and dot that draw___ paints for models 0 and 1.
      /// init___ sets it to 0.
      /// </summary>
      public double fangle___;
      /// <summary>
      /// Running average of the absolute rspeed___, updated each time visudraw___ runs.
      /// </summary>
      public double lastrspeed___;

      /// <summary>
      /// Bit 0 asks for draw___ and bit 1 for visudraw___. init___ sets 1, speed changes set 3 and
      /// model changes set 15.
      /// </summary>
      public int pleaseredraw___;//l'asimenu demande le redessin intégral de l'objet

   }



   /// <summary>
   /// Empty class; getconf___ returns a fresh instance of it as the dialog configuration.
   /// </summary>
   public class properties { //les propriétés de la classe du 'type' asitype
   }

   
   /// <summary>
   /// Returns the D instance itself, so changes the caller makes through it act directly on this
   /// object's state.
   /// </summary>
   public override object getD(){return D;}   
   
   /// <summary>
   /// Paints the parts of the symbol that do not depend on state, in staticpen with a hollow brush.
   /// Coordinates are local to the symbol and always go through the helpers together with rotation.
   /// Models 0, 1, 2 and 4 also draw their moving dot in connexionpen.
   /// </summary>
   public override void draw___(gdiobj staticpen, gdiobj mobilpen, gdiobj connexionpen, int rotation){
      // Clears only bit 0, for example 15 & 0xfe = 14, so a pending visudraw___ request survives.
      D.pleaseredraw___ &= 0xfe;
      resetminmax();
      SelectObject(staticpen);
			SelectObject( GetStockObject(NULL_BRUSH) );
      // A single three-vertex buffer of (x, y) pairs, reused for every filled triangle below.
      decimal[,] points = new decimal[3,2];
      // Used to turn degrees into radians for Math.Cos and Math.Sin.
      double pi = 3.1415926535;
      switch (D.model___){
         case 0 : //pompe avec axe de rotation en bas
            MoveToEx_(rotation, 20, 0);
				   LineTo_(rotation, 20, 10);
				   MoveToEx_(rotation, 20, 40);
				   LineTo_(rotation, 20, 50);
				   Ellipse_(rotation, 5, 10, 35, 40);
				   MoveToEx_(rotation, 34, 23);
				   LineTo_(rotation, 45, 23);
				   MoveToEx_(rotation, 34, 27);
				   LineTo_(rotation, 45, 27);
            
            
            //le hachurage de la bille
            SetArcDirection_(rotation, AD_COUNTERCLOCKWISE);
				   // The hatching arc is drawn with a rotation code changed in its low two bits,
				   // and oldrot lets it be restored afterwards for the remaining shapes.
				   int oldrot = rotation;
				   // scalex and scaley are 1 when getscalex or getscaley report a nonzero scale
				   // for this rotation, and 0 otherwise.
				   int scalex=( getscalex(rotation)!=0 ? 1:0), scaley=( getscaley(rotation)!=0 ? 1:0);
				   // Advances the low two bits by one step modulo 4, so low bits 3 become 0.
				   long ad = rotation & 3; ad++; ad &= 3;
			      // If exactly one axis is mirrored, it adds two more steps. For example, low bits
			      // 1 become 2, then 0.
			      if ((scalex!=0) ^ (scaley!=0)) {ad += 2; ad &=3;} //mirroir horizontal ou vertical mais pas les deux
				   rotation &= ~3; rotation |= (int)ad;
				   int cx1 = 90, cy1 = -5, cx2 = 40, cy2 = 45, cx3 = 3, cy3 = -20, cx4 = 50, cy4 = 70;
           
            // After these offsets the arc arguments are (35,-42,15,16,-22,-49,-5,33).
            cy1 -= 37;cy2 -= 29;cy3 -= 29;cy4 -= 37;
            cx1 -= 55;cx2 -= 25;cx3 -= 25;cx4 -= 55;
            
            SetArcDirection_(rotation, AD_COUNTERCLOCKWISE);
				   Arc_(rotation, cx1, cy1, cx2, cy2, cx3, cy3, cx4, cy4);
				   rotation = oldrot;
            SelectObject(GetStockObject(BLACK_BRUSH));
            // A small fixed filled triangle near (48,15), next to the two horizontal lines.
            points[0,0] = 50;points[0,1] = 13;points[1,0] = 46;points[1,1] = 15;points[2,0] = 48;points[2,1] = 17;
				   Polygon_(rotation, points, 3);
            // Arrow head centred on the ellipse centre (20,25): tip at radius 15 and base at
            // radius 10, ±10°. Casting with (int) truncates toward zero. With fangle___ 0 this
            // gives (35,25), (29,26) and (29,24).
            points[0,0] = 20 + (int)(15 * Math.Cos(D.fangle___*pi/180));points[0,1] = 25 + (int)(15 * Math.Sin(D.fangle___*pi/180));
            points[1,0] = 20 + (int)(10 * Math.Cos((D.fangle___+10)*pi/180));points[1,1] = 25 + (int)(10 * Math.Sin((D.fangle___+10)*pi/180));
            points[2,0] = 20 + (int)(10 * Math.Cos((D.fangle___-10)*pi/180));points[2,1] = 25 + (int)(10 * Math.Sin((D.fangle___-10)*pi/180));
				   Polygon_(rotation, points, 3);
				   // The dot sits opposite the arrow, at radius 10. With fangle___ 0 it lands at
				   // (10,25) and is drawn as a 4×4 ellipse.
				   int x6 = 20+ (int)(10 * Math.Cos((D.fangle___+180)*pi/180));
				   int y6 = 25+ (int)(10 * Math.Sin((D.fangle___+180)*pi/180));
				   SelectObject(connexionpen);
            Ellipse_( rotation, x6-2,y6-2,x6+2,y6+2);
            break;
         case 1 ://pompe avec axe de rotation en haut
            MoveToEx_(rotation, 20, 0);
				   LineTo_(rotation, 20, 10);
				   MoveToEx_(rotation, 20, 40);
				   LineTo_(rotation, 20, 50);
				   Ellipse_(rotation, 5, 10, 35, 40);
				   MoveToEx_(rotation, 34, 23);
				   LineTo_(rotation, 45, 23);
				   MoveToEx_(rotation, 34, 27);
				   LineTo_(rotation, 45, 27);
				   // Model 1 adds a short vertical line at x=45 that links the two horizontal
				   // lines. It is not drawn for model 0.
				   MoveToEx_(rotation, 45, 20);
				   LineTo_(rotation, 45, 30);

            //le hachurage de la bille
				   oldrot = rotation;
				   scalex=( getscalex(rotation)!=0 ? 1:0); scaley=( getscaley(rotation)!=0 ? 1:0);
				   ad = rotation & 3; ad++; ad &= 3;
			      if ((scalex!=0) ^ (scaley!=0)) {ad += 2; ad &=3;} //mirroir horizontal ou vertical mais pas les deux
				   rotation &= ~3; rotation |= (int)ad;
				   cx1 = 90; cy1 = -5; cx2 = 40; cy2 = 45; cx3 = 3; cy3 = -20; cx4 = 50; cy4 = 70;
           
            cy1 -= 37;cy2 -= 29;cy3 -= 29;cy4 -= 37;
            cx1 -= 55;cx2 -= 25;cx3 -= 25;cx4 -= 55;
            
            SetArcDirection_(rotation, AD_COUNTERCLOCKWISE);
				   Arc_(rotation, cx1, cy1, cx2, cy2, cx3, cy3, cx4, cy4);
				   rotation = oldrot;

            SelectObject(GetStockObject(BLACK_BRUSH));
            //flèches du haut
				   points[0,0] = 50;
				   points[0,1] = 13;
				   points[1,0] = 46;
				   points[1,1] = 15;
				   points[2,0] = 48;
				   points[2,1] = 17;
            SelectObject(GetStockObject(BLACK_BRUSH));
				   Polygon_(rotation, points, 3);
            //flèches du bas
				   points[0,0] = 50;
				   points[0,1] = 37;
				   points[1,0] = 46;
				   points[1,1] = 35;
				   points[2,0] = 48;
				   points[2,1] = 33;
				   Polygon_(rotation, points, 3);
            //flèches rotative
				   points[0,0]=20 + (int)(10 * Math.Cos(D.fangle___*pi/180));
				   points[0,1]=25 + (int)(10 * Math.Sin(D.fangle___*pi/180));
				   points[1,0]=20 + (int)(15 * Math.Cos((D.fangle___+10)*pi/180));
				   points[1,1]=25 + (int)(15 * Math.Sin((D.fangle___+10)*pi/180));
				   points[2,0]=20 + (int)(15 * Math.Cos((D.fangle___-10)*pi/180));
				   points[2,1]=25 + (int)(15 * Math.Sin((D.fangle___-10)*pi/180));
				   Polygon_(rotation, points, 3);
				   points[0,0]=20 + (int)(10 * Math.Cos((D.fangle___+180)*pi/180));
				   points[0,1]=25 + (int)(10 * Math.Sin((D.fangle___+180)*pi/180));
				   points[1,0]=20 + (int)(15 * Math.Cos((D.fangle___+180+10)*pi/180));
				   points[1,1]=25 + (int)(15 * Math.Sin((D.fangle___+180+10)*pi/180));
				   points[2,0]=20 + (int)(15 * Math.Cos((D.fangle___+180-10)*pi/180));
				   points[2,1]=25 + (int)(15 * Math.Sin((D.fangle___+180-10)*pi/180));
				   Polygon_(rotation, points, 3);
				   // The dot is placed at +90° on radius 10. With fangle___ 0 it lands at (20,35).
				   int ex = 20 + (int)(10 * Math.Cos((D.fangle___+90)*pi/180));
				   int ey = 25 + (int)(10 * Math.Sin((D.fangle___+90)*pi/180));
				   SelectObject(connexionpen);
				   Ellipse_(rotation, ex-2,ey-2,ex+2,ey+2);
            break;
         case 2: //vissole
				   SetArcDirection_(rotation, AD_COUNTERCLOCKWISE);
            // Arc bounded by (5,-20) to (55,30), which puts its centre at (30,5) and its radius at
            // 25.
            Arc_(rotation,5,30,55,-20,0,5,40,5);
            //flèches du haut
				   SelectObject(GetStockObject(BLACK_BRUSH));
				   points[0,0] = 20;
				   points[0,1] = 41;
				   points[1,0] = 22;
				   points[1,1] = 47;
				   points[2,0] = 25;
				   points[2,1] = 45;
				   Polygon_(rotation, points, 3);
				   points[0,0] = 40;
				   points[0,1] = 41;
				   points[1,0] = 38;
				   points[1,1] = 47;
				   points[2,0] = 36;
				   points[2,1] = 45;
				   Polygon_(rotation, points, 3);
				   MoveToEx_(rotation, 5, 5);
				   LineTo_(rotation, 55, 5);
				   points[0,0] = 15;
				   points[0,1] = 5;
				   points[1,0] = 20;
				   points[1,1] = 13;
				   points[2,0] = 25;
				   points[2,1] = 5;
				   Polygon_(rotation, points, 3);
				   points[0,0] = 35;
				   points[0,1] = 5;
				   points[1,0] = 40;
				   points[1,1] = 13;
				   points[2,0] = 45;
				   points[2,1] = 5;
				   Polygon_(rotation, points, 3);
				   SelectObject(GetStockObject(NULL_BRUSH));
				   MoveToEx_(rotation, 20, 5);
				   LineTo_(rotation, 20, 0);
				   MoveToEx_(rotation, 40, 5);
				   LineTo_(rotation, 40, 0);
            //flèches rotative
				   MoveToEx_(rotation, 30 + (int)(25 * Math.Cos((D.angle___+10)*pi/180)), 5 + (int)(25 * Math.Sin((D.angle___+10)*pi/180)),null);
				   LineTo_(rotation, 30 + (int)(40 * Math.Cos((D.angle___+6)*pi/180)), 5 + (int)(40 * Math.Sin((D.angle___+6)*pi/180)));
				   LineTo_(rotation, 30 + (int)(40 * Math.Cos((D.angle___-6)*pi/180)), 5 + (int)(40 * Math.Sin((D.angle___-6)*pi/180)));
				   LineTo_(rotation, 30 + (int)(25 * Math.Cos((D.angle___-10)*pi/180)), 5 + (int)(25 * Math.Sin((D.angle___-10)*pi/180)));
				   SelectObject(connexionpen);
				   // The dot sits at radius 35 around (30,5). With angle___ 90 this gives the box
				   // (28,38)-(32,42), the same box getmecconnexion___ reports for model 2.
				   Ellipse_(rotation, 28 + (int)(35 * Math.Cos(D.angle___*pi/180)), 3 + (int)(35 * Math.Sin(D.angle___*pi/180)), 
               32 + (int)(35 * Math.Cos(D.angle___*pi/180)), 7 + (int)(35 * Math.Sin(D.angle___*pi/180)));
            break;

         case 3:// distributeur
				   MoveToEx_(rotation, 30, 0);
				   LineTo_(rotation, 30, 10);
				   LineTo_(rotation, 20, 10);
				   LineTo_(rotation, 20, 20);
				   LineTo_(rotation, 0, 28);
				   LineTo_(rotation, 0, 30);

				   MoveToEx_(rotation, 60, 30);
				   LineTo_(rotation, 60, 28);
				   LineTo_(rotation, 40, 20);
				   LineTo_(rotation, 40, 10);
				   LineTo_(rotation, 30, 10);

				   SetArcDirection_(rotation, AD_COUNTERCLOCKWISE);
				   // The height of each arc's box grows with etat1___. With etat1___ 1 the boxes
				   // span y 25–35 and 28–42; with 0 they collapse to 29–31 and 34–36.
				   Arc_(rotation, 0, 29 - D.etat1___ * 4, 60, 31 + D.etat1___ * 4, 60, 30, 0, 30);
				   Arc_(rotation, 0, 34 - D.etat1___ * 6 , 60, 36 + D.etat1___ * 6 , 60, 35, 0, 35);

            break;

         // The three horizontal lines sit at y 0, 20+p and 40+2p, where p is position___. With p=5
         // that gives 0, 25 and 50, so the lower chamber grows twice as fast.
         case 4: // Vérin simple effet
				   MoveToEx_(rotation, 0, 0);
				   LineTo_(rotation, 60, 0);
				   MoveToEx_( rotation, 0, 20+D.position___);
				   LineTo_(rotation, 60, 20+D.position___);
				   MoveToEx_( rotation, 0, 40+ D.position___*2);
				   LineTo_(rotation, 60, 40+  D.position___*2);
				   SetArcDirection_(rotation, AD_COUNTERCLOCKWISE);
				   Arc_(rotation, 0, 0, 20, 20+D.position___, 10, 0, 10, 20+D.position___);
				   Arc_(rotation, 0, 20+D.position___, 20, 40+ D.position___*2 , 10, 20+D.position___, 10, 40+D.position___*2);
				   Arc_(rotation, 60, 0, 40, 20+D.position___, 50, 20+D.position___, 50, 0);
				   Arc_(rotation, 60, 20+D.position___, 40, 40+ D.position___*2 , 50, 40+D.position___*2, 50, 20+D.position___);
				   MoveToEx_(rotation, 25, 0);
            LineTo_(rotation, 30, 5);
				   LineTo_(rotation, 35, 0);
				   MoveToEx_(rotation, 30, 0);
				   LineTo_(rotation, 30, -10);
				   SelectObject(connexionpen);
				   // The two dots sit at y 35+2p at x 17 and 43, the same points
				   // getmecconnexion___ reports for model 4.
				   Ellipse_(rotation, 15, 35+D.position___*2-2, 19, 35+D.position___*2+2);
				   Ellipse_(rotation, 41, 35+D.position___*2-2, 45, 35+D.position___*2+2);
            break;
         case 5: //vanne 2 voies;
            // Body 10..50 by 0..20. The through line stops at x 55, where the triangle from 55 to
            // 60 caps it.
            Rectangle_(rotation, 10, 0, 50, 20);
				   MoveToEx_(rotation, 0, 10);
				   LineTo_(rotation, 55, 10);
				   MoveToEx_(rotation, 55, 7);
            LineTo_(rotation, 60, 10);
				   LineTo_(rotation, 55, 13);
				   LineTo_(rotation, 55, 7);

				   MoveToEx_(rotation, 30, 15);
				   LineTo_(rotation, 30, 30);
				   SetArcDirection_(rotation, AD_COUNTERCLOCKWISE);
				   Arc_(rotation, 20, -5, 40, 8, 10, 5, 50, 5);
				   SetArcDirection_(rotation, AD_COUNTERCLOCKWISE);
				   Arc_(rotation, 20, 14, 40, 25, 50, 15, 10, 15);
            break;
         case 6: //vanne 3 voies;
            // Same body as model 5, but the through line runs the full width from 0 to 60, where
            // getconnexion___ places a third port.
            Rectangle_(rotation, 10, 0, 50, 20);
				   MoveToEx_(rotation, 0, 10);
				   LineTo_(rotation, 60, 10);
				   MoveToEx_(rotation, 30, 15);
				   LineTo_(rotation, 30, 30);
				   SetArcDirection_(rotation, AD_COUNTERCLOCKWISE);
				   Arc_(rotation, 20, -5, 40, 8, 10, 5, 50, 5);
				   SetArcDirection_(rotation, AD_COUNTERCLOCKWISE);
				   Arc_(rotation, 20, 14, 40, 25, 50, 15, 10, 15);
				   MoveToEx_(rotation, 55, 7);
            LineTo_(rotation, 60, 10);
				   LineTo_(rotation, 55, 13);
				   LineTo_(rotation, 55, 7);
            break;
      }


   }

   /// <summary>
   /// Repaints only the parts that reflect state. The pen follows etat1___ and, for the second port
   /// or stem, etat2___: -1 selects unknowpen, 0 selects falsepen, and any other value selects
   /// truepen.
   /// </summary>
   public override void visudraw___(gdiobj truepen, gdiobj falsepen, gdiobj unknowpen, int rotation){
      // Clears only bit 1, for example 3 & 0xfd = 1.
      D.pleaseredraw___ &= 0xfd;
      if (D.etat1___ == -1) SelectObject(unknowpen);
      else if (D.etat1___ == 0) SelectObject(falsepen);
      else SelectObject(truepen);
      
		switch (D.model___){
         case 0 :
         case 1 :
				   MoveToEx_(rotation, 20, 0);
				   LineTo_(rotation, 20, 10);
            
			   // The lower port takes its colour from etat2___, independently of the upper one.
			   if (D.etat2___ == -1) SelectObject(unknowpen);
            else if (D.etat2___ == 0) SelectObject(falsepen);
            else SelectObject(truepen);
				   MoveToEx_(rotation, 20, 40);
				   LineTo_(rotation, 20, 50);
				   
               //affiche la vitesse de rotation
            D.lastrspeed___ = (D.lastrspeed___ * 1 + Math.Abs(D.rspeed___)) / 2;
            // Two decimals, so 87.5 prints as "87.50".
            string text = D.lastrspeed___.ToString("0.00");
            // While the shown value still differs from rspeed___ by more than 0.001, bit 1 is
            // raised again so the host calls visudraw___ once more.
            if (Math.Abs(D.lastrspeed___ - D.rspeed___) > 0.001 ) D.pleaseredraw___ |= 2;
				   SetBkMode(TRANSPARENT);
				   SetTextColor(RGB(0,0,0));
				   // Black text on a transparent background at local point (50,10), to the right
				   // of the symbol.
				   gasi.TextOut_(rotation, 50, 10, text,text.Length);
            break;

         case 2 :
				   MoveToEx_(rotation, 20, 5);
				   LineTo_(rotation, 20, 0);
				   
               if (D.etat2___ == -1) SelectObject(unknowpen);
               else if (D.etat2___ == 0) SelectObject(falsepen);
               else SelectObject(truepen);
				   MoveToEx_(rotation, 40, 5);
				   LineTo_(rotation, 40, 0);
            break;

         case 3 : //distributeurs
            MoveToEx_(rotation, 30, 0);
            LineTo_(rotation, 30, 10);

            SetArcDirection_(rotation, AD_COUNTERCLOCKWISE);
				   // Repeats the draw___ arcs in the state pen, so their shape and colour both
				   // follow etat1___.
				   Arc_(rotation, 0, 29 - D.etat1___ * 4, 60, 31 + D.etat1___ * 4, 60, 30, 0, 30);
				   Arc_(rotation, 0, 34 - D.etat1___ * 6 , 60, 36 + D.etat1___ * 6 , 60, 35, 0, 35);
            break;

         case 4: //vérins
            MoveToEx_(rotation, 30, 0);
            LineTo_(rotation, 30, -10);
				   MoveToEx_(rotation, 25, 0);
				   LineTo_(rotation, 30, 5);
				   LineTo_(rotation, 35, 0);
            break;

         case 5 : // vannes 2 voies
            MoveToEx_(rotation, 0, 10);
				   LineTo_(rotation, 55, 10);
			   if ( D.etat2___ == -1) SelectObject(unknowpen);
            else if (D.etat2___ == 0) SelectObject(falsepen);
            else SelectObject(truepen);
				   MoveToEx_(rotation, 30, 15);
				   LineTo_(rotation, 30, 30);
            break;

         case 6 : // vannes 3 voies
            MoveToEx_(rotation, 0, 10);
				   LineTo_(rotation, 60, 10);
			   if ( D.etat2___ == -1) SelectObject(unknowpen);
               else if (D.etat2___ == 0) SelectObject(falsepen);
               else SelectObject(truepen);
				   MoveToEx_(rotation, 30, 15);
				   LineTo_(rotation, 30, 30);
            break;
            
      }
   }

   /// <summary>
   /// Advances the animation by one tick, depending on the model. Model 0 changes angle___, while
   /// draw___ rotates models 0 and 1 by fangle___.
   /// </summary>
   public override void animate___(){
		switch (D.model___){
         case 0 : //recep
            D.angle___ += 4;
            // The steps of 4 from 90 pass 360 without meeting it, so the angle wraps from 360 on.
            if (D.angle___ >= 360) {
               D.angle___ = 0;
            }
            break;
         case 1 : //pompe
            // Bounces between 0 and 360. Until a bound is reached, the step keeps the value
            // init___ or dllinit___ gave D.sens___; starting from angle 90 with step 5, it reaches
            // 360 after 54 ticks, then moves by 4.
            if (D.angle___ >= 360) D.sens___ = -4;
            if (D.angle___ <= 0) D.sens___ = 4;
            D.angle___+= D.sens___ ;
            break;
         case 2 : //vissole
            // Bounces between 20 and 170, the same range that setproperties___ command maps onto.
            if (D.angle___ >= 170) D.sens___ = -4;
            if (D.angle___ <= 20) D.sens___ = 4;
            D.angle___+= D.sens___ ;
            break;
         case 3 : //distributeurs
            // Starting from 90, 45 steps of 6 land exactly on 360. The equality test depends on
            // angle___ staying a multiple of 6.
            D.angle___ += 6;
            if (D.angle___ == 360) {
               D.angle___ = 0;
               // Toggles the state: nonzero becomes 0 and 0 becomes 1, so an unknown -1 first
               // turns to 0.
               D.etat1___ = ( D.etat1___ != 0 ? 0 : 1 );
            }
            break;
         case 4: //vérin
            // Moves one unit per tick from course___ down to 0 and back up, reversing at each end.
            // When course___ is 0, the flag simply flips on every tick.
            if ( sens___ != 0 )
            {
               if ( D.position___ > 0 ) D.position___--;
               else sens___ = 0;
            }
            else
           {
               if ( D.position___  < D.course___ ) D.position___++;
               else sens___ = 1;
           }
           break;
      }
   }

   /// <summary>
   /// Fills the caller's arrays from index 0 with each port's type and local position, then writes
   /// the count to nconnexion[0]. The arrays must hold at least three entries, for model 6. An
   /// unknown model reports 0 ports.
   /// </summary>
   public override void getconnexion___(ref Int32[] nconnexion, ref Int32[] connexiontype, ref decimal[] connexionsx, ref decimal[] connexionsy){
      uint nc = 0;
      switch (D.model___){
         case 0 : //recep standard
         case 1 :
            // Type 3 is used for models 0–4 and type 1 for the valves. The points match the port
            // line ends drawn by draw___.
            connexiontype[nc] = 3;
            connexionsx[nc] = 20;
            connexionsy[nc] = 0;
            nc++;
            connexiontype[nc] = 3;
            connexionsx[nc] = 20;
            connexionsy[nc] = 50;
            nc++;
            break;
         case 2 :
            connexiontype[nc] = 3;
            connexionsx[nc] = 20;
            connexionsy[nc] = 0;
            nc++;
            connexiontype[nc] = 3;
            connexionsx[nc] = 40;
            connexionsy[nc] = 0;
            nc++;
            break;
         case 3: //distributeurs
            connexiontype[nc] = 3;
            connexionsx[nc] = 30;
            connexionsy[nc] = 0;
            nc++;
            break;
         case 4: //vérins
            connexiontype[nc] = 3;
            connexionsx[nc] = 30;
            connexionsy[nc] = -10;
            nc++;
            break;
         case 5 : //vanne 2 voies
            connexiontype[nc] = 1;
            connexionsx[nc] = 0;
            connexionsy[nc] = 10;
            nc++;
            connexiontype[nc] = 1;
            connexionsx[nc] = 30;
            connexionsy[nc] = 30;
            nc++;
            break;
         case 6 : //vanne 3 voies
            connexiontype[nc] = 1;
            connexionsx[nc] = 0;
            connexionsy[nc] = 10;
            nc++;
            connexiontype[nc] = 1;
            connexionsx[nc] = 30;
            connexionsy[nc] = 30;
            nc++;
            connexiontype[nc] = 1;
            connexionsx[nc] = 60;
            connexionsy[nc] = 10;
            nc++;
            break;
      }
      nconnexion[0] = (int)nc;
   }
   
   /// <summary>
   /// Reports 4×4 rectangles around the moving dots so other objects can attach to them
   /// mechanically. Models 3, 5, 6 and any unknown model report none.
   /// </summary>
   public override void getmecconnexion___(ref int nconnexion, ref Rect [] rectconn){
      switch (D.model___){
         case 0 : //pompe axe bas
            {
               int centrex, centrey;
               double pi 	= 3.1415926535;
            uint index = 0;
            // With angle___ 90 the centre is (20,15), giving the rectangle (18,13)-(22,17).
            centrex=20+ (int)(10 * Math.Cos((D.angle___+180)*pi/180));
				   centrey=25+ (int)(10 * Math.Sin((D.angle___+180)*pi/180));
				   rectconn[index].left=centrex-2;
               rectconn[index].top=centrey-2;
               rectconn[index].right=centrex+2;
               rectconn[index].bottom=centrey+2;
               index++;
               nconnexion = (int)index;
               break;
            }
         case 1 : //pompe axe haut
            {
				   int centrex, centrey;
               double pi 	= 3.1415926535;
            uint index = 0;
            // Uses +90°, like the dot model 1 draws in draw___. With angle___ 0 the centre is
            // (20,35).
            centrex=20+ (int)(10 * Math.Cos((D.angle___+90)*pi/180));
				   centrey=25+ (int)(10 * Math.Sin((D.angle___+90)*pi/180));
				   rectconn[index].left=centrex-2;rectconn[index].top=centrey-2;
				   rectconn[index].right=centrex+2; rectconn[index].bottom=centrey+2;
				   index++;
               nconnexion = (int)index;
               break;
            }
         case 2 :
            {
               int centrex, centrey, index = 0;
               double pi 	= 3.1415926535;
               
               // Radius 35 around (30,5), as in draw___ model 2.
               centrex = 30 + (int)(35 * Math.Cos(D.angle___*pi/180));
               centrey = 5 + (int)(35 * Math.Sin(D.angle___*pi/180));
               rectconn[index].left=centrex-2;
               rectconn[index].top=centrey-2;
               rectconn[index].right=centrex+2;
               rectconn[index].bottom=centrey+2;
               index++;
               nconnexion = index;
               break;
            }
            
         case 4 : //vérin
            {
               int x, y;
               uint index = 0;

               x = 17;
               // position___ is cast to int before doubling. With position 5, y is 45 and the
               // rectangles are (15,43)-(19,47) and (41,43)-(45,47).
               y = 35 + (int)D.position___ * 2;
               rectconn[index].left = x - 2;
               rectconn[index].top = y - 2;
               rectconn[index].right = x + 2;
               rectconn[index].bottom = y + 2;
               index++;

               x = 43;
               rectconn[index].left = x-2;
               rectconn[index].top = y-2;
               rectconn[index].right = x+2;
               rectconn[index].bottom = y+2;
               index++;
               nconnexion = (int)index;
               break;
            }

         default:
            {
               nconnexion = 0;
               break;
            }
      }
   }


   /// <summary>
   /// Returns 1 after filling value for a handled property, and 0 otherwise. value comes back boxed
   /// as float, int, uint or char[], depending on the case.
   /// </summary>
   public override int getproperties___(int propertie,ref object value){
      switch (propertie){
         //position de la boite de tracé
         case (int)propertiesname.showsymbolc :
            value = D.pleaseredraw___;
            return 1;

         case (int)propertiesname.symbols :
			   // Models 0 and 1 report one flag constant and every other model reports another.
			   if ((D.model___ == 0) || (D.model___ == 1)) value = 0x80000009;
			   else value = 0x80000004;//status
            return 1;


         case (int)propertiesname.Output1_displacement :
            value = (float)D.disp___;
            return 1;
         case (int)propertiesname.Output1_friction :
            value = (float)D.friction___;
            return 1;
         case (int)propertiesname.volume :
            value = (float)D.m___;
            return 1;
         case (int)propertiesname.adiabaticratio :
            // This case and the next four report fixed values that do not depend on D.
            value = (float)1000.0;
            return 1;
         case (int)propertiesname.volumecaracteristic :
            value = (float)10.0;
            return 1;
         case (int)propertiesname.xc1 :
            value = (float)0.0;
            return 1;
         case (int)propertiesname.yc1 :
            value = (float)0.0;
            return 1;
         case (int)propertiesname.symbolslocal :
            value = 2;
            return 1;
         case (int)propertiesname.color :
            value = (float)1000;
            return 1;

         case (int)propertiesname.width : //propriétés génériques
            value = D.largeur___;
            return 1;
         case (int)propertiesname.height :
            // Model 4 reports four times hauteur___ (160 with the default 40), and models 0–3, 5
            // and 6 report twice it (80). For any other model, value is left untouched but the
            // method still returns 1.
            switch (D.model___){
               case 4 : //vérin
                  value = D.hauteur___ * 4;
                  break;
               case 0 : //pompe
               case 1 : //pompe
               case 2 : //vissole
               case 3 : //distributeurs
               case 5 : //vannes
               case 6 : //vannes
                  value = D.hauteur___ * 2;
                  break;
            }
            return 1;
         case (int)propertiesname.selection :
            value = D.selectionne___;
            return 1;
         case (int)propertiesname.typeasi :
            value = 0;
            return 1;
         case (int)asiconstants.ROTATION :
            value = D.rotation___;
            return 1;
         case (int)propertiesname.xc :
            value = D.posx___;
            return 1;
         case (int)propertiesname.yc :
            value = D.posy___;
            return 1;
         case (int)propertiesname.@ref :
            // Hands out the array stored in D itself, not a copy.
            value = D.ref___;
            return 1;
         case (int)propertiesname.desi :
            value = D.desi___;
            return 1;
         case (int)propertiesname.fourni :
            value = D.fourni___;
		      return 1;

         case 0x101 : //debit entrant = pression en entrée
			   // Other models fall out of the switch and return 0.
			   if ((D.model___ == 0) || (D.model___ == 1)) {
               value = (float)D.r___;
               return 1;
            }
			   break;

		   }
      return 0;


   }


   /// <summary>
   /// Returns 1 when the property is accepted and 0 when it is refused or unknown. Direct casts
   /// such as (int)value need a boxed int, or they throw InvalidCastException.
   /// </summary>
   public override int setproperties___(Int32 propertie, object value){

      switch (propertie){
         case (int)propertiesname.command :
            // The command is read in thousandths and mapped onto 170..20, giving angle = 20 + 150
            // × (1 − value/1000). So 0 gives 170, 500 gives 95 and 1000 gives 20, with truncation.
            float step = Convert.ToSingle(value);
            step /= (float)1000.0;
            D.angle___ = (int)(20 + 150 * (1 - step));
            return 1;

         // Width and height are refused here, so they only change through dllinit___.
         case (int)propertiesname.width :
                  return 0;

         case (int)propertiesname.height :           
            return 0;

         case (int)propertiesname.selection :
            D.selectionne___ = (int)value;
            return 1;

         case (int)propertiesname.typeasi :
            return 1;

         case (int)asiconstants.ROTATION :
               // Unboxes an int, then reinterprets it as uint, so -1 is stored as 4294967295.
               D.rotation___ = (uint)(int)value;
               return 1;

		   case (int)propertiesname.xc :
            D.posx___ = (int)value;
             return 1;

         case (int)propertiesname.yc :
            D.posy___ = (int)value;
            return 1;

		   case (int)propertiesname.@ref :
            // The caller's chars are copied into the 512 chars that native marshalling expects.
            D.ref___ = asiproperties.stocs(new string((char[])value), 512);
            return 1;

		   case (int)propertiesname.desi :
            D.desi___ = asiproperties.stocs(new string((char[])value), 512);
            return 1;

         case (int)propertiesname.fourni :
            D.fourni___ = asiproperties.stocs(new string((char[])value), 512);
            return 1;


         case 0x202 :
            // Property 0x202 and volume both end up in flux___.
            D.flux___ = Convert.ToSingle(value);//on stocke le débit entrant pour la simulation
            return 1;

         case (int)propertiesname.volume :
            D.flux___ = Convert.ToSingle(value);//on stocke le débit entrant pour la simulation
            return 1;
         


         //on intercepte les propriétés qui ne sont pas à simuler.   
         case (int)propertiesname.speed_rpm :
            // Converted through float, so the stored speed carries single precision.
            double sp = Convert.ToSingle(value);
            // Changes of 0.001 or less are ignored. A larger change raises bits 0 and 1, so both
            // draw passes run.
            if (Math.Abs(D.rspeed___ - sp ) > 0.001 ){
               D.rspeed___ = sp;
				   D.pleaseredraw___ |= 3;
            }
            return 1;

         
         default:
            return 0;
      }
   }


   /// <summary>
   /// The symbol offers no clickable zones, so the count is always 0.
   /// </summary>
   public override void getactionzones___(int rotation, ref decimal[] nactionzones, ref int[] rect, ref int[] id){
      nactionzones[0] = 0;
   }
   public override void init___(){
      // Sets default simulation state. Both states -1 make visudraw___ use unknowpen until a state
      // is set.
      D.pleaseredraw___ |= 1;//toutes les parties seront redessinées
      //valeurs par defaut-----------------------
      D.etat1___ = -1;
			D.etat2___ = -1;
			D.sens___ = 5;
			D.angle___ = 90;
      D.fangle___ = 0;
      D.seuilpression___ = 400;//non utilisé
      D.runcount___ = 0;
      D.r___ = 1e9;//pression en sortie du piston
      D.flux___ = 0;//le flux en entrée du distributeur
      D.rspeed___ = 0;//la vitesse en tr/mn de la pompe
      D.lastrspeed___ = 0;

      
   }

   /// <summary>
   /// Ignores every mouse event, consistent with reporting no action zones.
   /// </summary>
   public override void mouseevent___(int _event, int zone){}
   
   //---------------dllinit___ SUPPORT OBLIGATOIRE--------------------
   
   IntPtr acodata;
   /// <summary>
   /// Stores the host object in gasi, sets the default size and allocates the unmanaged image of D.
   /// The 60×40 size is copied into the block, but the later defaults and the 512-char arrays reach
   /// it only on a later validatedata___(true). The pointer is kept in acodata so that later copies
   /// go to the same block.
   /// </summary>
   public override IntPtr dllinit___( lorvenor.asi asi, ref uint datasize){ 
      

			gasi = asi; //initialisation de la variable globale gasi
			D.hauteur___ = 40;
			D.largeur___ = 60;
         // The block size comes from D's marshalled layout, including six inline 512-char arrays.
         datasize = (uint)Marshal.SizeOf(D);
         IntPtr ptr = Marshal.AllocHGlobal( (int)datasize );
 	      Marshal.StructureToPtr(D, ptr, false);

         D.etat1___ = -1;
			D.etat2___ = -1;
			D.sens___ = -1;
			D.angle___ = 90;
         D.friction___ = 0.01;
         D.disp___ = 0.001;
			D.capteurminisymbol___ = new char[ 512 ];
			D.capteurmaxisymbol___ = new char[ 512 ];
			D.possymbol___ = new char[ 512 ];
			D.desi___ = new char[ 512 ];
			D.ref___ = new char[ 512 ];
			D.fourni___ = new char[ 512 ];
         acodata = ptr;
         return ptr;
   }
   public override void setexternals___(uint num){
      D.num___ = num;
   }
   //validatedata___ : le proprietaire veut se servir des variables externes, on actualise asimenu___ par rapport à la DLL
   public override void validatedata___(Boolean read)
   {
      // read true pushes the managed D into the shared block, and false reloads D from it.
      // PtrToStructure fills the existing instance because datas is a class.
      if (read) Marshal.StructureToPtr(D, acodata, false);
      else Marshal.PtrToStructure(acodata, D);
   }
   
   //----------propriétés de cette classe
   
   
   public override object getconf___(out uint model, out int nmodel){ //configuration de la boite de dialogue de paramètrage
      // Returns an empty properties object along with the current model and NMODELS.
      properties T = new properties(); 
      model = D.model___;
      nmodel = NMODELS;
      return T;
   }
   //----------applicatif de la boite de dialogue de paramètrage
   public override int setconf___(uint model, object P){
      // uint.MaxValue means keep the current model. A real change raises all four low redraw bits
      // and returns 2. No change returns 0. The model number is stored as given, without any range
      // check.
      uint event__ = 0;
      
      if ( (model != uint.MaxValue) && (D.model___ != model) ){
         D.pleaseredraw___ |= 15;
         D.model___ = model;
			event__ |= 2;//event 2 : il faut recalculer les points de connexion
      }
      return (int)event__;
   }
}
