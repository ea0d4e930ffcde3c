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

    // Parts by .aco name and model, each put at a grid position, as in LinkTests.
    scene Parts(params (string aco, uint model, int x, int y)[] parts)
    {
        Console.SetError(err);
        scene s = new scene { framems = 60 };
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

    static readonly (string, uint, int, int)[] all = { ("alimhydr.aco", 0, 0, 0), ("exhausthydr.aco", 0, 10, 0), ("cylinderhydr.aco", 0, 0, 10),
        ("valvehydr.aco", 0, 20, 0), ("mischydr.aco", 0, 30, 0), ("mischydr.aco", 1, 40, 0), ("regulhydr.aco", 0, 50, 0),
        ("accumulateursh.aco", 0, 60, 0), ("detecthydr.aco", 0, 9, 11) };

    static T D<T>(scene s, int o) => (T)s.main.asi.asiobjs[o].getD();

    // The records of an init frame, whole: (type, object, the doubles that follow it).
    static List<(uint type, uint obj, double[] values)> Records(byte[] b)
    {
        Assert.Equal(EngineTests.Records(b).Count, BitConverter.ToInt32(b, 16));
        var l = new List<(uint, uint, double[])>();
        for (int p = 20; p < b.Length;)
        {
            int n = (int)BitConverter.ToUInt32(b, p + 16), v = (int)BitConverter.ToUInt32(b, p + 20 + 8 * n);
            p += 24 + 8 * n;
            l.Add((BitConverter.ToUInt32(b, p - 24 - 8 * n + 4), BitConverter.ToUInt32(b, p - 24 - 8 * n + 8), Enumerable.Range(0, v).Select(k => BitConverter.ToDouble(b, p + 8 * k)).ToArray()));
            p += 8 * v;
        }
        return l;
    }

    // A values answer of the engine's form (ygetanswer's) giving values to several objects.
    static byte[] ValuesAnswer(params (uint obj, double[] values)[] objs)
    {
        var b = new List<byte>();
        foreach (uint w in new uint[] { 0x2222AB11, (uint)(32 + objs.Sum(o => 12 + 8 * o.values.Length)), 1, 0 }) b.AddRange(BitConverter.GetBytes(w));
        b.AddRange(BitConverter.GetBytes(0.0));
        b.AddRange(BitConverter.GetBytes(0));
        b.AddRange(BitConverter.GetBytes(objs.Length));
        foreach (var o in objs)
        {
            foreach (uint w in new uint[] { 0, o.obj, (uint)o.values.Length }) b.AddRange(BitConverter.GetBytes(w));
            foreach (double v in o.values) b.AddRange(BitConverter.GetBytes(v));
        }
        return b.ToArray();
    }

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
        var r = Records(asi.toyengine[..(int)asi.toyenginelen]);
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
}
