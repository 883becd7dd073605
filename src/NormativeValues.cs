/*
 * Holds reference values for each age band: one score per stance condition, plus an eyes-opened
 * and an eyes-closed comparison value. It also picks the band for a given age or for the current
 * subject's age.
 */
using UnityEngine;


public class NormativeValues
{
    private int ageMin;
    private int ageMax;
    //Right feet, eyes opened ; Right feet, eyes closed ; Left feet, eyes opened ; Left feet, eyes closed
    private float[] ConditionScores; //in %

    /// <summary>
    /// Returned unchanged by GetComparisonOpened and GetComparisonClosed.
    /// </summary>
    private float ComparisonOpened;
    private float ComparisonClosed;

    //20-39
    public static readonly NormativeValues Normative2039 = new NormativeValues(20, 39, new float[] { 0.7f, 2.0f, 0.7f, 1.9f }, 16.2f, 18.5f);
    //40-59
    public static readonly NormativeValues Normative4059 = new NormativeValues(40, 59, new float[] { 0.9f, 2.9f, 0.9f, 2.7f }, 16.2f, 20.7f);
    //60-69
    public static readonly NormativeValues Normative6069 = new NormativeValues(60, 69, new float[] { 1.1f, 3.5f, 1.0f, 2.9f }, 13.8f, 22.0f);
    //70-79
    public static readonly NormativeValues Normative7079 = new NormativeValues(70, 79, new float[] { 1.4f, 4.0f, 1.5f, 4.3f }, 24.2f, 17.9f);

    public NormativeValues(int minAge, int maxAge, float[] condition, float comparisonOpened, float comparisonClosed)
    {
        ageMin = minAge;
        ageMax = maxAge;
        ConditionScores = condition;
        ComparisonOpened = comparisonOpened;
        ComparisonClosed = comparisonClosed;
    }

    //in %
    public float GetConditionScore(int condition)
    {
        // Turns the stored percentage into a fraction, e.g. 2.0 becomes 0.02; the index follows
        // the order noted on ConditionScores, which matches SequenceManager's condition numbering.
        return ConditionScores[condition] / 100;
    }

    public float GetAverage()
    {
        float total = 0;
        foreach (float val in ConditionScores)
        {
            total += val;
        }
        // Plain mean of all four stored percentages, e.g. the 20-39 band gives (0.7+2.0+0.7+1.9)/4
        // = 1.325.
        return (total / ConditionScores.Length);
    }

    //Return normative object for whatever age
    public static NormativeValues GetNormativeValues(int age)
    {
        // Open-ended at both ends: any age under 40, including under 20, gets the 20-39 band, and
        // any age of 70 or more gets the 70-79 band.
        if (age < 40)
        {
            return Normative2039;
        }
        else if (age < 60)
        {
            return Normative4059;
        }
        else if(age < 70)
        {
            return Normative6069;
        }
        else
        {
            return Normative7079;
        }
    }
    //Return normative object from current assessment age
    public static NormativeValues GetNormativeValues()
    {
        return GetNormativeValues(Variables.instance.Age);
    }
    /// <summary>
    /// Unlike GetConditionScore, these getters return the raw percentage.
    /// </summary>
    public float GetRightOpened()
    {
        return ConditionScores[0];
    }
    public float GetRightClosed()
    {
        return ConditionScores[1];
    }
    public float GetLeftOpened()
    {
        return ConditionScores[2];
    }
    public float GetLeftClosed()
    {
        return ConditionScores[3];
    }
    public float GetComparisonOpened()
    {
        return ComparisonOpened;
    }
    public float GetComparisonClosed()
    {
        return ComparisonClosed;
    }
}
