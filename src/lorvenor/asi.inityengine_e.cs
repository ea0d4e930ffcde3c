using System.Collections;
using System.Collections.Generic;
using System;
using System.Numerics;
using System.Text;
using TMPro;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;


#if UNITY_STANDALONE
using Unity.VectorGraphics;
using UnityCoroutine = System.Collections.IEnumerator;
#endif

#if UNITY_WEBGL && !UNITY_EDITOR
using UnityCoroutine = System.Collections.IEnumerator;
#endif


namespace lorvenor
{
    public partial class asi
    {
        private int inityengine_e(int reason)
	{
	 int o;
	 graph.pleaserefreshrefs = true;
	 ydynmodifrequired_e=0;
	 int maxo=GetObjectNumber();

	 // first pass: size of every block, so that each one can be checked while writing
	 List<uint> oocounts=new List<uint>(), bytescounts=new List<uint>();
	 uint ooindex=0,bytescount=20;

	 for(o=0;o<maxo;o++)
	  {
	   int tmpint=getintproperty(o,asiobj.NPARAM);     // ASiCmd
	   if(tmpint==0)
	    continue;
	   uint property=(uint)tmpint;
	   switch(property)
	    {
	     case 2147483648:
	     case 2147483649:
	     case 2147483650:
	     case 2147483651:
	      ooindex++;bytescount+=40;
	      break;
	     case 2147483652:
	     case 2147483653:
	     case 2147483654:
	      ooindex++;bytescount+=56;
	      break;
	     case 2147483656:
	      int st=getintproperty(o, asiobj.TYPE);  // ASiSubtype

	      ooindex++;
	      if(st==2 || st==9 || st==10)
	       bytescount+=80;
	      else
	       bytescount+=64;
	      break;
	     case 2147483658:
	      ooindex++;bytescount+=40;
	      break;
	     case 2147483660:
	      ooindex++;bytescount+=56;
	      break;
	     case 2147483661:
	      int diodetype=getintproperty(o, asiobj.TYPE);  // ASiSubtype

	      ooindex++;

	      if(diodetype==1)
		   bytescount+=64;
	      else
		   bytescount+=48;
	      break;
	     case 2147483663:
	      int subtype,nvalues;
	      subtype=0;
	      subtype=getintproperty(o,asiobj.TYPE);  // ASiSubtype
	      nvalues=1;
	      nvalues=getintproperty(o,1342177281);  // ASiCmdNact
	      if(nvalues<1) nvalues=1;
	      if(nvalues>128) nvalues=128;

	      ooindex++;

	      switch(subtype)
		  {
	       case 0:
	       case 1:
	       case 6:
	       case 7:
	       case 8:
	       case 9:
	        bytescount+=(uint)(56+nvalues*16);
		    break;
	       case 2:
	       case 3:
	        bytescount+=88;
		    break;
	       case 4:
	        bytescount+=136;
		    break;
	       case 5:
	        bytescount+=120;
		    break;
	       case 10:
	        bytescount+=96;
		    break;
		  }
	      break;
	     case 2147483664:
	      int motortype;
	      motortype=0;
	      motortype=getintproperty(o,asiobj.TYPE);  // ASiSubtype

	      ooindex++;

	      switch(motortype)
		  {
	       case 0:
	       case 6:
	        bytescount+=72;
		    break;
	       case 1:
	       case 3:
	       case 4:
	       case 5:
	        bytescount+=64;
		    break;
	       case 2:
	        bytescount+=96;
		    break;
		  }
	      break;
	     case 2147483665:
	      int codeusetype;
	      codeusetype=0;
	      codeusetype=getintproperty(o,asiobj.TYPE);  // ASiSubtype

	      ooindex++;

	      if(codeusetype==0 || codeusetype==1)
	       bytescount+=72;
	      break;
	     case 2147483667:
	      int ptype=0;
	      ptype=getintproperty(o,asiobj.TYPE);  // ASiSubtype

	      ooindex++;
	      switch(ptype)
		  {
		   case 0:
		    bytescount+=88;
		    break;
		   case 1:
		   case 2:
		    bytescount+=64;
		    break;
		   case 3:
		   case 4:
		    bytescount+=72;
		    break;
		  }
	      break;
	     case 2147483671:
	      int comptype=getintproperty(o, asiobj.TYPE);  // ASiSubtype

	      ooindex++;

	      if(comptype==0)
		   bytescount+=128;
	      break;
	     case 2147483672:
	      int flipfloptype=0;
	      flipfloptype=getintproperty(o, asiobj.TYPE);  // ASiSubtype

	      ooindex++;
	      switch(flipfloptype)
		  {
		   case 1:
		   case 4:
		    bytescount+=72;
		    break;
		   case 5:
		    bytescount+=56;
		    break;
		   default:
		    bytescount+=64;
		    break;
		  }
	      break;
	     case 2147483674:
	      ooindex++;bytescount+=48;
	      break;
	     case 2147483675:
	      int nsubtype=0;
	      nsubtype=getintproperty(o,asiobj.TYPE);  // ASiSubtype
	      ooindex++;
	      int nact1=getintproperty(o,1342177281);  // ASiCmdNact

	      switch(nsubtype)
		  {
	       case 0:
	       case 1:
	       case 4:
	       case 5:
	       case 6:
	       case 7:
	       case 10:
	       case 11:
	       case 12:
	       case 13:
		   bytescount+=(uint)(48+nact1*8);
		   break;
	       default:
	        bytescount+=(uint)(64+16*nact1-24);
		   break;
		  } // end case
	      break;
	     default:
	      continue;  // no yobject
		} // end of switch based on property of current element

	   oocounts.Add(ooindex);bytescounts.Add(bytescount);
	  }


	 // contacts are counted after all the other command blocks

	 for(o=0;o<maxo;o++)
	  {
	   int tmpint=getintproperty(o,asiobj.NPARAM);    // ASiCmd
	   if(tmpint!=-2147483637)
	    continue;

	   int nvalues;
	   nvalues=1;
	   nvalues=getintproperty(o,1342177281);  // ASiCmdNact
	   int cmdpostype;
	   cmdpostype=0;
	   cmdpostype=getintproperty(o,asiobj.TYPE);  // ASiSubtype
	   if(nvalues<1) nvalues=1;
	   if(nvalues>128) nvalues=128;

	   ooindex++;
	   bool threepoints=(cmdpostype<=25 && ((uint)(cmdpostype-12)<=1 || cmdpostype==24 || cmdpostype==25))
	                    || (cmdpostype>=28 && cmdpostype<=32) || cmdpostype==43;
	   if(threepoints)
	    bytescount+=88;
	   else
	    bytescount+=(uint)(64+nvalues*16);

	   oocounts.Add(ooindex);bytescounts.Add(bytescount);
	  } // end loop

	 // size of the element blocks
	 for(o=0;o<maxo;o++)
	  {
	   int tmpint=getintproperty(o,asiobj.NPARAM);     // ASiCmd
	   if(tmpint==0)
	    continue;

	   uint property=(uint)tmpint;
	   switch(property)
	    {
	     case 3221225486:
	      int posx=0,posy=0,rot=0;
	      uint sizex=0,sizey=0;
	      GetObjectPos(o,ref posx,ref posy,ref rot);
	      GetObjectSize(o,ref sizex,ref sizey);
	      sizex/=ASIGRIDX; sizey/=ASIGRIDY;

	      int[] npoints=new int[1];
	      asiobjs[o].getconnexion___(ref npoints,ref connexiontype,ref connexionx,ref connexiony);

	      for(uint k=0;k<npoints[0];k++)
	       {
		int px = (int)connexionx[(int)k]/ASIGRIDX;
		int py = (int)connexiony[(int)k]/ASIGRIDY;

		rotatepoint_(
	                (uint)rot,
		        ref px,
		        ref py,
		        sizex,
		        sizey
		       );

		px = px + posx;
		py = py + posy;
		connexionx[(int)k]=px;
		connexiony[(int)k]=py;
	       }
	      asiobjs[o].run___(0,ref matrixin,ref matrixout,ref matrixwrite);

	      for(int k=0;k<npoints[0];k++)
	       {
	        if(connexiontype[k]==ASI_TECHNOLOGY_ELEC && matrixwrite[k]==9)
		 {
		  for(int k2=0;k2<MAXVLINKEDOBJECTS;k2++)
		   {
		    int index;
		    index=-1;
		    index=getintproperty(o,(uint)(0x601+k2));  // ASiNumLinkedObject
		    if(index<0 || index>=GetObjectNumber()) continue;
		    int[] linkednpoints=new int[1];
		    int[] linkedtypes=new int[128];
		    decimal[] linkedx=new decimal[128],linkedy=new decimal[128];
		    asiobjs[index].getconnexion___(ref linkednpoints,ref linkedtypes,ref linkedx,ref linkedy);
		    if(linkednpoints[0]==1 && linkedtypes[0]==connexiontype[0])
		     {
		      ooindex++; bytescount+=40;
		     }
		   }
		  }
	       }
	      break;
	     case 3221225487:
	     case 3221225488:
	      continue;  // no yobject
	     case 3221225489:
	      int ooblocking=getintproperty(o, 1342177318);  // ASiTypeBlocking
	      int oobo0=getintproperty(o, 1342177297);  // ASiConnexionBlockingO0
	      int oobo1=getintproperty(o, 1342177298);  // ASiConnexionBlockingO1
	      int oobo2=getintproperty(o, 1342177299);  // ASiConnexionBlockingO2
	      int oobo3=getintproperty(o, 1342177300);  // ASiConnexionBlockingO3

	      if(ooblocking!=0)
	       {
		if(oobo0==3) { bytescount+=56; ooindex++; }
		if(oobo1==3) { bytescount+=56; ooindex++; }
		if(oobo2==3) { bytescount+=56; ooindex++; }
		if(oobo3==3) { bytescount+=56; ooindex++; }
	       }
	      else
	       {
		if(oobo0==ASI_DDRIVE_ELECDIRECTPLUG) { bytescount+=48; ooindex++; }
		if(oobo1==ASI_DDRIVE_ELECDIRECTPLUG) { bytescount+=48; ooindex++; }
		if(oobo2==ASI_DDRIVE_ELECDIRECTPLUG) { bytescount+=48; ooindex++; }
		if(oobo3==ASI_DDRIVE_ELECDIRECTPLUG) { bytescount+=48; ooindex++; }
	       }
	      break;
	     case 3221225490:
	      int insub=0;
	      insub=getintproperty(o,asiobj.TYPE);  // ASiSubtype
	      ooindex++;
	      switch(insub)
	       {
		case 1:
		case 7:
		 bytescount+=32;
		 break;
		case 5:
		 bytescount+=48;
		 string planevalref=getstrproperty(o,1177);
		 int vss=-1;
		 // search another object with the same name
		 if(planevalref!=null && planevalref!="")
		  {
		   for(int k=0;k<maxo;k++)
		    {
		     if(getintproperty(k,asiobj.NPARAM)/*ASiCmd*/==-1073741806)
		      {
		       string si="";
		       si=getstrproperty(k, asiobj.SYMBOL);
		       if(si!=null && si!="" && si==planevalref)
			{
			 vss=k;
			 break;
			}
		      }
		    }
		  }
		 if(vss!=-1)
		  {
		   ooindex++; bytescount+=48;
		  }
		 break;
		default:
		 bytescount+=40;
		 break;
	       }
	      break;
	     case 3221225497:
	      getintproperty(o, asiobj.TYPE);  // ASiSubtype
	      ooindex++;
	      bytescount+=64;
	      break;
	     case 3221225500:
	      int sensortype=getintproperty(o, asiobj.TYPE);  // ASiSubtype
	      ooindex++;
	      if(sensortype==2)
	       bytescount+=56;
	      break;
	     default:
	      continue;
	    } // switch(property) // end

	   oocounts.Add(ooindex);bytescounts.Add(bytescount);
	  } // end of first loop on graphical objects

	 if(ooindex==0)
	  return 0;

	 if(ByteBuffer_e.Length<bytescount)
	  ByteBuffer_e=new byte[bytescount];

	 // header
	 int ooky=0;
	 Array.Copy(BitConverter.GetBytes(303213260u),0,ByteBuffer_e,ooky,4); ooky+=4;
	 Array.Copy(BitConverter.GetBytes(bytescount),0,ByteBuffer_e,ooky,4); ooky+=4;
	 Array.Copy(BitConverter.GetBytes(1u),0,ByteBuffer_e,ooky,4); ooky+=4;
	 Array.Copy(BitConverter.GetBytes(reason),0,ByteBuffer_e,ooky,4); ooky+=4;
	 Array.Copy(BitConverter.GetBytes(ooindex),0,ByteBuffer_e,ooky,4); ooky+=4;

	 int yocheck=0;

	 for(o=0;o<maxo;o++)
	  {
	   int tmpint=getintproperty(o,asiobj.NPARAM);    // ASiCmd
	   if(tmpint==0) continue;

	   if((tmpint&0x40000000)!=0)
	    continue;

	   uint property=(uint)tmpint;

	   switch(property)
	    {
	     case 2147483648:
	     case 2147483649:
	     case 2147483650:
	     case 2147483651:
	      uint dcv_yc=0;
	      getmatrixconnexions((uint)o,ref dcv_yc,ref connexionx,ref connexiony,ref technology);
	      addyo_e(reason,o,ref ByteBuffer_e,ref ooky,ElementDcVoltage,o,connexionx[0],connexiony[0],1u,false);
	      double dcvalue=0.0;
	      if(property==2147483649) dcvalue=24.0;
	      else if(property==2147483650) dcvalue=getdoubleproperty(o,1024);
	      Array.Copy(BitConverter.GetBytes(dcvalue),0,ByteBuffer_e,ooky,8); ooky+=8;
	      if(ooky!=bytescounts[yocheck++]) { Debug.LogError("error#"+(property-2147483647)); return -1; }
	      break;
	     case 2147483652:
	     case 2147483653:
	     case 2147483654:
	      uint acv_yc=0;
	      getmatrixconnexions((uint)o,ref acv_yc,ref connexionx,ref connexiony,ref technology);
	      addyo_e(reason,o,ref ByteBuffer_e,ref ooky,ElementAcVoltage,o,connexionx[0],connexiony[0],3u,false);
	      double acphase=0.0;
	      if(property==2147483653) acphase=120.0;
	      else if(property==2147483654) acphase=240.0;
	      Array.Copy(BitConverter.GetBytes(220.0),0,ByteBuffer_e,ooky,8); ooky+=8;  // v1
	      Array.Copy(BitConverter.GetBytes((double)YacFrequency),0,ByteBuffer_e,ooky,8); ooky+=8;  // fq
	      Array.Copy(BitConverter.GetBytes(acphase),0,ByteBuffer_e,ooky,8); ooky+=8;  // phi1
	      if(ooky!=bytescounts[yocheck++]) { Debug.LogError("error#"+(property-2147483647)); return -1; }
	      break;
	     case 2147483656:
	      uint coil_yc=0;
	      getmatrixconnexions((uint)o,ref coil_yc,ref connexionx,ref connexiony,ref technology);
	      addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_ECOIL,o,coil_yc,connexionx,connexiony,3u,false);
	      int coilst=getintproperty(o,asiobj.TYPE);  // ASiSubtype
	      Array.Copy(BitConverter.GetBytes((double)coilst),0,ByteBuffer_e,ooky,8); ooky+=8;
	      double coilvalue;
	      if(coilst==10)
	       coilvalue=getintproperty(o,1342177281);
	      else
	       coilvalue=getdoubleproperty(o,1342177281);
	      Array.Copy(BitConverter.GetBytes(coilvalue),0,ByteBuffer_e,ooky,8); ooky+=8;
	      string coilref=getstrproperty(o,1342177282);
	      int coilfile=-1;
	      if(coilref!=null && coilref!="")
	       {
		for(int k=0;k<maxo;k++)
		 {
		  if(getintproperty(k,asiobj.NPARAM)==-2147483640)
		   {
		    string kname=getstrproperty(k,asiobj.SYMBOL);
		    if(kname!=null && kname!="" && coilref==kname)
		     {
		      coilfile=k;
		      break;
		     }
		   }
		 }
	       }
	      Array.Copy(BitConverter.GetBytes((double)coilfile),0,ByteBuffer_e,ooky,8); ooky+=8;
	      if(ooky!=bytescounts[yocheck++]) { Debug.LogError("error#8"); return -1; }
	      break;
	     case 2147483658:
	      uint zh_w_yc=0;
	      getmatrixconnexions((uint)o, ref zh_w_yc, ref connexionx, ref connexiony, ref technology);
	      addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_EWIRE,o,zh_w_yc,connexionx,connexiony,0u,false);
	      if(ooky!=bytescounts[yocheck++])
	       {
		Debug.LogError("Error #10");
		return -1;
	       }
	      break;
	     case 2147483660:
	      uint zh_oe_yc=0;
	      getmatrixconnexions((uint)o,ref zh_oe_yc,ref connexionx,ref connexiony,ref technology);
	      addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_EOUT,o,zh_oe_yc,connexionx,connexiony,2u,false);
	      int zh_oe_st=getintproperty(o, asiobj.TYPE);  // ASiSubtype
	      Array.Copy(BitConverter.GetBytes((double)zh_oe_st),0,ByteBuffer_e,ooky,8); ooky+=8;
	      double zh_oe_value;
	      switch(zh_oe_st)
	       {
		case 9:
		 zh_oe_value=getdoubleproperty(o, 1342177281);
		 break;
		case 10:
		 zh_oe_value=getdoubleproperty(o, 1342177282);
		 break;
		default:
		 zh_oe_value=getdoubleproperty(o, 256 /* indexfix */);
		 break;
	       }
	      Array.Copy(BitConverter.GetBytes(zh_oe_value),0,ByteBuffer_e,ooky,8); ooky+=8;
	      if(ooky!=bytescounts[yocheck++])
	       {
		Debug.LogError("Error #10123");
		return -1;
	       }
	      break;
	     case 2147483661:
	      uint zh_d_yc=0;
	      int zh_d_st=getintproperty(o, asiobj.TYPE);
	      getmatrixconnexions((uint)o,ref zh_d_yc,ref connexionx,ref connexiony,ref technology);
	      addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_EDIODE,o,zh_d_yc,connexionx,connexiony,1u,false);
	      Array.Copy(BitConverter.GetBytes((double)zh_d_st),0,ByteBuffer_e,ooky,8); ooky+=8;
	      if(ooky!=bytescounts[yocheck++])
	       {
		Debug.LogError("Error #441823");
		return -1;
	       }
	      break;
	     case 2147483663:
	      int mec_vptype=getintproperty(o,asiobj.TYPE);  // ASiSubtype
	      int mec_vpnbk=getintproperty(o,1342177281);
	      if(mec_vpnbk<1) mec_vpnbk=1;
	      if(mec_vpnbk>128) mec_vpnbk=128;
	      uint planenet;
	      if(reason==0)  // new value created from mixint
	       { planenet=unic_e; unics_e[o]=planenet; }
	      else  // mixint should use the old value to avoid corruption of simulation values !
	       planenet=unics_e[o];
	      Array.Copy(BitConverter.GetBytes(1u),0,ByteBuffer_e,ooky,4); ooky+=4;
	      Array.Copy(BitConverter.GetBytes(Y_EMISCELEC),0,ByteBuffer_e,ooky,4); ooky+=4;
	      Array.Copy(BitConverter.GetBytes((uint)o),0,ByteBuffer_e,ooky,4); ooky+=4;
	      Array.Copy(BitConverter.GetBytes(planenet&0x7FFFFFFF),0,ByteBuffer_e,ooky,4); ooky+=4;

	      uint mec_yc=0;
	      getmatrixconnexions((uint)o,ref mec_yc,ref connexionx,ref connexiony,ref technology);
	      int mec_npoints=0;
	      uint mec_nparams=4;
	      double mec_first=0.0;
	      double[] mec_values;
	      switch(mec_vptype)
	       {
		case 0:
		case 1:
		case 6:
		case 7:
		case 8:
		case 9:
		 mec_npoints=mec_vpnbk*2;
		 mec_first=mec_vpnbk;
		 mec_values=new double[] { 0.0, 0.0 };
		 break;
		case 2:
		 mec_npoints=4;
		 mec_values=new double[] { getdoubleproperty(o,1342177282), getdoubleproperty(o,1342177283) };
		 break;
		case 3:
		 mec_npoints=4;
		 mec_values=new double[] { 0.0, 0.0 };
		 break;
		case 4:
		 mec_npoints=8;
		 mec_nparams=6;
		 mec_values=new double[] { getdoubleproperty(o,1342177284), getdoubleproperty(o,1342177285), getdoubleproperty(o,1342177286), getdoubleproperty(o,1342177287) };
		 break;
		case 5:
		 mec_npoints=6;
		 mec_nparams=6;
		 mec_values=new double[] { getdoubleproperty(o,1342177284), getdoubleproperty(o,1342177285), getdoubleproperty(o,1342177286), getdoubleproperty(o,1342177287) };
		 break;
		case 10:
		 mec_npoints=5;
		 mec_values=new double[] { 0.0, 0.0 };
		 break;
		default:
		 mec_values=null;
		 break;
	       }
	      if(mec_values!=null)
	       {
		Array.Copy(BitConverter.GetBytes((uint)mec_npoints),0,ByteBuffer_e,ooky,4); ooky+=4;  // number of values
		for(int k=0;k<mec_npoints;k++)
		 {
		  Array.Copy(BitConverter.GetBytes((int)connexionx[k]),0,ByteBuffer_e,ooky,4); ooky+=4;
		  Array.Copy(BitConverter.GetBytes((int)connexiony[k]),0,ByteBuffer_e,ooky,4); ooky+=4;
		 }
		Array.Copy(BitConverter.GetBytes(mec_nparams),0,ByteBuffer_e,ooky,4); ooky+=4;
		if(reason==0) unic_e++;

		Array.Copy(BitConverter.GetBytes(mec_first),0,ByteBuffer_e,ooky,8); ooky+=8;
		Array.Copy(BitConverter.GetBytes((double)mec_vptype),0,ByteBuffer_e,ooky,8); ooky+=8;
		foreach(double v in mec_values)
		 {
		  Array.Copy(BitConverter.GetBytes(v),0,ByteBuffer_e,ooky,8); ooky+=8;
		 }
	       }
	      if(ooky!=bytescounts[yocheck++])
	       {
		Debug.LogError("Error #4892850");
		return -1;
	       }
	      break;
	     case 2147483664:
	      uint zj_m_yc=0;
	      getmatrixconnexions((uint)o,ref zj_m_yc,ref connexionx,ref connexiony,ref technology);
	      int zj_m_st=getintproperty(o,asiobj.TYPE);
	      switch(zj_m_st)
	       {
		case 0:
		case 6:
		 addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_EMOT,o,3u,connexionx,connexiony,3u,false);
		 break;
		case 1:
		case 3:
		case 4:
		case 5:
		 addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_EMOT,o,2u,connexionx,connexiony,3u,false);
		 break;
		case 2:
		 addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_EMOT,o,6u,connexionx,connexiony,3u,false);
		 break;
	       }

	      Array.Copy(BitConverter.GetBytes((double)zj_m_st),0,ByteBuffer_e,ooky,8); ooky+=8;
	      Array.Copy(BitConverter.GetBytes(getdoubleproperty(o,1342177281)),0,ByteBuffer_e,ooky,8); ooky+=8;
	      Array.Copy(BitConverter.GetBytes(getdoubleproperty(o,1342177282)),0,ByteBuffer_e,ooky,8); ooky+=8;
	      if(ooky!=bytescounts[yocheck++])
	       {
		Debug.LogError("Error #110");
		return -1;
	       }
	      break;
	     case 2147483665:
	      uint yy_ercu_yc=0;
	      getmatrixconnexions((uint)o,ref yy_ercu_yc,ref connexionx, ref connexiony, ref technology);
	      addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_ERCODEUSE,o,yy_ercu_yc,connexionx,connexiony,2u,false);
	      Array.Copy(BitConverter.GetBytes((double)getintproperty(o,asiobj.TYPE)),0,ByteBuffer_e,ooky,8); ooky+=8;  // this is the type
	      Array.Copy(BitConverter.GetBytes((double)getintproperty(o,1342177281)),0,ByteBuffer_e,ooky,8); ooky+=8;

	      if(ooky!=bytescounts[yocheck++])
	       {
		Debug.LogError("Error #101823");
		return -1;
	       }
	      break;
	     case 2147483667:
	      uint yz_cpt_yc=0;
	      getmatrixconnexions((uint)o,ref yz_cpt_yc,ref connexionx,ref connexiony,ref technology);
	      int zh_cpt_st=getintproperty(o, asiobj.TYPE);  // ASiSubtype
	      if(zh_cpt_st>=0 && zh_cpt_st<=4)
	       addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_ECPT,o,yz_cpt_yc,connexionx,connexiony,2u,false);
	      Array.Copy(BitConverter.GetBytes((double)zh_cpt_st),0,ByteBuffer_e,ooky,8); ooky+=8;  // this is the type
	      Array.Copy(BitConverter.GetBytes((double)getintproperty(o,1342177281)),0,ByteBuffer_e,ooky,8); ooky+=8;
	      if(ooky!=bytescounts[yocheck++])
	       {
		Debug.LogError("Error #4482110");
		return -1;
	       }
	      break;
	     case 2147483671:
	      uint yz_comp4bits_yc=0;
	      getmatrixconnexions((uint)o,ref yz_comp4bits_yc,ref connexionx,ref connexiony,ref technology);

	      addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_ERCOMP4BITS,o,yz_comp4bits_yc,connexionx,connexiony,1u,false);
	      Array.Copy(BitConverter.GetBytes((double)getintproperty(o,asiobj.TYPE)),0,ByteBuffer_e,ooky,8); ooky+=8;

	      if(ooky!=bytescounts[yocheck++])
	       {
		Debug.LogError("Error #104523");
		return -1;
	       }
	      break;
	     case 2147483672:
	      uint yz_flopflop=0;
	      getmatrixconnexions((uint)o,ref yz_flopflop,ref connexionx,ref connexiony,ref technology);

	      int flipfloptype=getintproperty(o, asiobj.TYPE /* numtype*/ );

	      addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_EFLIPFLOP,o,yz_flopflop,connexionx,connexiony,1u,false);
	      Array.Copy(BitConverter.GetBytes((double)flipfloptype),0,ByteBuffer_e,ooky,8); ooky+=8;

	      if(ooky!=bytescounts[yocheck++])
	       {
		Debug.LogError("Error #441850");
		return -1;
	       }
	      break;
	     case 2147483674:
	      uint yz_hor=0;
	      getmatrixconnexions((uint)o,ref yz_hor,ref connexionx,ref connexiony,ref technology);

	      int yz_hor_type=getintproperty(o, asiobj.TYPE /* type*/ );

	      addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_EHORLOGE,o,yz_hor,connexionx,connexiony,2u,false);
	      Array.Copy(BitConverter.GetBytes((double)yz_hor_type),0,ByteBuffer_e,ooky,8); ooky+=8;
	      Array.Copy(BitConverter.GetBytes((double)getintproperty(o, 1342177281 /* period*/)),0,ByteBuffer_e,ooky,8); ooky+=8;

	      if(ooky!=bytescounts[yocheck++])
	       {
		Debug.LogError("Error #481850");
		return -1;
	       }
	      break;
	     case 2147483675:
	      uint yz_logic=0;
	      getmatrixconnexions((uint)o,ref yz_logic,ref connexionx,ref connexiony,ref technology);

	      int yz_logic_type=getintproperty(o, asiobj.TYPE /* type*/ );

	      addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_ELOGIC,o,yz_logic,connexionx,connexiony,2u,false);
	      Array.Copy(BitConverter.GetBytes((double)yz_logic_type),0,ByteBuffer_e,ooky,8); ooky+=8;
	      Array.Copy(BitConverter.GetBytes((double)getintproperty(o, 1342177281 /* nb inputs*/)),0,ByteBuffer_e,ooky,8); ooky+=8;

	      if(ooky!=bytescounts[yocheck++])
	       {
		Debug.LogError("Error #551850");
		return -1;
	       }
	      break;
	     default:
	      break;  // no yobject
	    } // end switch
	  } // end loop for command blocks


	 for(o=0;o<maxo;o++)
	  {
	   int tmpint=getintproperty(o,asiobj.NPARAM);    // ASiCmd
	   if(tmpint!=-2147483637)
	    continue;

	   int cmdpostype=0;
	   cmdpostype=getintproperty(o,asiobj.TYPE);  // ASiSubtype
	   int nvalues=1;
	   nvalues=getintproperty(o,1342177281);  // ASiCmdNact
	   if(nvalues<1) nvalues=1;
	   if(nvalues>128) nvalues=128;

	   string contactname=getstrproperty(o,asiobj.SYMBOL);
	   int linkednet=-1;
	   if(contactname!=null && contactname!="")
	    {
	     for(int k=0;k<maxo;k++)
	      {
	       if(getintproperty(k,asiobj.NPARAM)==-2147483640)
		{
		 string kname=getstrproperty(k,asiobj.SYMBOL);
		 if(kname!=null && kname==contactname)
		  linkednet=(int)unics_e[k];
		}
	      }
	    }

	   uint nettype;
	   if(reason==0)  // new value created from mixint
	    { nettype=unic_e; unics_e[o]=nettype; }
	   else  // mixint should use the old value to avoid corruption of simulation values !
	    nettype=unics_e[o];

	   Array.Copy(BitConverter.GetBytes(1u),0,ByteBuffer_e,ooky,4); ooky+=4;
	   Array.Copy(BitConverter.GetBytes(Y_ECONTACT),0,ByteBuffer_e,ooky,4); ooky+=4;
	   Array.Copy(BitConverter.GetBytes((uint)o),0,ByteBuffer_e,ooky,4); ooky+=4;
	   Array.Copy(BitConverter.GetBytes(nettype&0x7FFFFFFF),0,ByteBuffer_e,ooky,4); ooky+=4;

	   uint contact_yc=0;
	   getmatrixconnexions((uint)o,ref contact_yc,ref connexionx,ref connexiony,ref technology);

	   bool threepoints=(cmdpostype<=25 && ((uint)(cmdpostype-12)<=1 || cmdpostype==24 || cmdpostype==25))
	                    || (cmdpostype>=28 && cmdpostype<=32) || cmdpostype==43;
	   int npoints;
	   if(threepoints)
	    {
	     Array.Copy(BitConverter.GetBytes((uint)(nvalues*3)),0,ByteBuffer_e,ooky,4); ooky+=4;
	     npoints=3;
	    }
	   else
	    {
	     Array.Copy(BitConverter.GetBytes((uint)(nvalues*2)),0,ByteBuffer_e,ooky,4); ooky+=4;
	     npoints=nvalues*2;
	    }
	   for(int k=0;k<npoints;k++)
	    {
	     Array.Copy(BitConverter.GetBytes((int)connexionx[k]),0,ByteBuffer_e,ooky,4); ooky+=4;
	     Array.Copy(BitConverter.GetBytes((int)connexiony[k]),0,ByteBuffer_e,ooky,4); ooky+=4;
	    }

	   Array.Copy(BitConverter.GetBytes(5u),0,ByteBuffer_e,ooky,4); ooky+=4;
	   if(reason==0) unic_e++;

	   Array.Copy(BitConverter.GetBytes((double)linkednet),0,ByteBuffer_e,ooky,8); ooky+=8;
	   Array.Copy(BitConverter.GetBytes((double)nvalues),0,ByteBuffer_e,ooky,8); ooky+=8;
	   Array.Copy(BitConverter.GetBytes((double)getintproperty(o, asiobj.TYPE)),0,ByteBuffer_e,ooky,8); ooky+=8;  // start position
	   Array.Copy(BitConverter.GetBytes(getdoubleproperty(o, 1342177282)),0,ByteBuffer_e,ooky,8); ooky+=8;  // final position
	   Array.Copy(BitConverter.GetBytes((double)getintproperty(o, 1342177283)),0,ByteBuffer_e,ooky,8); ooky+=8;  // value mode
	   if(ooky!=bytescounts[yocheck++]) { Debug.LogError("Error #9"); return -1; }
	  } // end loop for contacts


	 for(o=0;o<maxo;o++)
	  {
	   int tmpint=getintproperty(o,asiobj.NPARAM);    // ASiCmd
	   if((tmpint&0x40000000)==0)
	    continue;

	   uint property=(uint)tmpint;

	   switch(property)
	    {
	     case 3221225486:
	      uint lk_yc=0;
	      getmatrixconnexions((uint)o,ref lk_yc,ref connexionx,ref connexiony,ref technology);
	      asiobjs[o].run___(0,ref matrixin,ref matrixout,ref matrixwrite);
	      // each point joined to a linked object of one point of the same kind is a wire to it
	      for(int k=0;k<lk_yc;k++)
	       {
	        if(technology[k]==ASI_TECHNOLOGY_ELEC && matrixwrite[k]==9)
		 {
		  for(int k2=0;k2<MAXVLINKEDOBJECTS;k2++)
		   {
		    int index=getintproperty(o,(uint)(0x601+k2));  // ASiNumLinkedObject
		    if(index<0 || index>=GetObjectNumber()) continue;
		    uint lk2_yc=0;
		    getmatrixconnexions((uint)index,ref lk2_yc,ref connexionx2,ref connexiony2,ref technology2);
		    if(lk2_yc==1 && technology2[0]==technology[0])
		     addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_EWIRE,o,connexionx[k],connexiony[k],connexionx2[0],connexiony2[0],0u,false);
		   }
		 }
	       }
	      if(ooky!=bytescounts[yocheck++]) { Debug.LogError("Error #14"); return -1; }
	      continue;
	     case 3221225489:
	      int swstype=getintproperty(o,1342177318);  // ASiType
	      int swsupstyle=getintproperty(o,1342177317);  // ASiTypeSup
	      int sw_co0=getintproperty(o,1342177297);  // ASiConnexionCO0
	      int sw_co1=getintproperty(o,1342177298);  // ASiConnexionCO1
	      int sw_co2=getintproperty(o,1342177299);  // ASiConnexionCO2
	      int sw_co3=getintproperty(o,1342177300);  // ASiConnexionCO3
	      int sw_cs0=getintproperty(o,1342177313);  // ASiConnexionCS0
	      int sw_cs1=getintproperty(o,1342177314);  // ASiConnexionCS1
	      int sw_cs2=getintproperty(o,1342177315);  // ASiConnexionCS2
	      int sw_cs3=getintproperty(o,1342177332);  // ASiConnexionCS3

	      uint sw_yc=0;
	      getmatrixconnexions((uint)o,ref sw_yc,ref connexionx,ref connexiony,ref technology);
	      int[] sw_co={ sw_co0, sw_co1, sw_co2, sw_co3 };
	      int[] sw_cs={ sw_cs0, sw_cs1, sw_cs2, sw_cs3 };
	      for(int k=0;k<4;k++)
	       {
		int cs=sw_cs[k];
		if(swstype!=0)
		 {
		  if(sw_co[k]==3)
		   {
		    addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_EVALDRVANA,o,
		            connexionx[cs],connexiony[cs],
		            connexionx[cs+1],connexiony[cs+1],
		            2u,false);
		    Array.Copy(BitConverter.GetBytes((double)k),0,ByteBuffer_e,ooky,8); ooky+=8;  // driver
		    Array.Copy(BitConverter.GetBytes((double)swsupstyle),0,ByteBuffer_e,ooky,8); ooky+=8;
		   }
		 }
		else if(sw_co[k]==ASI_DDRIVE_ELECDIRECTPLUG) // electrical connect
		 {
		  addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_EVALDRVANA,o,
		          connexionx[cs],connexiony[cs],
		          connexionx[cs+1],connexiony[cs+1],
		          1u,false);
		  Array.Copy(BitConverter.GetBytes((double)k),0,ByteBuffer_e,ooky,8); ooky+=8;  // driver
		 }
	       }
	      if(ooky!=bytescounts[yocheck++]) { Debug.LogError("Error #987855"); return -1; }
	      continue;
	     case 3221225490:
	      uint in_yc=0;
	      getmatrixconnexions((uint)o,ref in_yc,ref connexionx,ref connexiony,ref technology);
	      int sub=getintproperty(o,asiobj.TYPE);  // ASiSubtype
	      switch(sub)
	       {
		case 0:
		case 2:
		case 3:
		case 6:
		 addyo_e(reason,o,ref ByteBuffer_e,ref ooky,ElementDcVoltage,o,1u,connexionx,connexiony,1u,false);
		 Array.Copy(BitConverter.GetBytes(sub==3 ? 24.0 : 0.0),0,ByteBuffer_e,ooky,8); ooky+=8;
		 break;
		case 1:
		case 7:
		 addyo_e(reason,o,ref ByteBuffer_e,ref ooky,ElementInput,o,1u,connexionx,connexiony,0u,false);
		 break;
		case 5:
		 string planevalref=getstrproperty(o,1177);
		 int vss=-1;
		 // search the file object with this name
		 for(int k=0;k<maxo;k++)
		  {
		   if(planevalref!=null && planevalref!="" && getintproperty(k,asiobj.NPARAM)==-1073741806 && getstrproperty(k,asiobj.SYMBOL)==planevalref)
		    vss=k;
		  }
		 addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_ECON,o,1u,connexionx,connexiony,2u,false);
		 Array.Copy(BitConverter.GetBytes((double)sub),0,ByteBuffer_e,ooky,8); ooky+=8;
		 Array.Copy(BitConverter.GetBytes((double)vss),0,ByteBuffer_e,ooky,8); ooky+=8;
		 if(vss!=-1)
		  {
		   uint ref_yc=0;
		   getmatrixconnexions((uint)vss,ref ref_yc,ref connexionx2,ref connexiony2,ref technology2);
		   connexionx[1]=connexionx2[0];
		   connexiony[1]=connexiony2[0];
		   addyo_e(reason,o,ref ByteBuffer_e,ref ooky,ElementResistor,o,2u,connexionx,connexiony,1u,false);
		   Array.Copy(BitConverter.GetBytes(1e8),0,ByteBuffer_e,ooky,8); ooky+=8;
		  }
		 break;
	       } // end switch

	      if(ooky!=bytescounts[yocheck++]) { Debug.LogError("Error #9"); return -1; }
	      continue;
	     case 3221225497:
	      uint detect_yc=0;
	      getmatrixconnexions((uint)o,ref detect_yc,ref connexionx,ref connexiony,ref technology);
	      int detect_st=getintproperty(o,asiobj.TYPE);  // ASiSubtype
	      addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_EDETECT,o,detect_yc,connexionx,connexiony,1u,false);
	      Array.Copy(BitConverter.GetBytes((double)detect_st),0,ByteBuffer_e,ooky,8); ooky+=8;
	      if(ooky!=bytescounts[yocheck++]) { Debug.LogError("Error #9924"); return -1; }
	      continue;
	     case 3221225500:
	      uint sensor_yc=0;
	      getmatrixconnexions((uint)o,ref sensor_yc,ref connexionx,ref connexiony,ref technology);
	      int sensor_st=getintproperty(o,asiobj.TYPE);  // ASiSubtype
	      addyo_e(reason,o,ref ByteBuffer_e,ref ooky,Y_ESENSOR,o,sensor_yc,connexionx,connexiony,1u,false);
	      Array.Copy(BitConverter.GetBytes((double)sensor_st),0,ByteBuffer_e,ooky,8); ooky+=8;
	      if(ooky!=bytescounts[yocheck++]) { Debug.LogError("Error #65184"); return -1; }
	      continue;
	     default:
	      continue;
	    } // end switch
	  } // end loop for element blocks


	 if(ooky!=bytescount) { Debug.LogError("inityengine-e error #100"); return -100; }


	 writepipeclient_e((uint)ooky,ByteBuffer_e);    // write the bytes from C#

	 yphase_e=1;
	 return 0;
	}
    }
}
