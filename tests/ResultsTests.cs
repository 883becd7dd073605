/*
 * Runs whole assessments on recorded sway and checks the results panel's texts, sliders and fill
 * colours, the per-trial tab, the PNG images written to disk in each language or the host's
 * folder, and the lines written for the host on quit. Conditions 0 and 1 are right foot and 2 and
 * 3 left foot, so trial 0 pairs with trial 2 for eyes opened and trial 1 with trial 3 for eyes
 * closed.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The results after a whole assessment on a recording where the right foot sways four times as much
/// as the left: the panel, the PNG images and what the host is handed.
/// </summary>
public class ResultsTests : SessionTest
{
    /// <summary>
    /// 0.002 against 0.0005 gives the factor of four; the switch at sample 100 lines up with two 1
    /// s trials of about 50 samples each, the two right-foot conditions.
    /// </summary>
    private static readonly string RightSwaysMore = Recording(i => i < 100 ? 0.002f : 0.0005f, 200);

    private string Text(string name) => Session.Find<Text>(name).text;

    private Color Fill(string slider) => Session.Find<Slider>(slider).fillRect.GetComponent<Image>().color;

    [Fact]
    public void ResultsShowMeansNormsComparisonAndEachTrial()
    {
        // fallAt 3 ends the left-foot, eyes-closed trial by a fall, so the results must also show
        // a short trial and its fall icon.
        Assess(RightSwaysMore, fallAt: 3);
        Do("click NextButton", "wait 0.1");
        float right = Velocity(Trial(0)), left = Velocity(Trial(2));
        // Panels list left before right while the trials ran right first: opened-left is trial 2,
        // opened-right trial 0, closed-left trial 3, closed-right trial 1.
        Assert.Equal(new[] { $"{left:F1}°/s", $"{right:F1}°/s", $"{Velocity(Trial(3)):F1}°/s", $"{Velocity(Trial(1)):F1}°/s" },
            new[] { Text("OpenedLeftText"), Text("OpenedRightText"), Text("ClosedLeftText"), Text("ClosedRightText") });
        // Age 45 falls in the 40 to 59 band; its right-closed norm of 2.9 is the one RulesTests
        // checks on Normative4059.
        Assert.Equal(new[] { "0.9°/s", "2.9°/s", "16.2%", "20.7%" },
            new[] { Text("OpenedLeftNormText"), Text("ClosedRightNormText"), Text("OpenedComparisonLeftNormText"), Text("ClosedComparisonRightNormText") });
        // The difference is taken relative to the left foot, (right - left) / left * 100, so a
        // fourfold sway gives roughly 300%.
        Assert.Equal($"{(right - left) / left * 100:F1}%", Text("OpenedComparisonText"));
        // With the right foot swaying more, the left comparison slider is expected at 0 and the
        // right one at 50.
        Assert.Equal((0f, 50f), (Session.Find<Slider>("OpenedLeftComparisonSlider").value, Session.Find<Slider>("OpenedRightComparisonSlider").value));
        Assert.Equal((CustomColor.instance.BlueSolvira, CustomColor.instance.OrangeSolvira), (Fill("OpenedLeftSlider"), Fill("OpenedRightSlider")));

        // After switching to the second tab, the ResultAnalysis under TabsContent[0] must no
        // longer be found.
        Do("toggle TabsToggles[1]");
        Assert.Null(Session.Find<ResultAnalysis>("TabsContent[0]"));
        ResultsStatokinesigramContainer fallen = Session.Find<ResultsStatokinesigramContainer>("OrderedConditions[3]");
        Assert.Equal($"{Velocity(Trial(3)):F1}°/s", fallen.VelocityTexts[0].text);
        // The fallen trial shows its shortened duration, while a full trial shows 1.0sec and no
        // fall icon.
        Assert.Equal($"{Trial(3).Duration:F1}sec", fallen.DurationTexts[0].text);
        Assert.True(fallen.FallIcon[0].activeSelf);
        Assert.Equal("1.0sec", Session.Find<ResultsStatokinesigramContainer>("OrderedConditions[0]").DurationTexts[0].text);
        Assert.False(Session.Find<ResultsStatokinesigramContainer>("OrderedConditions[0]").FallIcon[0].activeSelf);
    }

    [Fact]
    public void ImagesAreSavedAsPngNamedByLanguageOrInTheHostsFolder()
    {
        // Relative to the HOME folder that SessionTest sets to Folder.
        string pictures = Path.Combine(Folder, "Pictures", "Solvira", "Images Unilateral Stance");
        Assess(null);
        Do("click NextButton", "wait 0.1");
        AssertPngs(pictures, "Analysis", "Statokinesigram");
        // French gives other file suffixes, so each AssertPngs call finds one file per name even
        // though the English images are still in the folder.
        I2.Loc.LocalizationManager.CurrentLanguage = "French";
        SaveManager.instance.ExportImages();
        Do("wait 0.1");
        AssertPngs(pictures, "Analyses", "Statokinesigramme");

        // An empty gp.lock beside the program sends the export to the host's folder instead; the
        // finally deletes it so the other tests export to Pictures again.
        string gpLock = Path.Combine(AppContext.BaseDirectory, "gp.lock");
        File.WriteAllText(gpLock, "");
        try
        {
            SaveManager.instance.ExportImages();
            Do("wait 0.1");
        }
        finally
        {
            File.Delete(gpLock);
        }
        AssertPngs(Path.Combine(Folder, "C:/Users", Environment.UserName, "AppData/LocalLow/Solvira/GPData/Images"), "Analysis", "Statokinesigram");
        // Each image is also handed to the host as a hidden parameter, named in English and
        // holding the file path.
        CommunicationParameter[] hidden = SaveManager.instance.communicationManagerOutput.CommunicationModules[0].Parameters.Values.Where(p => !p.Visible).ToArray();
        Assert.Equal(new[] { "Analysis", "Statokinesigram" }, hidden.Select(p => p.Name["English"]));
        Assert.EndsWith("_Statokinesigram.png", hidden[1].Value);
    }

    private static void AssertPngs(string folder, params string[] names)
    {
        foreach (string name in names)
        {
            // Assert.Single fails on no match and on several, so two exports with the same suffix
            // in one folder would break the check.
            string file = Assert.Single(Directory.GetFiles(folder, "*_" + name + ".png"));
            // The file must start with the first four bytes of the PNG signature.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(file).Take(4));
        }
    }

    [Fact]
    public void QuitHandsEachVelocityTheMeansAndTheDifferencesToTheHost()
    {
        Assess(RightSwaysMore);
        Do("click NextButton", "wait 0.1");
        int before = Output.ToString().Length;
        Session.Quit();
        // Only the output written during Quit is kept, split into its non-empty lines; ten are
        // expected.
        string[] results = Output.ToString().Substring(before).Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        float rightClosed = Velocity(Trial(1)), leftClosed = Velocity(Trial(3));
        Assert.Equal(10, results.Length);
        // Condition numbers in these lines count from 1, so condition 2 is index 1, right foot
        // with eyes closed.
        Assert.Equal($"Velocity condition 2 trial 1: {rightClosed:F1} °/s", results[1]);
        Assert.Equal($"Mean right feet, eyes opened: {Velocity(Trial(0)):F1} °/s", results[5]);
        Assert.Equal($"Mean left feet, eyes closed: {leftClosed:F1} °/s", results[6]);
        Assert.Equal($"% difference, eyes closed: {(rightClosed - leftClosed) / leftClosed * 100:F1} %", results[9]);
    }
}
