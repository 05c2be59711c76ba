/*
 * Each Read call fills interleaved frames from a running phase that persists between calls. It
 * recomputes amplitude and phase step from the current properties, so changes take effect at the
 * next block. Q is scaled by IQBalance percent and shifted by IQPhase degrees. Both channels get
 * DC offsets in percent of full scale, and then mute and swap pick the outputs.
 */
using NAudio.Wave;

namespace IQ_AUDIO_OUT
{
    // Stereo I/Q test tone: I on the left channel, Q on the right, with adjustable faults.
    public class IqSignalProvider : ISampleProvider
    {
        private double phase;

        public IqSignalProvider(int sampleRate)
        {
            WaveFormat = WaveFormat.CreateIeeeFloatWaveFormat(sampleRate, 2);
        }

        public WaveFormat WaveFormat { get; }

        public double Frequency { get; set; }
        public double Level { get; set; }
        public double IQBalance { get; set; }
        public double IQPhase { get; set; }
        public double DcI { get; set; }
        public double DcQ { get; set; }
        public bool SwapIQ { get; set; }
        public bool MuteI { get; set; }
        public bool MuteQ { get; set; }

        public int Read(float[] buffer, int offset, int count)
        {
            // Level is in dB, so -20 gives 10^(-20/20) = 0.1.
            double amplitude = Math.Pow(10, Level / 20);
            double step = 2 * Math.PI * Frequency / WaveFormat.SampleRate;
            // Trims an odd count to whole frames, so 5 becomes 4, and the returned count reports
            // only what was filled.
            count -= count % 2;

            for (int n = offset; n < offset + count; n += 2)
            {
                float i = MuteI ? 0 : (float)(amplitude * Math.Cos(phase) + DcI / 100);
                float q = MuteQ ? 0 : (float)(amplitude * IQBalance / 100
                    * Math.Sin(phase + IQPhase * Math.PI / 180) + DcQ / 100);

                buffer[n] = SwapIQ ? q : i;
                buffer[n + 1] = SwapIQ ? i : q;
                // C# % keeps the dividend's sign, so a negative frequency keeps phase in (-2π, 0].
                phase = (phase + step) % (2 * Math.PI);
            }

            return count;
        }
    }
}
