using System.Globalization;
using System.IO;
using System.Linq;
using lorvenor;
using Xunit;

// Pneumatic parts in run mode as the start drives it: parts placed so their points meet or joined
// by links drawn between points, the run button, frames, the probe (pressures in bar).
public class PneumaticTests
{
    readonly scene s = new scene { framems = 60 };
    asi A => s.main.asi;

    public PneumaticTests()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        asi.setdefunit___(asi.ASI_TECHNOLOGY_PNEU, asi.ASI_PUNIT_BAR);
    }

    // Adds a part by .aco name and model at a grid position; returns it.
    T Part<T>(string aco, int x, int y, uint model = 0) where T : asi.asiobj
    {
        int i = A.GetObjectNumber();
        s.command("add " + aco);
        A.SetObjectPos((uint)i, x, y, 0);
        A.asiobjs[i].setconf___(model, null);
        A.asiobjs[i].init___();
        return (T)A.asiobjs[i];
    }

    // A link drawn from one point to another, (x, y) in pointer units.
    void Link(int x1, int y1, int x2, int y2)
    {
        foreach (var (x, y) in new[] { (x1, y1), (x2, y2) })
        {
            s.command($"pointer {x} {y} L");
            s.command($"pointer {x} {y}");
        }
    }

    // The probe's text with the pointer on (x, y), buttons as given, after some frames there.
    string Probe(int x, int y, string held = "", int frames = 8)
    {
        s.command($"pointer {x} {y} {held}");
        s.command($"frames {frames}");
        s.command($"pointer {x} {y} {held}");
        string r = s.report();
        return r.Substring(r.LastIndexOf("probe ") + 6);
    }

    // A 3/2 valve pushed at its left end and sprung back, at 0,10: A at (80,100), P (70,140), R
    // (90,140); a supply's link to P; a single-acting cylinder's link from A; on R, a link to the
    // given part.
    PneumaticCylinder Circuit(string onr)
    {
        Part<PneumaticValve>("valve.aco", 0, 10, asi.ASI_VALVE_3CON2POS);
        var c = Part<PneumaticCylinder>("cylinder.aco", 7, 6, 1);
        Part<asi_alimpneu>("alimpneu.aco", 6, 16);
        Part<asi.asiobj>(onr, 8, 16);
        Link(80, 80, 80, 100);
        Link(70, 160, 70, 140);
        Link(90, 160, 90, 140);
        return c;
    }

    [Fact]
    public void AClickOnTheValvesButtonSendsTheRodOutAndItsReleaseLetsTheExhaustEmptyTheChamber()
    {
        var c = Circuit("exhaust.aco");
        s.command("click run");
        Assert.Equal("0.0000 bar", Probe(80, 100));
        // The probe is hidden while the button is held: the chamber's state is read instead. The
        // release empties the chamber through the exhaust and the spring brings the rod back.
        s.command("pointer 10 120 L");
        s.command("frames 8");
        Assert.Equal((1, 30), (c.D.etat1___, c.D.position___));
        Assert.Equal("0.0000 bar", Probe(80, 100));
        Assert.Equal(0, c.D.position___);
    }

    [Fact]
    public void APlugOnTheExhaustPortKeepsTheChamberFullAndTheRodOut()
    {
        // As above, but nothing vents the chamber on release.
        var c = Circuit("plug.aco");
        s.command("click run");
        s.command("pointer 10 120 L");
        s.command("frames 8");
        s.command("pointer 10 120");
        s.command("frames 8");
        Assert.Equal((1, 30), (c.D.etat1___, c.D.position___));
    }

    [Fact]
    public void ADetectorGivesItsSupplysPressureWhileTheRodEndTouchesIt()
    {
        Circuit("exhaust.aco");
        ((PneumaticValve)A.asiobjs[0]).D.drive1___ = asi.ASI_DDRIVE_LEVER;
        // Its roller at (162,66)-(170,74), where the rod's end comes past 20; a supply on its P.
        Part<PneumaticDetector>("detect.aco", 14, 5);
        Part<asi_alimpneu>("alimpneu.aco", 14, 9);
        // A motor elsewhere, whose mechanical point the detector asks for too.
        Part<asi_receptpneu>("recepteur.aco", 30, 30);
        s.command("click run");
        Assert.Equal("0.0000 bar", Probe(150, 50));
        foreach (string a in new[] { "6.00 bar", "0.0000 bar" })
        {
            s.command("pointer 10 120 L");
            Assert.Equal(a, Probe(150, 50));
        }
    }

    [Fact]
    public void TheRegulatorsOutletStaysAtItsSetting()
    {
        Part<asi_alimpneu>("alimpneu.aco", 0, 1);
        Part<PneumaticRegulator>("regul.aco", 1, 0);
        s.command("click run");
        Assert.Equal("3.00 bar", Probe(50, 10));
    }

    [Fact]
    public void TheManometerShowsTheDifferenceOfItsPorts()
    {
        Part<asi_manod>("manometrediff.aco", 0, 0);
        Part<asi_alimpneu>("alimpneu.aco", 0, 4);
        s.command("click run");
        s.command("frames 20");
        Assert.Contains(">6.00 bar</text>", s.svg());
    }

    [Fact]
    public void TheAccumulatorKeepsThePressureItWasFilledTo()
    {
        // A 2/2 valve between a supply, on its P, and the accumulator, linked to its A.
        Part<PneumaticValve>("valve.aco", 0, 10, asi.ASI_VALVE_2CON2POS);
        Part<asi_alimpneu>("alimpneu.aco", 7, 14);
        Part<asi_acup>("accumulateursp.aco", 7, 4);
        Link(80, 40, 80, 100);
        s.command("click run");
        s.command("pointer 10 120 L");
        s.command("frames 8");
        s.command("pointer 10 120");
        s.command("click stop");
        s.command("frames 1");
        s.command("click run");
        Assert.Equal("6.00 bar", Probe(80, 40));
    }

    [Fact]
    public void OrAndAndCheckValvesLetPressureByTheirRule()
    {
        // Each with a supply on its left port; the check valve at the bottom has it on its right.
        Part<PneumaticMisc>("miscpneu.aco", 1, 0, 0);
        Part<PneumaticMisc>("miscpneu.aco", 1, 5, 1);
        Part<PneumaticMisc>("miscpneu.aco", 1, 10, 2);
        Part<PneumaticMisc>("miscpneu.aco", 1, 15, 2);
        foreach (var (x, y) in new[] { (0, 1), (0, 6), (0, 11), (4, 16) })
            Part<asi_alimpneu>("alimpneu.aco", x, y);
        s.command("click run");
        Assert.Equal("6.00 bar", Probe(30, 0));
        Assert.Equal("0.0000 bar", Probe(30, 50));
        Assert.Equal("6.00 bar", Probe(50, 110));
        Assert.Equal("0.0000 bar", Probe(10, 160));
    }

    [Fact]
    public void AValveIsMovedByItsLeverItsPilotOrItsSymbol()
    {
        // Three 3/2 valves at 2,0, 2,10 and 2,20, a supply on each P and an exhaust on each R;
        // the second one's pilot port fed by a supply too.
        int[] drives = { asi.ASI_DDRIVE_LEVER, asi.ASI_DDRIVE_PNEU, asi.ASI_DDRIVE_ELEC };
        for (int i = 0; i < 3; i++)
        {
            var v = Part<PneumaticValve>("valve.aco", 2, 10 * i);
            v.D.drive1___ = drives[i];
            v.D.symbol1___ = asiproperties.stocs("Y1", 512);
            Part<asi_alimpneu>("alimpneu.aco", 8, 10 * i + 4);
            Part<asi_alimechap>("exhaust.aco", 10, 10 * i + 4);
        }
        Part<asi_alimpneu>("alimpneu.aco", 1, 12);
        asi.WriteASISymbol(asiproperties.stocs("Y1", 512), 0);
        s.command("click run");
        s.command("pointer 30 20 L");
        s.command("pointer 30 20");
        Assert.Equal("6.00 bar", Probe(100, 0));
        Assert.Equal("6.00 bar", Probe(100, 100));
        Assert.Equal("0.0000 bar", Probe(100, 200));
        asi.WriteASISymbol(asiproperties.stocs("Y1", 512), 1);
        Assert.Equal("6.00 bar", Probe(100, 200));
        s.command("pointer 30 20 L");
        s.command("pointer 30 20");
        Assert.Equal("0.0000 bar", Probe(100, 0));
    }

    // Opens the properties panel on the part at (x, y), as a user does (a click selects it, a
    // second one opens it), and types text in a row.
    void Type(int x, int y, int row, string text)
    {
        for (int i = 0; i < 2; i++)
        {
            s.command($"pointer {x} {y} L");
            s.command($"pointer {x} {y}");
            s.command("frames 2");
        }
        s.command($"type {row} {text}");
    }

    [Fact]
    public void ASavedAndReopenedDiagramKeepsEachPartWithItsValues()
    {
        string f = Path.GetTempFileName();
        Part<asi_alimpneu>("alimpneu.aco", 0, 0);
        Part<asi_alimechap>("exhaust.aco", 3, 0);
        Part<asi_alimobtur>("plug.aco", 6, 0);
        var c = Part<PneumaticCylinder>("cylinder.aco", 0, 5, 1);
        c.D.seuilpression___ = 150;
        c.D.position___ = 12;
        var v = Part<PneumaticValve>("valve.aco", 0, 10, asi.ASI_VALVE_5CON3POS);
        (v.D.drive1___, v.D.drive2___, v.D.symbol2___) = (asi.ASI_DDRIVE_PNEU, asi.ASI_DDRIVE_ELEC, asiproperties.stocs("Y2", 512));
        Part<PneumaticRegulator>("regul.aco", 0, 16);
        Part<PneumaticMisc>("miscpneu.aco", 5, 16, 1);
        Part<PneumaticDetector>("detect.aco", 10, 16);
        Part<asi_acup>("accumulateursp.aco", 14, 16).D.pression___ = 320;
        Part<asi_manod>("manometrediff.aco", 17, 16);
        // The supply's pressure and the regulator's setting typed in the panel, in bar.
        Type(10, 20, 0, "4.5");
        Type(20, 170, 0, "2.5");
        s.command("save " + f);
        scene b = new scene();
        b.command("open " + f);
        File.Delete(f);
        // Each part's line: class, place, size and model.
        static string parts(scene x) => x.report().Replace(" selected", "").Split("\nprobe")[0].Split("\nrow")[0];
        Assert.Equal(parts(s), parts(b));
        var o = b.main.asi.asiobjs;
        Assert.Equal(450, ((asi_alimpneu)o[0]).D.pression___);
        Assert.Equal((150.0, 12), (((PneumaticCylinder)o[3]).D.seuilpression___, ((PneumaticCylinder)o[3]).D.position___));
        var d = ((PneumaticValve)o[4]).D;
        Assert.Equal((asi.ASI_DDRIVE_PNEU, asi.ASI_DDRIVE_ELEC, "Y2"), (d.drive1___, d.drive2___, asiproperties.cstos(d.symbol2___)));
        Assert.Equal(25000, ((PneumaticRegulator)o[5]).D.pression___);
        Assert.Equal(320, ((asi_acup)o[8]).D.pression___);
    }

    [Fact]
    public void TheShutOffValveReadsItsSecondPortAndItsHandleIsZoneOne()
    {
        // A supply on the valve's right port, (40,10); nothing on its left one.
        var v = Part<asi_vannepneu>("vanne.aco", 0, 0);
        Part<asi_alimpneu>("alimpneu.aco", 3, 1);
        s.command("click run");
        s.command("frames 4");
        Assert.Equal((0, 1), (v.D.etat1___, v.D.etat2___));
        // A press on the handle reaches the valve with the handle's id.
        s.command("pointer 20 5 L");
        s.command("pointer 20 5");
        Assert.Equal(0, v.D.etatvanne);
        Assert.Equal(1, typeof(asi).GetField("clickedzone", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(A));
    }

    [Fact]
    public void TheBellowsAreDrawnWhereTheyAreWhileTheyFillAndEmpty()
    {
        // Bellows (the receiver's model 4) with a supply on their port, (30,10), emptied later.
        var r = Part<asi_receptpneu>("recepteur.aco", 0, 2, 4);
        var p = Part<asi_alimpneu>("alimpneu.aco", 2, 1);
        s.command("click run");
        // Each frame draws the upper plate at 20 + the position the steps of the frame before left.
        for (int k = 0; k < 12; k++)
        {
            if (k == 6) p.D.pression___ = 0;
            uint at = r.D.position___;
            s.command("frames 1");
            Assert.Equal(20 + at, r.d2ddrawstatic.shown.Where(i => i.kind == "line" && i.p[2] == 60).ElementAt(1).p[1]);
        }
        Assert.Equal(0u, r.D.position___);
    }
}
