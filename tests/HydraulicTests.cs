using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using lorvenor;
using Xunit;

// The hydraulic library parts in run mode as the start drives it: the records of the engine's
// init frame, the valve's drive, a values answer, the detector and the rod, save and reopen.
public class HydraulicTests
{
    readonly StringWriter err = new StringWriter();

    // Parts by .aco name and model, each put at a grid position, by LinkTests' helper.
    scene Parts(params (string aco, uint model, int x, int y)[] parts)
    {
        Console.SetError(err);
        scene s = LinkTests.Parts(parts);
        s.framems = 60;
        return s;
    }

    static readonly (string, uint, int, int)[] all = { ("alimhydr.aco", 0, 0, 0), ("exhausthydr.aco", 0, 10, 0), ("cylinderhydr.aco", 0, 0, 10),
        ("valvehydr.aco", 0, 20, 0), ("mischydr.aco", 0, 30, 0), ("mischydr.aco", 1, 40, 0), ("regulhydr.aco", 0, 50, 0),
        ("accumulateursh.aco", 0, 60, 0), ("detecthydr.aco", 0, 9, 11) };

    static T D<T>(scene s, int o) => (T)s.main.asi.asiobjs[o].getD();

    static void Answer(byte[] b)
    {
        asi.fromyengine = b;
        asi.fromyenginelen = (uint)b.Length;
    }

    // One run of the simulation between frames: the frames it queued on the plain channel.
    static List<(uint tag, uint id, double value)> Run(asi a)
    {
        Thread.Sleep(60);
        a.run();
        return Sent();
    }

    static List<(uint tag, uint id, double value)> Sent()
    {
        byte[] b = asi.toyengine == null ? new byte[0] : asi.toyengine[..(int)asi.toyenginelen];
        var l = new List<(uint, uint, double)>();
        for (int p = 0; p < b.Length; p += (int)BitConverter.ToUInt32(b, p + 4))
            l.Add((BitConverter.ToUInt32(b, p), BitConverter.ToUInt32(b, p + 12), b.Length >= p + 28 ? BitConverter.ToDouble(b, p + 20) : 0));
        return l;
    }

    [Fact]
    public void EachPartAddsItsRecordToTheInitFrame()
    {
        scene s = Parts(all);
        s.command("click run");
        var r = EngineTests.Records(asi.toyengine[..(int)asi.toyenginelen]);
        // Simple kinds first, in object order, then the detector (0xC... kind). Supply: reservoir
        // and source; tank: reservoir; cylinder; valve; check valve; throttle (resistor);
        // regulator; accumulator (source); detector (pressure reducer).
        Assert.Equal(new[] { (1u, 0u), (0u, 0u), (1u, 1u), (4u, 2u), (10u, 3u), (7u, 4u), (3u, 5u), (9u, 6u), (0u, 7u), (6u, 8u) }, r.ConvertAll(x => (x.type, x.obj)));
        // Supply: flow, pressure (100 bar) / 1000; throttle: resistance; regulator: subtype, set
        // pressure; accumulator: volume, precharge (50 bar) / 10000; detector: 0, its drive.
        Assert.Equal(new[] { 10, 10.0 }, r[1].values);
        Assert.Equal(new[] { 100.0 }, r[6].values);
        Assert.Equal(new[] { 11, 500000.0 }, r[7].values);
        Assert.Equal(new[] { 1, 0.5 }, r[8].values);
        Assert.Equal(new[] { 0, (double)asi.ASI_DDRIVE_MSENSOR }, r[9].values);
        Assert.Equal("", err.ToString());
    }

    [Fact]
    public void TheValveIsSwitchedByItsDriveAndTellsTheEngine()
    {
        // A lever valve and a push-button one, pressed and let go on their bodies.
        scene s = Parts(("valvehydr.aco", 0, 0, 0), ("valvehydr.aco", 1, 10, 0));
        asi a = s.main.asi;
        s.command("click run");
        var ids = EngineTests.Records(asi.toyengine[..(int)asi.toyenginelen]).ConvertAll(r => r.Item3);
        s.command("frames 2");
        foreach (int o in new[] { 0, 1 })
        {
            var v = D<asi_valvehydr.datas>(s, o);
            a.loop(100 * o + 25, 20, true, false);
            Assert.Equal(1, v.position___);
            Assert.Equal(new[] { (0x1111AB12u, ids[o], 1.0) }, Sent());
            // The lever stays thrown; the button's spring closes its valve and tells the engine.
            a.loop(100 * o + 25, 20, false, false);
            Assert.Equal(o == 0 ? (1, 1) : (0, 2), (v.position___, Sent().Count));
            Assert.Equal((0x1111AB12u, ids[o], (double)v.position___), Sent()[^1]);
            s.command("frames 1");
        }
    }

    [Fact]
    public void AValuesAnswerMovesTheCylinderAndIsShownByTheOthers()
    {
        scene s = Parts(all);
        s.command("click run");
        s.command("frames 2");
        // Cylinder: position (half the stroke), second value; valve, regulator, detector: the
        // measured value, then port 1 pressurised, port 2 not; accumulator: the two ports; check
        // valve: its ports, the right one above the left, which seats the ball.
        Answer(EngineTests.ValuesAnswer((2, new[] { 5000, 1.5 }), (3, new[] { 0, 2.0, 0 }), (6, new[] { 3.5, 2.0, 0, 0 }),
            (8, new[] { 0, 2.0, 0 }), (7, new[] { 2.0, 0 }), (4, new[] { 0, 0, 0.02 })));
        s.command("frames 1");
        var c = D<HydraulicCylinder.datas>(s, 2);
        Assert.Equal((5000.0, 1.5), (c.position___, c.value2___));
        Assert.Equal((1, 0), (D<asi_valvehydr.datas>(s, 3).etat1___, D<asi_valvehydr.datas>(s, 3).etat2___));
        var r = D<HydraulicRegulator.datas>(s, 6);
        Assert.Equal((3.5, 1, 0), (r.measure___, r.etat1___, r.etat2___));
        Assert.Equal((1, 0), (D<asi_dethydr.datas>(s, 8).etat1___, D<asi_dethydr.datas>(s, 8).etat2___));
        Assert.Equal((1, 0), (D<HydraulicAccumulator.datas>(s, 7).etat1___, D<HydraulicAccumulator.datas>(s, 7).etat2___));
        var m = D<asi_mischydr.datas>(s, 4);
        Assert.Equal((0, 1, 1), (m.etat1___, m.etat2___, m.closed___));
        // Drawn: the piston half way (x 25) with its rod, the values as text (the running state's
        // layer is drawn from the 19th frame of run mode on).
        s.framems = 0;
        s.command("frames 20");
        string svg = s.svg();
        Assert.Contains("<rect x=\"25\" y=\"8\" width=\"60\" height=\"4\"", svg);
        Assert.Contains(">1.50</text>", svg);
        Assert.Contains(">3.50</text>", svg);
    }

    [Fact]
    public void TheDetectorSeesTheRodAndTellsTheEngine()
    {
        // The detector's roller is where the rod's end comes when the rod is out.
        scene s = Parts(("cylinderhydr.aco", 0, 0, 10), ("detecthydr.aco", 0, 9, 11));
        asi a = s.main.asi;
        s.command("click run");
        uint id = EngineTests.Records(asi.toyengine[..(int)asi.toyenginelen])[1].Item3;
        s.command("frames 2");
        Assert.Equal(0, D<asi_dethydr.datas>(s, 1).value___);
        Answer(EngineTests.ValuesAnswer((0, new[] { 10000, 0.0 })));
        Assert.Contains((0x1111AB12u, id, 1.0), Run(a));
        Assert.Equal(1, D<asi_dethydr.datas>(s, 1).value___);
        Answer(EngineTests.ValuesAnswer((0, new[] { 0, 0.0 })));
        Assert.Contains((0x1111AB12u, id, 0.0), Run(a));
    }

    [Fact]
    public void ASavedAndReopenedDiagramKeepsEachPartWithItsValues()
    {
        string f = Path.GetTempFileName();
        scene s = Parts(all);
        // The supply's values typed in its panel (pressures in bar); the others' set in them.
        asi.setdefunit___(asi.ASI_TECHNOLOGY_HYDR, asi.ASI_PUNIT_BAR);
        s.command("pointer 5 5 L");
        s.command("pointer 5 5");
        s.command("pointer 5 5 L");
        s.command("pointer 5 5");
        s.command("frames 2");
        s.command("type 0 150");
        s.command("type 1 12.5");
        s.command("click validate");
        s.command("click close");
        D<asi_mischydr.datas>(s, 5).resistance___ = 250;
        D<HydraulicRegulator.datas>(s, 6).pressure___ = 123400;
        (D<HydraulicAccumulator.datas>(s, 7).pressure___, D<HydraulicAccumulator.datas>(s, 7).volume___) = (7000, 2.5);
        s.main.asi.asiobjs[3].setconf___(1, null);
        s.command("save " + f);
        scene b = new scene();
        b.command("open " + f);
        b.command("pointer 700 500");
        Assert.Equal(s.report().Replace(" selected", ""), b.report().Replace(" selected", ""));
        Assert.Equal((15000.0, 12.5), (D<asi_alimhydr.datas>(b, 0).pressure___, D<asi_alimhydr.datas>(b, 0).flow___));
        Assert.Equal((1u, 250.0), (D<asi_mischydr.datas>(b, 5).model___, D<asi_mischydr.datas>(b, 5).resistance___));
        Assert.Equal(123400.0, D<HydraulicRegulator.datas>(b, 6).pressure___);
        Assert.Equal((7000.0, 2.5), (D<HydraulicAccumulator.datas>(b, 7).pressure___, D<HydraulicAccumulator.datas>(b, 7).volume___));
        Assert.Equal(1u, D<asi_valvehydr.datas>(b, 3).model___);
        File.Delete(f);
    }

    [Fact]
    public void TheFanShowsItsStateAndItsBlockHoldsItsFirstValues()
    {
        // The block that the part gives the diagram when it is made.
        asi a = Parts().main.asi;
        var b = System.Runtime.InteropServices.Marshal.PtrToStructure<asi_hydrfan.datas>(a.acodata[Helpers.Add(a, "ventilateur.aco")]);
        Assert.Equal((asi.RGB(255, 0, 0), -1), (b.color___, b.etat1___));
        // The running state's layer (drawn from the 19th frame of run mode on), unknown at first,
        // then true once the engine gives the fan a pressure.
        scene s = Parts(("ventilateur.aco", 0, 0, 0));
        a = s.main.asi;
        s.framems = 0;
        s.command("click run");
        s.command("frames 20");
        var pens = () => string.Join(" ", a.asiobjs[0].d2dvisudrawstatic.shown.Select(i => $"{i.pen.r},{i.pen.g},{i.pen.b}").Distinct());
        Assert.Equal("128,128,128", pens());
        s.framems = 60;
        s.command("frames 2");
        Answer(EngineTests.ValuesAnswer((0, new[] { 0, 2.0, 0 })));
        s.command("frames 2");
        Assert.Equal("255,0,0", pens());
    }
}
