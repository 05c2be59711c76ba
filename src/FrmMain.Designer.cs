namespace IQ_AUDIO_OUT
{
    partial class FrmMain
    {
        private ComboBox CmbOutputDevices = null!;
        private ComboBox CmbSampleRate = null!;
        private ComboBox CmbBitDepth = null!;
        private TrackBar TbrFrequency = null!;
        private TrackBar TbrLevel = null!;
        private TrackBar TbrIQBalance = null!;
        private TrackBar TbrIQPhase = null!;
        private TrackBar TbrDcI = null!;
        private TrackBar TbrDcQ = null!;
        private Label LblFrequency = null!;
        private Label LblLevel = null!;
        private Label LblIQBalance = null!;
        private Label LblIQPhase = null!;
        private Label LblDcI = null!;
        private Label LblDcQ = null!;
        private CheckBox ChkSwapIQ = null!;
        private CheckBox ChkMuteI = null!;
        private CheckBox ChkMuteQ = null!;
        private Button BtnStart = null!;

        private void InitializeComponent()
        {
            SuspendLayout();
            CmbOutputDevices = AddCombo("CmbOutputDevices", 12, 200);
            CmbSampleRate = AddCombo("CmbSampleRate", 220, 100, "44100", "48000", "96000", "192000");
            CmbBitDepth = AddCombo("CmbBitDepth", 328, 110, "16 bit", "24 bit", "32 bit float");
            TbrFrequency = AddTrack("TbrFrequency", 0, -20000, 20000, out LblFrequency);
            TbrLevel = AddTrack("TbrLevel", 1, -140, 0, out LblLevel);
            TbrIQBalance = AddTrack("TbrIQBalance", 2, 50, 150, out LblIQBalance);
            TbrIQPhase = AddTrack("TbrIQPhase", 3, -45, 45, out LblIQPhase);
            TbrDcI = AddTrack("TbrDcI", 4, -100, 100, out LblDcI);
            TbrDcQ = AddTrack("TbrDcQ", 5, -100, 100, out LblDcQ);
            ChkSwapIQ = AddCheck("ChkSwapIQ", "Swap I/Q", 12);
            ChkMuteI = AddCheck("ChkMuteI", "Mute I", 112);
            ChkMuteQ = AddCheck("ChkMuteQ", "Mute Q", 212);
            BtnStart = new Button { Name = "BtnStart", Text = "Start", Location = new Point(353, 316) };
            BtnStart.Click += BtnStart_Click;
            Controls.Add(BtnStart);
            ClientSize = new Size(450, 352);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "FrmMain";
            Text = "IQ Audio Out";
            ResumeLayout(false);
        }

        private ComboBox AddCombo(string name, int x, int width, params object[] items)
        {
            var combo = new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList };
            combo.SetBounds(x, 12, width, 24);
            combo.Items.AddRange(items);
            Controls.Add(combo);
            return combo;
        }

        private TrackBar AddTrack(string name, int row, int min, int max, out Label label)
        {
            var track = new TrackBar { Name = name, Minimum = min, Maximum = max, TickStyle = TickStyle.None, AutoSize = false };
            track.SetBounds(12, 48 + row * 44, 300, 32);
            track.ValueChanged += UpdateSignal;
            label = new Label { AutoSize = true, Location = new Point(320, 54 + row * 44) };
            Controls.Add(track);
            Controls.Add(label);
            return track;
        }

        private CheckBox AddCheck(string name, string text, int x)
        {
            var check = new CheckBox { Name = name, Text = text, AutoSize = true, Location = new Point(x, 318) };
            check.CheckedChanged += UpdateSignal;
            Controls.Add(check);
            return check;
        }
    }
}
