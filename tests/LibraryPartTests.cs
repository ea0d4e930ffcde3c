using System.IO;
using lorvenor;
using Xunit;

// The library parts that are neither logic nor electrical (text and shape, sequencer, sensor),
// with the flip-flop and the drive, as the start adds and saves them.
public class LibraryPartTests
{
    [Fact]
    public void AReferenceShorterThanItsFieldIsSavedAndReopened()
    {
        string f = Path.GetTempFileName();
        string[] parts = { "static.aco", "seq.aco", "sensor.aco", "ff.aco", "miscelec.aco" };
        scene a = new scene();
        for (int i = 0; i < parts.Length; i++)
        {
            a.command("add " + parts[i]);
            for (int p = asi.asiobj.REF; p <= asi.asiobj.FOURNI; p++)
                a.main.asi.asiobjs[i].setproperties___(p, ("P" + p).ToCharArray());
        }
        a.main.asi.asiobjs[2].setproperties___(asi.asiobj.SYMBOL, "S1".ToCharArray());
        a.main.asi.asiobjs[4].setproperties___(asi.asiobj.SYMBOL, "S2".ToCharArray());
        a.command("save " + f);
        scene b = new scene();
        b.command("open " + f);
        for (int i = 0; i < parts.Length; i++)
            for (int p = asi.asiobj.REF; p <= asi.asiobj.FOURNI; p++)
            {
                object v = null;
                b.main.asi.asiobjs[i].getproperties___(p, ref v);
                Assert.Equal("P" + p, asiproperties.cstos((char[])v));
            }
        Assert.Equal(("S1", "S2"), (asiproperties.cstos(((asi_sensor)b.main.asi.asiobjs[2]).D.symbol___), asiproperties.cstos(((asi_miscelec)b.main.asi.asiobjs[4]).D.symbol___)));
        File.Delete(f);
    }
}
