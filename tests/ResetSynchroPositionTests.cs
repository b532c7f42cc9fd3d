using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xunit;

// Runs the built reset program under mono with HOME set to a fresh folder, whose Mono registry
// (HKEY_CURRENT_USER under .mono/registry/CurrentUser, one lowercase folder a key) is written and
// read directly.
public class ResetSynchroPositionTests
{
    /// <summary>
    /// The path of the built program comes from assembly metadata keyed "ResetSynchroPosition".
    /// Single throws if that entry is missing or appears twice.
    /// </summary>
    static readonly string Program = typeof(ResetSynchroPositionTests).Assembly
        .GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "ResetSynchroPosition").Value;

    /// <summary>
    /// These are the values expected after a reset, in ReadKey's "type:value" form. All of them are
    /// strings, so an int State of 2 comes back as "string:0".
    /// </summary>
    static readonly Dictionary<string, string> Defaults = new()
    {
        ["X"] = "string:0", ["Y"] = "string:0", ["H"] = "string:500", ["W"] = "string:650", ["State"] = "string:0",
    };

    static string Run(string home)
    {
        var start = new ProcessStartInfo("mono", $"\"{Program}\"") { RedirectStandardOutput = true };
        start.Environment["HOME"] = home;
        using var process = Process.Start(start);
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // Any nonzero exit fails the test, including the case where the parent key is missing.
        Assert.Equal(0, process.ExitCode);
        return output;
    }

    static string ParentKey(string home)
    {
        return Path.Combine(home, ".mono", "registry", "CurrentUser", "synchro11.ini");
    }

    static void WriteKey(string parent, string key, string values)
    {
        Directory.CreateDirectory(Path.Combine(parent, key));
        File.WriteAllText(Path.Combine(parent, key, "values.xml"), $"<values>{values}</values>");
    }

    static Dictionary<string, string> ReadKey(string parent, string key)
    {
        return XDocument.Load(Path.Combine(parent, key, "values.xml")).Root.Elements("value")
            .ToDictionary(v => (string)v.Attribute("name"), v => (string)v.Attribute("type") + ":" + v.Value);
    }

    [Fact]
    public void ResetsBothWindowPositionsAndKeepsOtherValues()
    {
        var home = Directory.CreateTempSubdirectory().FullName;
        var parent = ParentKey(home);
        WriteKey(parent, "position60", "<value name=\"X\" type=\"string\">1200</value><value name=\"State\" type=\"int\">2</value><value name=\"Grid\" type=\"string\">on</value>");
        WriteKey(parent, "simtraf60", "<value name=\"W\" type=\"string\">90</value><value name=\"H\" type=\"string\">70</value>");

        Run(home);

        // Grid is not a position value and must survive the reset next to the five defaults.
        Assert.Equal(Defaults.Append(new("Grid", "string:on")).OrderBy(v => v.Key), ReadKey(parent, "position60").OrderBy(v => v.Key));
        // simtraf60 gets all five defaults even though only W and H were there before.
        Assert.Equal(Defaults.OrderBy(v => v.Key), ReadKey(parent, "simtraf60").OrderBy(v => v.Key));
    }

    [Fact]
    public void MissingParentKeyPrintsMessageAndCreatesNoKey()
    {
        var home = Directory.CreateTempSubdirectory().FullName;

        Assert.NotEqual("", Run(home).Trim());
        // The program must report the missing key without creating it.
        Assert.False(Directory.Exists(ParentKey(home)));
    }
}
