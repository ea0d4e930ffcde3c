using System.IO;
using lorvenor;
using Xunit;

// Links drawn as the start drives loop: a press on one connection point, then on another.
public class LinkTests
{
    // Parts by .aco name and model, each put at a grid position.
    internal static scene Parts(params (string aco, uint model, int x, int y)[] parts)
    {
        scene s = new scene();
        asi a = s.main.asi;
        for (int i = 0; i < parts.Length; i++)
        {
            s.command("add " + parts[i].aco);
            a.SetObjectPos((uint)i, parts[i].x, parts[i].y, 0);
            a.asiobjs[i].setconf___(parts[i].model, null);
            a.asiobjs[i].init___();
        }
        return s;
    }

    // Presses the pointer on each point in turn, (x, y) in pointer units.
    static void Draw(scene s, params (int x, int y)[] points)
    {
        foreach (var p in points)
        {
            s.command($"pointer {p.x} {p.y} L");
            s.command($"pointer {p.x} {p.y}");
        }
    }

    static string Line(scene s, int o) => s.report().Split('\n')[o].Trim();

    [Fact]
    public void ALinkBetweenTwoPointsTakesTheirTechnologyPlaceAndLength()
    {
        // Pneumatic transformers side by side, fans (hydraulic) one above the other, flip-flops
        // (electrical) side by side.
        scene s = Parts(("transfo.aco", 2, 0, 0), ("transfo.aco", 2, 20, 0),
                        ("ventilateur.aco", 0, 0, 10), ("ventilateur.aco", 0, 0, 20),
                        ("ff.aco", 0, 30, 10), ("ff.aco", 0, 45, 10));
        Draw(s, (80, 20), (200, 20));
        Draw(s, (0, 130), (0, 210));
        Draw(s, (360, 110), (450, 110));
        Assert.Equal("6 PneuLinkH pos 8,2 rot 0 size 120x0 model -", Line(s, 6));
        Assert.Equal("7 HydraulicLinkV pos 0,13 rot 0 size 0x80 model -", Line(s, 7));
        Assert.Equal("8 asi_linkhelec pos 36,11 rot 0 size 90x0 model -", Line(s, 8));
    }

    [Fact]
    public void InRunModeAPneumaticLinkCarriesAValueFromOneEndToTheOther()
    {
        scene s = Parts(("transfo.aco", 2, 0, 0), ("transfo.aco", 2, 20, 0));
        Draw(s, (80, 20), (200, 20));
        s.framems = 60;
        asi.setdefunit___(asi.ASI_TECHNOLOGY_PNEU, asi.ASI_PUNIT_BAR);
        s.command("click run");
        s.command("frames 5");
        // The first transformer puts its 1 000 000 on its outlet; the second one's inlet, at
        // the link's far end, writes nothing.
        s.command("pointer 200 20");
        Assert.EndsWith("probe 10000 bar", s.report());
    }

    [Fact]
    public void RunModeTellsTheEngineOfHydraulicAndElectricalLinksAsWires()
    {
        scene s = Parts(("ventilateur.aco", 0, 0, 10), ("ventilateur.aco", 0, 0, 20), ("ff.aco", 0, 30, 10), ("ff.aco", 0, 45, 10));
        Draw(s, (0, 130), (0, 210));
        Draw(s, (360, 110), (450, 110));
        s.command("click run");
        // (record type, object): 2 is the hydraulic wire, 3 the electrical one.
        Assert.Contains((2u, 4u), EngineTests.Records(asi.toyengine[..(int)asi.toyenginelen]).ConvertAll(r => (r.Item1, r.Item2)));
        Assert.Contains((3u, 5u), EngineTests.Records(asi.toyengine_e[..(int)asi.toyenginelen_e]).ConvertAll(r => (r.Item1, r.Item2)));
    }

    [Fact]
    public void ASavedAndReopenedDiagramKeepsItsLinks()
    {
        string f = Path.GetTempFileName();
        scene a = Parts(("transfo.aco", 2, 0, 0), ("transfo.aco", 2, 20, 0), ("ventilateur.aco", 0, 0, 10), ("ventilateur.aco", 0, 0, 20));
        Draw(a, (80, 20), (200, 20));
        Draw(a, (0, 130), (0, 210));
        a.command("save " + f);
        scene b = new scene();
        b.command("open " + f);
        b.command("pointer 400 400");
        Assert.Equal(a.report(), b.report());
        File.Delete(f);
    }
}
