namespace lorvenor
{
    /// <summary>
    /// Carries the frames that asi queues for the circuit engine, on both channels, to the engine,
    /// and the engine's answers back to where asi reads them.
    /// </summary>
    public class yenginepipe
    {
        public void transfer() { }
    }
}
