/*
 * Drives the player with text commands through a Session and checks what a person gets: the menu's
 * limits and defaults, height from the headset, autostart, the conditions with their prompts and
 * black filter, and falls with redo. Most tests use Assess, which fills age 45, height 170 and 1 s
 * trials and plays a recording file as the platform, then read the stored trials back through
 * Trial.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu and the assessment, as a person runs them in the player.
/// </summary>
public class PlayerTests : SessionTest
{
    [Fact]
    public void MenuClampsAgeAndHeightAndStartsOnlyWhenBothAreFilled()
    {
        Start();
        // Expected clamping, traced below: age 5 becomes 10, height 300 becomes 230, and height 50
        // becomes 80.
        Do("type AgeInputfield 5", "type HeightInputfield 300");
        Assert.Equal("10", Session.Find<InputField>("AgeInputfield").text);
        Assert.Equal("230", Session.Find<InputField>("HeightInputfield").text);
        // The last age entry carries no text, so the StartButton click is expected to be refused
        // with a message.
        Do("type AgeInputfield 200", "type HeightInputfield 50", "type AgeInputfield", "wait 0.1", "click StartButton");
        Assert.Equal("80", Session.Find<InputField>("HeightInputfield").text);
        Assert.Contains("StartButton can't be clicked now.", Output.ToString());
        // Compared with == so that a destroyed instance also counts as null through the Object
        // operator; Assert.Null only sees a real null reference.
        Assert.True(SequenceManager.instance == null);

        // An empty TrialDurationInputfield is expected to fall back to 10 s, and picking the
        // second trial-number toggle to switch off the third and give 2 trials.
        Do("type AgeInputfield 45", "type TrialDurationInputfield", "toggle TrialNumberToggles[1]", "wait 0.1");
        Assert.False(Session.Find<Toggle>("TrialNumberToggles[2]").isOn);
        Do("click StartButton", "wait 0.1");
        Assert.Equal((45, 80, 10, 2), (Variables.instance.Age, Variables.instance.Height, Variables.instance.TrialDuration, Variables.instance.TrialNumber));
        Assert.NotNull(Session.Find<Button>("NextButton"));
    }

    [Fact]
    public void HeightComesFromTheHeadset()
    {
        Start();
        Do("headset 1.60", "click CalibrateButton");
        Assert.Equal("170", Session.Find<InputField>("HeightInputfield").text);
    }

    [Fact]
    public void AutostartStartsTheMenuAndTheFirstTrialOnce()
    {
        // CommandLineArgs keeps its arguments in static state, so the finally block removes the
        // flag again; without that it would reach the later tests, which share the process.
        CommandLineArgs.Add("autostart");
        try
        {
            Start();
            // No StartButton click here: autostart is expected to start trial 1 with its
            // countdown, and once that trial ends at the NextButton, no second trial starts by
            // itself.
            Do("type AgeInputfield 45", "type HeightInputfield 170", "type TrialDurationInputfield 1", "wait 0.5");
            Assert.Equal(1, SequenceManager.instance.GetCurrentTrialNumber());
            Assert.NotNull(Session.Find<Text>("Countdown"));
            Do("wait 4.5");
            Assert.NotNull(Session.Find<Button>("NextButton"));
            Assert.Equal(1, SequenceManager.instance.GetCurrentTrialNumber());
        }
        finally
        {
            ((List<string>)typeof(CommandLineArgs).GetField("_additionnalArgs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Remove("autostart");
        }
    }

    [Fact]
    public void ConditionsRunInOrderSamplingThePlatformWithPromptsOnEyesChanges()
    {
        // 400 samples alternating between 0 and 0.01 with 1 s trials: the first trial should hold
        // 49 to 51 positions, and its stored velocity should match the one Velocity works out from
        // them, to 3 decimals.
        Assess(Recording(i => 0.01f, 400), 1);
        Assert.InRange(Trial(0).Positions.Count, 49, 51);
        Assert.Equal(Velocity(Trial(0)), Trial(0).Velocity, 3);
        // After condition 0 the eye text already reads Closed eyes, for condition 1, which
        // RulesTests shows is eyes closed.
        Assert.Equal("TrialDone", Session.Find<ConditionUI>("ConditionPanels[0]").TrialFeedbackImage[0].transform.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal("Closed eyes", Session.Find<Text>("EyeDescriptionText").text);

        // Condition 1 should play the close-eyes prompt and show BlackFilter while the line
        // renderer keeps drawing.
        Do("click NextButton", "wait 3.5");
        Assert.Equal(1, SequenceManager.instance.CurrentCondition);
        Assert.Contains("[sound] EN_EyesCloseAudioClip", Output.ToString());
        Assert.NotNull(Session.Find<Transform>("BlackFilter"));
        Assert.True(Session.Find<LineRenderer>("PositionsLineRenderer").positionCount > 20);

        // Condition 2 has eyes open again, so the open-eyes prompt plays and BlackFilter is gone.
        Do("wait 1", "click NextButton", "wait 0.1");
        Assert.Equal(2, SequenceManager.instance.CurrentCondition);
        Assert.Contains("[sound] EN_EyesOpenAudioClip", Output.ToString());
        Assert.Null(Session.Find<Transform>("BlackFilter"));
    }

    [Fact]
    public void TheNextTrialsLineStartsAtItsFirstSampleEvenWhereThePreviousOneEnded()
    {
        string still = Path.Combine(Folder, "still.csv");
        // A single sample at x 0.3: the next trial's line must begin with one point of its own,
        // not carry on from where the first trial ended.
        File.WriteAllText(still, "0.3,0");
        Assess(still, 1);
        Do("click NextButton", "wait 3.5");
        Assert.Equal(1, Session.Find<LineRenderer>("PositionsLineRenderer").positionCount);
    }

    [Fact]
    public void FallEndsTheTrialAndCanBeMarkedAfterwardsOrRedone()
    {
        // fallAt 0 makes Assess wait 3.5 s instead of 4.5 before clicking FallButton, so the trial
        // is expected to stop after about half a second.
        Assess(Recording(i => 0.01f, 400), 1, fallAt: 0);
        Assert.True(Trial(0).Fall);
        Assert.InRange(Trial(0).Duration, 0.45f, 0.65f);
        Assert.Null(Session.Find<Button>("FallButton"));

        Texture2D fallenImage = Trial(0).Statokinesigram;
        // Redo should clear the positions, destroy the texture (hence the == null check) and reset
        // the fall flag.
        Do("click RedoButton", "wait 0.1");
        Assert.Empty(Trial(0).Positions);
        Assert.True(fallenImage == null);
        Assert.False(Trial(0).Fall);
        // After a full 1 s trial, FallButton marks a fall without shortening Duration, and a
        // second click takes the mark off.
        Do("wait 4.5", "click FallButton");
        Assert.True(Trial(0).Fall);
        Assert.Equal(1f, Trial(0).Duration);
        Do("click FallButton");
        Assert.False(Trial(0).Fall);
    }
}
