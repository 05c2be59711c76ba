/*
 * Checks the provider's output sample by sample against hand-computed values. Rounding to five
 * decimals keeps floating-point error in sin and cos from mattering.
 */
using IQ_AUDIO_OUT;
using Xunit;

public class IqSignalProviderTests
{
    // At 8000 Hz a 2000 Hz tone advances a quarter turn each frame.
    private static IqSignalProvider Signal() => new(8000) { Frequency = 2000, Level = -20, IQBalance = 100 };

    /// <summary>
    /// Reads whole frames and checks that the full count is reported back.
    /// </summary>
    private static double[] Read(IqSignalProvider signal, int frames)
    {
        var buffer = new float[frames * 2];
        Assert.Equal(buffer.Length, signal.Read(buffer, 0, buffer.Length));
        return buffer.Select(v => Math.Round(v, 5)).ToArray();
    }

    [Fact]
    public void AppliesLevelBalancePhaseAndDcAcrossReads()
    {
        var signal = Signal();
        signal.IQBalance = 50;
        signal.IQPhase = 90;
        signal.DcI = 10;
        signal.DcQ = -20;

        var first = Read(signal, 2);
        var next = Read(signal, 1);

        // With amplitude 0.1, balance 50% and 90°, Q becomes 0.05·cos. Phase 0 gives I = 0.1+0.1
        // and Q = 0.05-0.2. The third frame, read in a separate call at phase π, gives 0 and
        // -0.25, so the phase carries over between reads.
        Assert.Equal(new[] { 0.2, -0.15, 0.1, -0.2, 0.0, -0.25 }, first.Concat(next));
    }

    [Fact]
    public void MuteAndSwapMoveTheChannels()
    {
        var signal = Signal();
        signal.Frequency = 0;
        signal.IQBalance = 50;
        signal.IQPhase = 90;

        signal.MuteI = true;
        Assert.Equal(new[] { 0.0, 0.05 }, Read(signal, 1));
        signal.MuteI = false;
        signal.SwapIQ = true;
        Assert.Equal(new[] { 0.05, 0.1 }, Read(signal, 1));
        signal.MuteQ = true;
        Assert.Equal(new[] { 0.0, 0.1 }, Read(signal, 1));
    }

    [Fact]
    public void NegativeFrequencyMirrorsQ()
    {
        var up = Signal();
        var down = Signal();
        down.Frequency = -2000;

        Assert.Equal(new[] { 0.0, 0.1 }, Read(up, 2).Skip(2));
        Assert.Equal(new[] { 0.0, -0.1 }, Read(down, 2).Skip(2));
    }
}
