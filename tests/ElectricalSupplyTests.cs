using System;
using System.Collections.Generic;
using System.IO;
using lorvenor;
using Xunit;

// The supplies, light, diode and connection as the start drives them: parts placed, their values
// typed in the properties panel, run mode's _e init frame, a values answer.
public class ElectricalSupplyTests
{
    // Every part of the family at a grid position; the connections are 9 and 10.
    static readonly (string aco, int x, int y)[] all =
    {
        ("alim24v.aco", 0, 0), ("alim0v.aco", 0, 10), ("aliml1.aco", 10, 0), ("aliml2.aco", 10, 10),
        ("aliml3.aco", 20, 0), ("alimn.aco", 20, 10), ("alimv.aco", 30, 0), ("light.aco", 40, 0),
        ("diode.aco", 40, 10), ("connexion.aco", 50, 0), ("connexion.aco", 50, 10)
    };

    static scene Parts(params (string aco, int x, int y)[] parts)
    {
        scene s = new scene();
        for (int i = 0; i < parts.Length; i++)
        {
            s.command("add " + parts[i].aco);
            s.main.asi.SetObjectPos((uint)i, parts[i].x, parts[i].y, 0);
        }
        return s;
    }

    // Opens the panel on the part under (x, y) in pointer units, as PanelTests does, and types
    // the lines' rows.
    static void Panel(scene s, int x, int y, params string[] lines)
    {
        for (int i = 0; i < 2; i++)
        {
            s.command($"pointer {x} {y} L");
            s.command($"pointer {x} {y}");
            s.command("frames 2");
        }
        foreach (string l in lines)
            s.command(l);
        s.command("click validate");
    }

    // The adjustable supply at 5 V, the first connection named A, the second joined to it.
    static scene All()
    {
        scene s = Parts(all);
        Panel(s, 310, 5, "type 0 5");
        Panel(s, 515, 5, "type 0 A");
        Panel(s, 515, 105, "type 1 A");
        return s;
    }

    // Run mode's _e init frame for All(), record by record, with nothing logged on the way.
    static List<(uint type, uint obj, uint id, (int, int)[] pts, double[] values)> InitRecords()
    {
        var err = new StringWriter();
        Console.SetError(err);
        scene s = All();
        s.command("click run");
        var r = EngineTests.Records(asi.toyengine_e[..(int)asi.toyenginelen_e]);
        Assert.Equal("", err.ToString());
        return r;
    }

    [Fact]
    public void EachSupplyTheLightAndTheDiodeAddTheirRecordToTheElectricalInitFrame()
    {
        var r = InitRecords();
        // DC sources (0) at 24 V, 0 V, N at 0 V and the typed 5 V; AC phases (1) at 220 V with the
        // frequency and their phase; the light an output (6) of subtype 0; the diode (13).
        string f = " " + asi.YacFrequency + " ";
        var want = new (uint, uint, string)[]
        {
            (0, 0, "24"), (0, 1, "0"), (1, 2, "220" + f + "0"), (1, 3, "220" + f + "120"), (1, 4, "220" + f + "240"),
            (0, 5, "0"), (0, 6, "5"), (6, 7, "0 0"), (13, 8, "0")
        };
        Assert.Equal(want, r.GetRange(0, 9).ConvertAll(x => (x.type, x.obj, string.Join(" ", x.values))));
        Assert.Equal(new[] { (1, 2) }, r[0].pts);
        Assert.Equal(new[] { (40, 1), (44, 1) }, r[7].pts);
    }

    [Fact]
    public void AConnectionIsJoinedToTheOneBearingTheNameItIsGivenThroughAResistor()
    {
        var r = InitRecords();
        // Connections (16) with subtype 5 and the object bearing the joined name: none for A,
        // whose joined name is empty, A for the second, which adds a resistor (2) from its point
        // to A's.
        Assert.Equal(new (uint, uint, string)[] { (16, 9, "5 -1"), (16, 10, "5 9"), (2, 10, "100000000") },
                     r.GetRange(9, r.Count - 9).ConvertAll(x => (x.type, x.obj, string.Join(" ", x.values))));
        Assert.Equal(new[] { (50, 11), (50, 1) }, r[11].pts);
    }

    [Fact]
    public void TheLightShowsTheMeasuredValueOfAValuesAnswer()
    {
        scene s = Parts(("alim24v.aco", 0, 0), ("light.aco", 10, 0));
        s.framems = 60;
        s.command("click run");
        // The first 20 frames of run mode redraw everything but the running state.
        s.command("frames 20");
        var D = ((asi_light)s.main.asi.asiobjs[1]).D;
        Assert.Equal(-1, D.lit___);
        string lamp = "<ellipse cx=\"20\" cy=\"10\" rx=\"10\" ry=\"10\" stroke=";
        foreach (var (value, lit, pen) in new[] { (-0.2, 1, "rgb(255,0,0)"), (0.0, 0, "rgb(0,0,255)") })
        {
            asi.fromyengine_e = EngineTests.ValuesAnswer((1, new[] { value, 24.0, 0 }));
            asi.fromyenginelen_e = (uint)asi.fromyengine_e.Length;
            s.command("frames 1");
            Assert.Equal(lit, D.lit___);
            // The picture is drawn at the start of the next frame.
            s.command("frames 1");
            Assert.Contains(lamp + "\"" + pen + "\"", s.svg());
        }
    }
}
