/*
 * Checks rules that need no running session: the normative age bands, how CommandLineArgs matches
 * flags, which foot and eye state each condition number means, and IconsManager's empty text
 * outside conditions 0 to 3.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The rules that need no scene.
/// </summary>
public class RulesTests
{
    [Fact]
    public void NormativeValuesFollowAgeBands()
    {
        // Ages below 40, even 12, give the 20 to 39 band, and 95 still gives 70 to 79: there is no
        // cut-off at either end.
        Assert.Same(NormativeValues.Normative2039, NormativeValues.GetNormativeValues(12));
        Assert.Same(NormativeValues.Normative2039, NormativeValues.GetNormativeValues(39));
        Assert.Same(NormativeValues.Normative4059, NormativeValues.GetNormativeValues(40));
        Assert.Same(NormativeValues.Normative4059, NormativeValues.GetNormativeValues(59));
        Assert.Same(NormativeValues.Normative6069, NormativeValues.GetNormativeValues(60));
        Assert.Same(NormativeValues.Normative7079, NormativeValues.GetNormativeValues(70));
        Assert.Same(NormativeValues.Normative7079, NormativeValues.GetNormativeValues(95));
        Assert.Equal(2.9f, NormativeValues.Normative4059.GetRightClosed());
        // Condition 1 is right foot with eyes closed, and its score 0.029 is that band's norm of
        // 2.9 divided by 100.
        Assert.Equal(0.029f, NormativeValues.Normative4059.GetConditionScore(1), 5);
    }

    [Fact]
    public void CommandLineArgsIgnoreCaseAndDashesOfTheArguments()
    {
        Assert.False(CommandLineArgs.Contains("rulestestflag"));
        // The added argument loses its dashes and case; a query is matched without regard to case
        // but keeps its dashes, so rules-test-flag finds nothing.
        CommandLineArgs.Add("--Rules-Test-Flag");
        Assert.True(CommandLineArgs.Contains("rulestestflag"));
        Assert.True(CommandLineArgs.Contains("RulesTestFlag"));
        Assert.False(CommandLineArgs.Contains("rules-test-flag"));
    }

    [Fact]
    public void ConditionsAreRightFootFirstAndEyesOpenedOnEvenNumbers()
    {
        Assert.Equal(new[] { true, true, false, false }, new[] { 0, 1, 2, 3 }.Select(SequenceManager.ConditionIsRightFeet));
        Assert.Equal(new[] { false, false, true, true }, new[] { 0, 1, 2, 3 }.Select(SequenceManager.ConditionIsLeftFeet));
        Assert.Equal(new[] { true, false, true, false }, new[] { 0, 1, 2, 3 }.Select(SequenceManager.ConditionIsEyesOpened));
        Assert.Equal(new[] { false, true, false, true }, new[] { 0, 1, 2, 3 }.Select(SequenceManager.ConditionIsEyesClosed));
    }

    [Fact]
    public void IconsManagerGivesNoTextOutsideTheFourConditions()
    {
        // A bare GameObject is enough here; 4 and -1 lie outside 0 to 3 and give empty text, while
        // 3 is a left-foot condition.
        var icons = new GameObject().AddComponent<IconsManager>();
        Assert.Equal("", icons.GetEyeTextFromCondition(4));
        Assert.Equal("", icons.GetFeetTextFromCondition(-1));
        Assert.Equal("Left feet", icons.GetFeetTextFromCondition(3));
    }
}
