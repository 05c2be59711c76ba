/*
 * Exercises the INI reader and writer through files written next to the program. It covers
 * comments, blanks, quotes, case and duplicate keys, defaults for missing or bad values, and the
 * layout of a saved file. Tests run serially because they share files in that folder.
 */
using IQ_AUDIO_OUT;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SettingsManagerTests
{
    private static string Write(string name, params string[] lines)
    {
        File.WriteAllLines(Path.Combine(Application.StartupPath, name), lines);
        return name;
    }

    [Fact]
    public void ReadsIniLines()
    {
        var settings = new SettingsManager(Write("read.ini",
            "; Frequency=1", "", "no equals sign", " Formula = a=b ", "Quoted = \"x\" ", "Level=1", "LEVEL=2"));

        // Keys match case-insensitively and the later LEVEL=2 wins. Values split at the first '='
        // and are trimmed and unquoted. Lines starting with ';' or lacking '=' are ignored.
        Assert.Equal("a=b", settings.GetString("formula"));
        Assert.Equal("x", settings.GetString("Quoted"));
        Assert.Equal(2, settings.GetInt("Level", 0));
        Assert.Equal(7, settings.GetInt("Frequency", 7));
        Assert.Equal("", settings.GetString("no equals sign"));
    }

    [Fact]
    public void MissingOrUnparsableValuesGiveDefaults()
    {
        var settings = new SettingsManager(Write("defaults.ini", "Level=loud", "SwapIQ=yes", "MuteI=false"));

        Assert.Equal(-73, settings.GetInt("Level", -73));
        Assert.Equal(5, settings.GetInt("Missing", 5));
        // "yes" is not a bool literal, so the default comes back, while "false" parses.
        Assert.True(settings.GetBool("SwapIQ", true));
        Assert.False(settings.GetBool("MuteI", true));
        Assert.Equal("none", settings.GetString("Missing", "none"));
    }

    [Fact]
    public void SaveWritesHeaderAndKeysInOrder()
    {
        string name = Write("save.ini", "Zeta=1");
        var settings = new SettingsManager(name);
        settings.Set("Alpha", true);
        settings.Set("Mid", 3);
        settings.Save();

        // Keys come out sorted rather than in insertion order, and bools are written as True.
        Assert.Equal(
            new[] { "; IQ_AUDIO_OUT settings", "; https://radio-tools.example", "", "Alpha=True", "Mid=3", "Zeta=1" },
            File.ReadAllLines(Path.Combine(Application.StartupPath, name)));
    }
}
