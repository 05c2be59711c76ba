/*
 * Starts the Windows Forms app on its main window and provides a settings store that keeps string
 * key/value pairs from an INI-style file beside the executable. SettingsManager reads the file
 * once in its constructor into a case-insensitive dictionary; getters parse values from it with
 * fallbacks, and setters change entries in memory only. LoadForm pushes stored values onto a
 * form's window position and onto named controls, clamping each value into the control's range.
 * SaveForm reads the same controls back under the same keys, then writes the whole dictionary to
 * disk. Controls are matched by name anywhere in the form's tree, and a control that isn't found
 * is simply skipped.
 */
namespace IQ_AUDIO_OUT
{
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
           
            

            // To customize application configuration such as set high DPI settings or default font,
            // see https://aka.ms/applicationconfiguration.
            ApplicationConfiguration.Initialize();
            // Blocks here running the message loop until FrmMain closes.
            Application.Run(new FrmMain());
        }
    }

    /// <summary>
    /// Settings live only in memory between saves; Set changes nothing on disk until Save or
    /// SaveForm runs.
    /// </summary>
    public class SettingsManager
    {
        private readonly string iniPath;

        private readonly Dictionary<string, string> values =
            new(StringComparer.OrdinalIgnoreCase);

        public SettingsManager(string fileName = "settings.ini")
        {
            // The file is resolved against the executable's folder, not the working directory, so
            // a relative fileName always lands beside the app.
            iniPath = Path.Combine(
                Application.StartupPath,
                fileName
            );

            // Loading in the constructor makes every getter usable straight away; a missing file
            // leaves the dictionary empty, so every getter returns its default.
            LoadFromFile();
        }

        #region Load INI

        private void LoadFromFile()
        {
            if (!File.Exists(iniPath))
                return;

            string[] lines = File.ReadAllLines(iniPath);

            foreach (string raw in lines)
            {
                string line = raw.Trim();

                if (string.IsNullOrEmpty(line))
                    continue;

                if (line.StartsWith(";"))
                    continue;

                if (!line.Contains('='))
                    continue;

                // Splitting at the first '=' lets values contain '=' themselves: "a=b=c" gives key
                // "a" and value "b=c". Lines without '=', such as section headers, were skipped
                // above.
                int idx = line.IndexOf('=');

                string key = line[..idx].Trim();
                // Trim('"') strips every leading and trailing quote, so "48000" in quotes is read
                // as 48000; quotes inside the value stay.
                string value = line[(idx + 1)..].Trim().Trim('"');

                // Indexer assignment keeps the last occurrence of a repeated key, and because the
                // comparer ignores case, "Level" and "LEVEL" are the same entry.
                values[key] = value;
            }
        }

        #endregion

        #region Save INI

        public void Save()
        {
            try
            {
                // The file is rebuilt from scratch: only this fixed header and the dictionary are
                // written, so hand-written comments and lines without '=' are lost, and keys come
                // out sorted.
                var list = new List<string>
                {
                    "; IQ_AUDIO_OUT settings",
                    "; https://radio-tools.example",
                    ""
                };

                foreach (var kv in values.OrderBy(k => k.Key))
                    list.Add($"{kv.Key}={kv.Value}");

                // Any write failure is swallowed, so callers cannot tell whether the file was
                // actually written.
                File.WriteAllLines(iniPath, list);
            }
            catch
            {
                // Never crash because of settings
            }
        }

        #endregion

        #region Getters

        public string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out string? value)
                ? value
                : defaultValue;
        }

        /// <summary>
        /// A missing key yields the empty string, which fails TryParse, so absent and malformed
        /// values both fall back to defaultValue.
        /// </summary>
        public int GetInt(string key, int defaultValue)
        {
            return int.TryParse(
                GetString(key),
                out int value
            )
                ? value
                : defaultValue;
        }

        /// <summary>
        /// bool.TryParse ignores case, so the "True"/"False" written by Set(bool) and a hand-typed
        /// "true" both parse; anything else gives the default.
        /// </summary>
        public bool GetBool(string key, bool defaultValue)
        {
            return bool.TryParse(
                GetString(key),
                out bool value
            )
                ? value
                : defaultValue;
        }

        #endregion

        #region Setters

        public void Set(string key, string value) => values[key] = value;

        public void Set(string key, int value) => values[key] = value.ToString();

        public void Set(string key, bool value)
        {
            values[key] = value.ToString();
        }

        #endregion

        #region Universal Form Load

       /// <summary>
       /// StartPosition is only read when the form is first shown, so this must run before that for
       /// the position part to take effect.
       /// </summary>
       public void LoadForm(Form form)
{
    // Восстановление позиции
    int left = GetInt("WindowLeft", -1);
    // -1 is the not-saved marker, so a window actually saved at an x or y of -1 is also recentred.
    int top = GetInt("WindowTop", -1);

    // Если нет сохранённой позиции — центр экрана
    if (left == -1 || top == -1)
    {
        form.StartPosition = FormStartPosition.CenterScreen;
    }
    else
    {
        // Проверяем, не вышла ли форма за пределы видимого рабочего стола
        var screen = Screen.FromPoint(new Point(left, top));
        var workingArea = screen.WorkingArea;

        // Only the top-left corner is checked: a window whose corner is on screen but whose body
        // hangs off the edge keeps its position, while a corner outside the nearest screen's
        // working area, e.g. after a monitor is removed, recentres it.
        bool visible =
            workingArea.Contains(left, top);

        if (visible)
        {
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(left, top);
        }
        else
        {
            form.StartPosition = FormStartPosition.CenterScreen;
        }
    }

    // ----- ComboBoxes -----
    FindAndApply(form, "CmbSampleRate", c =>
    {
        if (c is ComboBox cb)
        {
            // Clamps into the item range: a saved 5 with 3 items selects index 2, and a saved -1
            // (nothing selected at save time) selects index 0.
            cb.SelectedIndex =
                Math.Max(
                    0,
                    Math.Min(cb.Items.Count - 1,
                             GetInt("SampleRate", 2)));
        }
    });

    FindAndApply(form, "CmbBitDepth", c =>
    {
        if (c is ComboBox cb)
        {
            cb.SelectedIndex =
                Math.Max(
                    0,
                    Math.Min(cb.Items.Count - 1,
                             GetInt("BitDepth", 0)));
        }
    });

    FindAndApply(form, "CmbOutputDevices", c =>
    {
        if (c is ComboBox cb)
        {
            // The position is stored, not the device name, so if the device order changes,
            // whichever device now sits at that index is selected. With no device the list is
            // empty and the clamp gives -1, nothing selected.
            cb.SelectedIndex =
                Math.Min(
                    cb.Items.Count - 1,
                    Math.Max(0,
                             GetInt("OutputDeviceIndex", 0)));
        }
    });

    // ----- TrackBars -----
    FindAndApply(form, "TbrFrequency", c =>
    {
        // SafeSetValue is needed because TrackBar.Value throws outside Minimum..Maximum; a stale
        // stored value is pulled to the nearest end instead.
        if (c is TrackBar tb)
            SafeSetValue(tb, GetInt("Frequency", 1000));
    });

    FindAndApply(form, "TbrLevel", c =>
    {
        if (c is TrackBar tb)
            SafeSetValue(tb, GetInt("Level", -73));
    });

    FindAndApply(form, "TbrIQBalance", c =>
    {
        if (c is TrackBar tb)
            SafeSetValue(tb, GetInt("IQBalance", 100));
    });

    FindAndApply(form, "TbrIQPhase", c =>
    {
        if (c is TrackBar tb)
            SafeSetValue(tb, GetInt("IQPhase", 0));
    });

    FindAndApply(form, "TbrDcI", c =>
    {
        if (c is TrackBar tb)
            SafeSetValue(tb, GetInt("DcI", 0));
    });

    FindAndApply(form, "TbrDcQ", c =>
    {
        if (c is TrackBar tb)
            SafeSetValue(tb, GetInt("DcQ", 0));
    });

    // ----- CheckBoxes -----
    FindAndApply(form, "ChkSwapIQ", c =>
    {
        if (c is CheckBox chk)
            chk.Checked = GetBool("SwapIQ", false);
    });

    FindAndApply(form, "ChkMuteI", c =>
    {
        if (c is CheckBox chk)
            chk.Checked = GetBool("MuteI", false);
    });

    FindAndApply(form, "ChkMuteQ", c =>
    {
        if (c is CheckBox chk)
            chk.Checked = GetBool("MuteQ", false);
    });
}
        #endregion


        #region Save Form

        /// <summary>
        /// Uses the same keys LoadForm reads, and the final Save writes everything, including keys
        /// that came from the file but belong to no control.
        /// </summary>
        public void SaveForm(Form form)
        {
            Set("WindowLeft", form.Left);
            Set("WindowTop", form.Top);

    


            FindAndSave(form, "CmbSampleRate", c =>
            {
                if (c is ComboBox cb)
                    Set("SampleRate", cb.SelectedIndex);
            });

            FindAndSave(form, "CmbBitDepth", c =>
            {
                if (c is ComboBox cb)
                    Set("BitDepth", cb.SelectedIndex);
            });

            FindAndSave(form, "CmbOutputDevices", c =>
            {
                // SelectedIndex is stored raw, so -1 is saved when nothing is selected and is
                // clamped again on load.
                if (c is ComboBox cb)
                    Set("OutputDeviceIndex", cb.SelectedIndex);
            });

            FindAndSave(form, "TbrFrequency", c =>
            {
                if (c is TrackBar tb)
                    Set("Frequency", tb.Value);
            });

            FindAndSave(form, "TbrLevel", c =>
            {
                if (c is TrackBar tb)
                    Set("Level", tb.Value);
            });

            FindAndSave(form, "TbrIQBalance", c =>
            {
                if (c is TrackBar tb)
                    Set("IQBalance", tb.Value);
            });

            FindAndSave(form, "TbrIQPhase", c =>
            {
                if (c is TrackBar tb)
                    Set("IQPhase", tb.Value);
            });

            FindAndSave(form, "TbrDcI", c =>
            {
                if (c is TrackBar tb)
                    Set("DcI", tb.Value);
            });

            FindAndSave(form, "TbrDcQ", c =>
            {
                if (c is TrackBar tb)
                    Set("DcQ", tb.Value);
            });

            FindAndSave(form, "ChkSwapIQ", c =>
            {
                if (c is CheckBox chk)
                    Set("SwapIQ", chk.Checked);
            });

            FindAndSave(form, "ChkMuteI", c =>
            {
                if (c is CheckBox chk)
                    Set("MuteI", chk.Checked);
            });

            FindAndSave(form, "ChkMuteQ", c =>
            {
                if (c is CheckBox chk)
                    Set("MuteQ", chk.Checked);
            });

            Save();
        }

        #endregion


        #region Helpers

        private void FindAndApply(Form form, string name,
            Action<Control> action)
        {
            // Searching with searchAllChildren set to true finds controls nested in panels or
            // group boxes; if several share the name, only the first is used.
            var controls = form.Controls.Find(name, true);

            if (controls.Length > 0)
                action(controls[0]);
        }

        private void FindAndSave(Form form, string name,
            Action<Control> action)
        {
            var controls = form.Controls.Find(name, true);

            if (controls.Length > 0)
                action(controls[0]);
        }

        private static void SafeSetValue(TrackBar tb, int value)
        {
            if (tb == null)
                return;

            // Example: a value of 5000 on a bar ranging 0..2000 becomes 2000.
            tb.Value = Math.Max(
                tb.Minimum,
                Math.Min(tb.Maximum, value));
        }

        #endregion
    }
}
