/*
 * Builds a library part's object text and adds it directly to an asi; tests run one at a time
 * because they share asi's static channel buffers.
 */
using System.Collections.Generic;
using System.Text;
using lorvenor;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Helpers
{
    // The object text that loop builds for a link, for any library part.
    public static byte[] ObjectText(string aco) =>
        Encoding.Latin1.GetBytes("//ASIITEM:BEGINOBJECT___$\r\n//ASIITEM___$:ACO=" + aco + "\r\n//ASIITEM:ENDOBJECT___$");

    public static int Add(asi a, string aco)
    {
        byte[] b = ObjectText(aco);
        List<uint> added = new();
        uint n = 0;
        int before = a.GetObjectNumber();
        a.AddObject(null, ref b, ref added, ref n, false, false);
        // -1 unless exactly one object was added; otherwise the old count, which HydraulicTests
        // uses as the new part's index.
        return a.GetObjectNumber() - before == 1 ? before : -1;
    }
}
