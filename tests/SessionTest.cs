using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// A person's session in the player, its output and the console's caught; pictures go to a folder of
/// the tests' own.
/// </summary>
public abstract class SessionTest : IDisposable
{
    protected static readonly string Folder = Directory.CreateTempSubdirectory("assessment").FullName;
    private readonly TextWriter console = Console.Out;
    protected readonly StringWriter Output = new StringWriter();
    protected Session Session;

    static SessionTest()
    {
        Environment.SetEnvironmentVariable("HOME", Folder);
        Directory.CreateDirectory(Path.Combine(Folder, "Pictures"));
        Environment.CurrentDirectory = Folder;
    }

    protected SessionTest()
    {
        Console.SetOut(Output);
        I2.Loc.LocalizationManager.CurrentLanguage = "English";
    }

    public void Dispose() => Console.SetOut(console);

    protected void Start(string platformFile = null) => Session = new Session(Output, platformFile);

    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Session.Execute(command);
        }
    }

    /// <summary>
    /// A recording whose x goes back and forth between 0 and the amplitude of each sample.
    /// </summary>
    protected static string Recording(Func<int, float> amplitude, int samples)
    {
        string file = Path.Combine(Folder, Guid.NewGuid() + ".csv");
        File.WriteAllLines(file, Enumerable.Range(0, samples).Select(i => (i % 2 == 0 ? 0 : amplitude(i)).ToString(System.Globalization.CultureInfo.InvariantCulture) + ",0"));
        return file;
    }

    /// <summary>
    /// Age 45, height 170, one trial a condition of 1 s, up to the notification after the trials of
    /// the given number of conditions; the trial of condition fallAt ends by a fall after about 0.5 s.
    /// </summary>
    protected void Assess(string platformFile, int conditions = 4, int fallAt = -1)
    {
        Start(platformFile);
        Do("type AgeInputfield 45", "type HeightInputfield 170", "toggle TrialNumberToggles[0]", "type TrialDurationInputfield 1",
            "wait 0.1", "click StartButton", "wait 0.1");
        for (int condition = 0; condition < conditions; condition++)
        {
            Do("click NextButton", condition == fallAt ? "wait 3.5" : "wait 4.5");
            if (condition == fallAt)
            {
                Do("click FallButton");
            }
        }
    }

    /// <summary>
    /// The sway velocity of a trial, worked out from its positions: the sway angle of each step on a
    /// 1000 + 100 mm by 1000 mm platform, for a height of 170 cm, over the trial's duration.
    /// </summary>
    protected static float Velocity(DataOutputManager.Trial trial)
    {
        double path = 0;
        for (int i = 1; i < trial.Positions.Count; i++)
        {
            double dx = (trial.Positions[i].x - trial.Positions[i - 1].x) * 55, dy = (trial.Positions[i].y - trial.Positions[i - 1].y) * 50;
            path += Math.Asin(Math.Sqrt(dx * dx + dy * dy) / (170 * 0.5527)) * 180 / Math.PI;
        }
        return (float)(path / trial.Duration);
    }

    protected static DataOutputManager.Trial Trial(int condition, int trial = 0) => DataOutputManager.instance.conditionsOutput[condition].TrialsOutput[trial];
}
