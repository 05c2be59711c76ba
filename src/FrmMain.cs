/*
 * Builds a control window for a stereo I/Q test tone and plays it on a chosen output device. The
 * constructor lists the devices, restores saved control values and fills the labels. After that,
 * every slider and checkbox routes through UpdateSignal, which copies the control values into the
 * signal provider once one exists. The Start button creates the provider and output on the first
 * click and tears the output down on the next. Closing the form stops playback before the settings
 * are saved.
 */
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace IQ_AUDIO_OUT
{
    public partial class FrmMain : Form
    {
        private readonly SettingsManager settings = new();
        private IqSignalProvider? signal;
        private WaveOutEvent? output;

        public FrmMain()
        {
            InitializeComponent();

            for (int n = 0; n < WaveOut.DeviceCount; n++)
                CmbOutputDevices.Items.Add(WaveOut.GetCapabilities(n).ProductName);

            // After the device list is filled, so the stored index is clamped against real items.
            settings.LoadForm(this);
            // Run once by hand because ValueChanged only fires for values that actually change, so
            // controls left at their defaults would otherwise keep empty labels.
            UpdateSignal(this, EventArgs.Empty);
        }

        private void UpdateSignal(object? sender, EventArgs e)
        {
            LblFrequency.Text = $"Frequency {TbrFrequency.Value} Hz";
            LblLevel.Text = $"Level {TbrLevel.Value} dBFS";
            LblIQBalance.Text = $"IQ balance {TbrIQBalance.Value} %";
            LblIQPhase.Text = $"IQ phase {TbrIQPhase.Value}°";
            LblDcI.Text = $"DC I {TbrDcI.Value} %";
            LblDcQ.Text = $"DC Q {TbrDcQ.Value} %";

            if (signal == null)
                return;

            // Read takes these values up at the start of its next block.
            signal.Frequency = TbrFrequency.Value;
            signal.Level = TbrLevel.Value;
            signal.IQBalance = TbrIQBalance.Value;
            signal.IQPhase = TbrIQPhase.Value;
            signal.DcI = TbrDcI.Value;
            signal.DcQ = TbrDcQ.Value;
            signal.SwapIQ = ChkSwapIQ.Checked;
            signal.MuteI = ChkMuteI.Checked;
            signal.MuteQ = ChkMuteQ.Checked;
        }

        private void BtnStart_Click(object? sender, EventArgs e)
        {
            // A live output means the button reads Stop, so this click stops playback instead of
            // starting it.
            if (output != null)
            {
                StopOutput();
                return;
            }

            signal = new IqSignalProvider(int.Parse(CmbSampleRate.Text));
            UpdateSignal(this, EventArgs.Empty);

            // Index 0 gives 16-bit and index 1 gives 24-bit PCM; any other index, including
            // nothing selected, plays 32-bit float.
            IWaveProvider wave = CmbBitDepth.SelectedIndex switch
            {
                0 => new SampleToWaveProvider16(signal),
                1 => new SampleToWaveProvider24(signal),
                _ => new SampleToWaveProvider(signal)
            };

            output = new WaveOutEvent { DeviceNumber = CmbOutputDevices.SelectedIndex };
            output.Init(wave);
            output.Play();
            BtnStart.Text = "Stop";
        }

        private void StopOutput()
        {
            output?.Stop();
            output?.Dispose();
            output = null;
            BtnStart.Text = "Start";
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            StopOutput();
            settings.SaveForm(this);
            base.OnFormClosing(e);
        }
    }
}
