using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using lorvenor;
using Xunit;

// The electrical parts (coil, contact, motor, input) as the start drives them: placed, run, told
// by values answers in the engine's form.
public class ElectricalTests
{
    readonly StringWriter err = new StringWriter();

    // Parts by .aco name, model and symbol, each put at a grid position.
    scene Parts(params (string aco, uint model, string symbol, int x, int y)[] parts)
    {
        Console.SetError(err);
        scene s = new scene();
        asi a = s.main.asi;
        for (int i = 0; i < parts.Length; i++)
        {
            s.command("add " + parts[i].aco);
            a.SetObjectPos((uint)i, parts[i].x, parts[i].y, 0);
            a.asiobjs[i].setconf___(parts[i].model, null);
            a.asiobjs[i].setproperties___(asi.asiobj.SYMBOL, asiproperties.stocs(parts[i].symbol, 512));
            a.asiobjs[i].init___();
        }
        return s;
    }

    // A values answer of the _e channel for some objects, each with its values.
    static void Answer(params (uint obj, double[] values)[] objs)
    {
        asi.fromyengine_e = EngineTests.ValuesAnswer(objs);
        asi.fromyenginelen_e = (uint)asi.fromyengine_e.Length;
    }

    // Run mode, past the frames that hold back the running-state layers, with the engine's init
    // acknowledged; the records of the _e init frame.
    static List<(uint type, uint obj, uint id, (int, int)[] pts, double[] values)> Run(scene s)
    {
        s.command("click run");
        var r = EngineTests.Records(asi.toyengine_e[..(int)asi.toyenginelen_e]);
        s.command("frames 20");
        s.framems = 60;
        s.command("frames 2");
        return r;
    }

    // The pens of what a part's running-state layer shows.
    static string Pens(scene s, int o) => string.Join(" ", s.main.asi.asiobjs[o].d2dvisudrawstatic.shown.ConvertAll(i => i.pen.r > 0 ? "true" : "false"));

    [Fact]
    public void RunModeTellsTheEngineOfEachPartByItsRecord()
    {
        var r = Run(Parts(("coil.aco", 0, "K1", 0, 0), ("contact.aco", 1, "K1", 10, 0), ("contact.aco", 0, "K9", 20, 0),
                          ("mot.aco", 0, "", 30, 0), ("mot.aco", 1, "", 40, 0), ("input.aco", 0, "", 50, 0)));
        Assert.Equal("", err.ToString());
        // Command blocks in object order, then the contacts, then the elements.
        Assert.Equal(new[] { (4u, 0u, 2), (8u, 3u, 3), (8u, 4u, 2), (5u, 1u, 2), (5u, 2u, 2), (10u, 5u, 1) }, r.ConvertAll(x => (x.type, x.obj, x.pts.Length)));
        // The coil: plain (subtype 0), no value, no other coil named. The contacts: the coil
        // they bear the name of (none for K9), one pole, start and final position, value mode.
        Assert.Equal(new[] { 0.0, 0, -1 }, r[0].values);
        Assert.Equal(new[] { r[0].id, 1.0, 1, 0, 0 }, r[3].values);
        Assert.Equal(new[] { -1.0, 1, 0, 1, 0 }, r[4].values);
        // The motors: subtype, voltage and speed.
        Assert.Equal(new[] { 0.0, 220, 1500 }, r[1].values);
        Assert.Equal(new[] { 1.0, 220, 1500 }, r[2].values);
        Assert.Empty(r[5].values);
    }

    [Fact]
    public void ACoilsStateReachesTheContactsThatBearItsSymbol()
    {
        scene s = Parts(("coil.aco", 0, "K1", 0, 0), ("contact.aco", 0, "K1", 10, 0), ("contact.aco", 1, "k1", 20, 0), ("contact.aco", 0, "K2", 30, 0));
        Run(s);
        Assert.Equal("false false true false", string.Join(" ", Enumerable.Range(0, 4).Select(o => Pens(s, o))));
        Answer((0, new[] { 0.2, 24.0, 0.0 }));
        s.command("frames 2");
        // Energised: the open contact closes, the closed one opens (the symbol knows no case),
        // the one of another coil stays.
        Assert.Equal("true true false false", string.Join(" ", Enumerable.Range(0, 4).Select(o => Pens(s, o))));
        Answer((0, new[] { 0.0, 24.0, 24.0 }));
        s.command("frames 2");
        Assert.Equal("false false true false", string.Join(" ", Enumerable.Range(0, 4).Select(o => Pens(s, o))));
    }

    [Fact]
    public void AContactFollowsADriveThatWritesItsSymbol()
    {
        // A switch (miscelec model 0) writes its symbol when clicked.
        scene s = Parts(("miscelec.aco", 0, "S1", 0, 0), ("contact.aco", 0, "S1", 10, 0));
        Run(s);
        s.command("pointer 15 15 L");
        s.command("pointer 15 15");
        s.command("frames 1");
        Assert.Equal("true", Pens(s, 1));
    }

    [Fact]
    public void AClickOnAnInputsBoxSwitchesItAndTellsTheEngine()
    {
        scene s = Parts(("input.aco", 0, "", 10, 10));
        uint id = Run(s)[0].id;
        var D = ((asi_inpu)s.main.asi.asiobjs[0]).D;
        s.command("pointer 110 110 L");
        s.main.asi.loop(110, 110, false, false);
        Assert.Equal(1, D.value___);
        // The fast event: the input's element, property 0, the new state.
        byte[] ev = asi.toyenginefast_e;
        Assert.Equal((0x1111AB12u, id, 0u, 1.0), (BitConverter.ToUInt32(ev, 0), BitConverter.ToUInt32(ev, 12), BitConverter.ToUInt32(ev, 16), BitConverter.ToDouble(ev, 20)));
        s.command("pointer 110 110");
        s.command("frames 1");
        Assert.Equal("true", Pens(s, 0));
        // A click beside the box does nothing; one on it switches it off.
        s.command("pointer 126 110 L");
        s.command("pointer 126 110");
        Assert.Equal(1, D.value___);
        s.command("pointer 110 110 L");
        s.command("pointer 110 110");
        Assert.Equal(0, D.value___);
    }

    [Fact]
    public void AValuesAnswerIsShownByTheMotorAndTheCoil()
    {
        scene s = Parts(("coil.aco", 0, "", 0, 0), ("mot.aco", 0, "", 10, 0), ("mot.aco", 1, "", 20, 0));
        Run(s);
        Assert.Equal("false false false", string.Join(" ", Enumerable.Range(0, 3).Select(o => Pens(s, o))));
        // Value 0 is the measured one, the others the potentials of the points; the second motor
        // turns backwards.
        Answer((0, new[] { 0.5, 24.0, 0.0 }), (1, new[] { 1450.0, 220, -110, -110 }), (2, new[] { -300.0, 0, 24 }));
        s.command("frames 2");
        Assert.Equal("true true true", string.Join(" ", Enumerable.Range(0, 3).Select(o => Pens(s, o))));
        Assert.Equal(1450.0, ((Motor)s.main.asi.asiobjs[1]).D.value___);
    }

    [Fact]
    public void ASavedAndReopenedDiagramKeepsTheElectricalPartsAndTheirValues()
    {
        string f = Path.GetTempFileName();
        scene a = Parts(("coil.aco", 0, "K1", 0, 0), ("contact.aco", 1, "K1", 10, 0), ("mot.aco", 1, "", 20, 0), ("input.aco", 0, "", 30, 0),
                        ("alim24v.aco", 0, "", 0, 10), ("alim0v.aco", 0, "", 10, 10), ("aliml1.aco", 0, "", 20, 10), ("aliml2.aco", 0, "", 30, 10),
                        ("aliml3.aco", 0, "", 40, 10), ("alimn.aco", 0, "", 50, 10), ("alimv.aco", 0, "", 0, 20), ("light.aco", 0, "", 10, 20),
                        ("diode.aco", 0, "", 20, 20), ("connexion.aco", 0, "A", 30, 20), ("connexion.aco", 0, "", 40, 20));
        var m = ((Motor)a.main.asi.asiobjs[2]).D;
        (m.voltage___, m.speed___) = (24, 3000);
        ((asi_alimv)a.main.asi.asiobjs[10]).D.tension___ = 5;
        a.main.asi.asiobjs[14].setproperties___(1177, asiproperties.stocs("A", 512));
        a.command("pointer 400 400");
        a.command("save " + f);
        scene b = new scene();
        b.command("open " + f);
        b.command("pointer 400 400");
        Assert.Equal(a.report(), b.report());
        var o = b.main.asi.asiobjs;
        Assert.Equal(("K1", "K1", 1u), (asiproperties.cstos(((asi_coil)o[0]).D.symbol___), asiproperties.cstos(((asi_contact)o[1]).D.symbol___), ((asi_contact)o[1]).D.model___));
        Assert.Equal((1u, 24.0, 3000.0), (((Motor)o[2]).D.model___, ((Motor)o[2]).D.voltage___, ((Motor)o[2]).D.speed___));
        Assert.Equal(5.0, ((asi_alimv)o[10]).D.tension___);
        Assert.Equal(("A", "", "A"), (asiproperties.cstos(((asi_conn)o[13]).D.symbol___), asiproperties.cstos(((asi_conn)o[13]).D.refsymbol___), asiproperties.cstos(((asi_conn)o[14]).D.refsymbol___)));
        File.Delete(f);
    }

    [Fact]
    public void TheDriveShowsItsRatioAndTakesItsContactCount()
    {
        scene s = Parts(("miscelec.aco", 4, "", 0, 0));
        // The control terminals (points 3 and 4) carry 0 and 5 A, half the default range: 50 %.
        double[] matrixin = new double[128], matrixout = new double[128];
        int[] matrixwrite = new int[128];
        matrixin[4] = 5;
        s.main.asi.asiobjs[0].run___(0, ref matrixin, ref matrixout, ref matrixwrite);
        Run(s);
        Assert.Equal("50.0%", s.main.asi.asiobjs[0].d2dvisudrawstatic.shown[0].text);
        // The contact count the engine's record reads back.
        Assert.Equal(0, s.main.asi.setintproperty(0, 1342177281, 3));
        Assert.Equal(3, s.main.asi.getintproperty(0, 1342177281));
    }
}
