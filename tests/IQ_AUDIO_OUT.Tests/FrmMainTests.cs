/*
 * Drives the main form through its controls, found by name. It checks that settings are saved on
 * close and restored, that stored values outside the controls' ranges are clamped, and that Start
 * and Stop produce a sound file in the chosen format. The tests share settings.ini beside the
 * program, so each one writes or deletes that file first.
 */
using IQ_AUDIO_OUT;
using NAudio.Wave;
using Xunit;

public class FrmMainTests
{
    private static readonly string IniPath = Path.Combine(Application.StartupPath, "settings.ini");

    /// <summary>
    /// Searches child controls recursively and takes the first match; a missing name throws rather
    /// than returning null.
    /// </summary>
    private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true)[0];

    [Fact]
    public void StartsWithDefaultsSavesOnCloseAndRestores()
    {
        // With no file, the form must fall back to defaults: a centred window and 96000 Hz.
        File.Delete(IniPath);
        using (var form = new FrmMain())
        {
            Assert.Equal(FormStartPosition.CenterScreen, form.StartPosition);
            Assert.Equal("96000", Find<ComboBox>(form, "CmbSampleRate").Text);
            form.Show();
            Find<ComboBox>(form, "CmbSampleRate").SelectedIndex = 3;
            Find<ComboBox>(form, "CmbBitDepth").SelectedIndex = 2;
            Find<ComboBox>(form, "CmbOutputDevices").SelectedIndex = 1;
            Find<TrackBar>(form, "TbrFrequency").Value = -1500;
            Find<TrackBar>(form, "TbrLevel").Value = -20;
            Find<TrackBar>(form, "TbrIQBalance").Value = 120;
            Find<TrackBar>(form, "TbrIQPhase").Value = 10;
            Find<TrackBar>(form, "TbrDcI").Value = 5;
            Find<TrackBar>(form, "TbrDcQ").Value = -5;
            Find<CheckBox>(form, "ChkSwapIQ").Checked = true;
            Find<CheckBox>(form, "ChkMuteI").Checked = true;
            Find<CheckBox>(form, "ChkMuteQ").Checked = true;
            form.Location = new Point(40, 30);
            // Closing runs OnFormClosing, which writes every value set above to the file.
            form.Close();
        }

        using var restored = new FrmMain();
        // A stored on-screen location switches the start position to Manual so that the saved
        // point is used.
        Assert.Equal(FormStartPosition.Manual, restored.StartPosition);
        Assert.Equal(new Point(40, 30), restored.Location);
        Assert.Equal("192000", Find<ComboBox>(restored, "CmbSampleRate").Text);
        Assert.Equal(2, Find<ComboBox>(restored, "CmbBitDepth").SelectedIndex);
        Assert.Equal(1, Find<ComboBox>(restored, "CmbOutputDevices").SelectedIndex);
        Assert.Equal(
            new[] { -1500, -20, 120, 10, 5, -5 },
            new[] { "TbrFrequency", "TbrLevel", "TbrIQBalance", "TbrIQPhase", "TbrDcI", "TbrDcQ" }
                .Select(name => Find<TrackBar>(restored, name).Value));
        Assert.All(new[] { "ChkSwapIQ", "ChkMuteI", "ChkMuteQ" }, name => Assert.True(Find<CheckBox>(restored, name).Checked));
        // The constructor's own UpdateSignal call fills the label text from the restored slider
        // value.
        Assert.Contains("-1500 Hz", restored.Controls.Cast<Control>().Select(c => c.Text).First(t => t.StartsWith("Frequency")));
    }

    [Fact]
    public void ClampsStoredValuesAndCentresAnOffScreenWindow()
    {
        // Every key is out of range: -9000 is off every screen, 7 and -1 are not list positions,
        // and 99999 and 0 lie outside the frequency and balance sliders.
        File.WriteAllLines(IniPath, new[] { "WindowLeft=-9000", "WindowTop=-9000", "SampleRate=7", "OutputDeviceIndex=-1", "Frequency=99999", "IQBalance=0" });
        using var form = new FrmMain();

        Assert.Equal(FormStartPosition.CenterScreen, form.StartPosition);
        // Sample rate 7 clamps to the last of four items (index 3), device -1 to the first,
        // frequency to the slider maximum 20000 and balance to its minimum 50.
        Assert.Equal(3, Find<ComboBox>(form, "CmbSampleRate").SelectedIndex);
        Assert.Equal(0, Find<ComboBox>(form, "CmbOutputDevices").SelectedIndex);
        Assert.Equal(20000, Find<TrackBar>(form, "TbrFrequency").Value);
        Assert.Equal(50, Find<TrackBar>(form, "TbrIQBalance").Value);

        // No output device present: the empty list loads with nothing selected.
        using var noDevices = new Form();
        noDevices.Controls.Add(new ComboBox { Name = "CmbOutputDevices" });
        new SettingsManager().LoadForm(noDevices);
        Assert.Equal(-1, Find<ComboBox>(noDevices, "CmbOutputDevices").SelectedIndex);
    }

    [Fact]
    public void StartPlaysChosenFormatUntilStop()
    {
        string wav = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "waveout1.wav");
        File.Delete(wav);
        using var form = new FrmMain();
        form.Show();
        // Index 1 in each list selects 48000 Hz, 24-bit and the second device, whose playback is
        // expected in waveout1.wav.
        Find<ComboBox>(form, "CmbSampleRate").SelectedIndex = 1;
        Find<ComboBox>(form, "CmbBitDepth").SelectedIndex = 1;
        Find<ComboBox>(form, "CmbOutputDevices").SelectedIndex = 1;
        var start = Find<Button>(form, "BtnStart");

        start.PerformClick();
        Assert.Equal("Stop", start.Text);
        // Gives the output time to write some samples before the second click stops it.
        Thread.Sleep(300);
        start.PerformClick();
        Assert.Equal("Start", start.Text);

        using var reader = new WaveFileReader(wav);
        Assert.Equal(new WaveFormat(48000, 24, 2), reader.WaveFormat);
        Assert.True(reader.SampleCount > 0);
        form.Close();
    }
}
