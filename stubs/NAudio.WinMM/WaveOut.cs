// Stand-in for NAudio.WinMM (and the device list of NAudio.WinForms' WaveOut) where winmm.dll does not
// exist: it offers two sound cards, and what a device plays is written in real time to
// waveout<N>.wav beside the program.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace NAudio.Wave
{
    public class WaveOut
    {
        public static int DeviceCount => 2;

        public static WaveOutCapabilities GetCapabilities(int devNumber)
        {
            return new WaveOutCapabilities { ProductName = $"WAV file waveout{devNumber}.wav" };
        }
    }

    public struct WaveOutCapabilities
    {
        public string ProductName { get; set; }
    }

    public class WaveOutEvent : IDisposable
    {
        private IWaveProvider? source;
        private Thread? thread;
        private volatile bool playing;

        public int DeviceNumber { get; set; }

        public void Init(IWaveProvider waveProvider) => source = waveProvider;

        public void Play()
        {
            if (source == null || thread != null)
                return;

            playing = true;
            thread = new Thread(Pump) { IsBackground = true };
            thread.Start();
        }

        private void Pump()
        {
            var format = source!.WaveFormat;
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"waveout{DeviceNumber}.wav");
            using var writer = new WaveFileWriter(path, format);
            var block = new byte[format.AverageBytesPerSecond / 10];
            var clock = Stopwatch.StartNew();

            while (playing)
            {
                int read = source.Read(block, 0, block.Length);
                writer.Write(block, 0, read);

                // Blocks are pulled no faster than the format plays them.
                long due = writer.Length * 1000 / format.AverageBytesPerSecond;
                int wait = (int)(due - clock.ElapsedMilliseconds);
                if (wait > 0)
                    Thread.Sleep(wait);
            }
        }

        public void Stop()
        {
            playing = false;
            thread?.Join();
            thread = null;
        }

        public void Dispose() => Stop();
    }
}
