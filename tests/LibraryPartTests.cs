using System.IO;
using lorvenor;
using Xunit;

// The library parts that are neither logic nor electrical (text and shape, sequencer, sensor),
// with the flip-flop, the drive and the other parts that store a caller's chars, as the start adds
// and saves them.
public class LibraryPartTests
{
    [Fact]
    public void AReferenceShorterThanItsFieldIsSavedAndReopened()
    {
        string f = Path.GetTempFileName();
        string[] parts = { "static.aco", "seq.aco", "sensor.aco", "ff.aco", "miscelec.aco", "transfo.aco", "recepteur.aco",
            "recepteurhydr.aco", "refroidisseurs.aco", "vanne.aco", "vannehydr.aco", "ventilateur.aco", "hlink.aco",
            "coil.aco", "contact.aco", "connexion.aco" };
        int[] symbols = { 2, 4, 13, 14, 15 };
        scene a = new scene();
        for (int i = 0; i < parts.Length; i++)
        {
            a.command("add " + parts[i]);
            for (int p = asi.asiobj.REF; p <= asi.asiobj.FOURNI; p++)
                a.main.asi.asiobjs[i].setproperties___(p, ("P" + p).ToCharArray());
        }
        foreach (int i in symbols)
            a.main.asi.asiobjs[i].setproperties___(asi.asiobj.SYMBOL, ("S" + i).ToCharArray());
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
        foreach (int i in symbols)
        {
            object v = null;
            b.main.asi.asiobjs[i].getproperties___(asi.asiobj.SYMBOL, ref v);
            Assert.Equal("S" + i, asiproperties.cstos((char[])v));
        }
        File.Delete(f);
    }
}
