/*
 * Stores every trial's sampled platform positions, velocity, statokinesigram image, fall flag and
 * duration for each condition, and turns them into sway velocities and left-right comparisons.
 * SequenceManager fills a trial during a run: AddPosition on each fixed step, then SetVelocity and
 * SaveStatokinesigram, plus SetFall when the subject falls. The result screens read the stored
 * values back. The write methods and GetLastPosition take a one-based trial number and subtract
 * one, while GetTrialVelocity, GetStatokinesigram, GetDuration and GetFall take a zero-based
 * index. Start needs Variables.instance to be set, because Condition and Trial size themselves
 * from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataOutputManager : MonoBehaviour
{
    public class Condition
    {
        public Trial[] TrialsOutput;

        public Condition()
        {
            // One Trial per configured trial number, all created up front so later indexing never
            // meets null.
            TrialsOutput = new Trial[Variables.instance.TrialNumber];
            for (int i = 0; i < Variables.instance.TrialNumber; i++)
            {
                TrialsOutput[i] = new Trial();
            }
        }
    }

    public class Trial
    {
        public List<Vector2> Positions;
        public float Velocity;
        public Texture2D Statokinesigram;
        public bool Fall;
        public float Duration;

        public Trial()
        {
            Positions = new List<Vector2>();
            // 1024x1024 RGB texture without mipmaps, later overwritten by SaveStatokinesigram with
            // the rendered trace.
            Statokinesigram = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
            Fall = false;
            // Starts at the full trial duration; SetFall lowers it to the time actually run.
            Duration = Variables.instance.TrialDuration;
        }
    }

    public static DataOutputManager instance;

    public Condition[] conditionsOutput;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    private void Start()
    {
        conditionsOutput = new Condition[SequenceManager.ConditionNumber];
        for (int c = 0; c < SequenceManager.ConditionNumber; c++)
        {
            conditionsOutput[c] = new Condition();
        }
    }

    public Vector2 GetLastPosition(int condition, int trial)
    {
        // Reads the final element, so the list must hold at least one position or index -1 throws;
        // SequenceManager.FixedUpdate adds a position just before calling this.
        return conditionsOutput[condition].TrialsOutput[trial - 1].Positions[conditionsOutput[condition].TrialsOutput[trial - 1].Positions.Count - 1];
    }

    public void ClearPositions(int condition, int trial)
    {
        conditionsOutput[condition].TrialsOutput[trial - 1].Positions.Clear();
    }

    public float GetTrialVelocity(int condition, int trial)
    {
        // Zero-based trial index, matching the export loops over 0..TrialNumber-1.
        return conditionsOutput[condition].TrialsOutput[trial].Velocity;
    }

    public float GetConditionVelocity(int condition)
    {
        float returnValue = 0;
        for (int t = 0; t < Variables.instance.TrialNumber; t++)
        {
            returnValue += conditionsOutput[condition].TrialsOutput[t].Velocity;
        }
        // Every trial is averaged in, including fallen ones, whose velocity is taken over the
        // shorter time they ran.
        returnValue /= Variables.instance.TrialNumber;
        return returnValue;
    }

    public float GetMeanVelocity(bool rightFeet, bool openedEyes)
    {
        float total = 0;
        int nbCondition = 0;
        for (int c = 0; c < SequenceManager.ConditionNumber; c++)
        {
            // With four conditions, each feet/eyes pair matches exactly one condition (right
            // opened 0, right closed 1, left opened 2, left closed 3), so the mean is that
            // condition's averaged velocity.
            if ((rightFeet && SequenceManager.ConditionIsRightFeet(c)) || (!rightFeet && SequenceManager.ConditionIsLeftFeet(c)))
            {
                if ((openedEyes && SequenceManager.ConditionIsEyesOpened(c)) || (!openedEyes && SequenceManager.ConditionIsEyesClosed(c)))
                {
                    total += GetConditionVelocity(c);
                    nbCondition++;
                }
            }
        }
        return total / nbCondition;
    }

    public float GetFeetDifference(bool eyesOpened)
    {
        // Left is the reference: e.g. left 2.0 and right 2.5 °/s give (2.5-2.0)/2.0*100 = 25%.
        return DifferencePercentage(GetMeanVelocity(false, eyesOpened), GetMeanVelocity(true, eyesOpened));
    }

    public Texture2D GetStatokinesigram(int condition, int trial)
    {
        return conditionsOutput[condition].TrialsOutput[trial].Statokinesigram;
    }

    public float GetDuration(int condition, int trial)
    {
        return conditionsOutput[condition].TrialsOutput[trial].Duration;
    }
    
    public bool GetFall(int condition, int trial)
    {
        return conditionsOutput[condition].TrialsOutput[trial].Fall;
    }

    public void AddPosition(Vector2 newPosition, int condition, int trial)
    {
        conditionsOutput[condition].TrialsOutput[trial - 1].Positions.Add(newPosition);
    }
    
    public void SetVelocity(int condition, int trial)
    {
        // Throws rather than compute a velocity from no samples.
        if(conditionsOutput[condition].TrialsOutput[trial - 1].Positions.Count == 0)
        {
            throw new System.Exception("Trying to set Velocity of an empty trial.");
        }
        float newVelocity = 0;
        // Starting from the first sample makes the first step length zero, so the sum counts only
        // moves between consecutive samples.
        Vector2 oldPosition = ValueToPosition(conditionsOutput[condition].TrialsOutput[trial - 1].Positions[0]);
        
        foreach (Vector2 position in conditionsOutput[condition].TrialsOutput[trial - 1].Positions)
        {
            // Each step is turned into a sway angle before summing, so the total is an angular
            // path in degrees; dividing by seconds below gives °/s.
            newVelocity += DistanceToSwayAngle(Vector2.Distance(oldPosition, ValueToPosition(position)));
            oldPosition = ValueToPosition(position);
        }

        // Divided by the trial's own duration, which a fall shortens to the time it ran.
        conditionsOutput[condition].TrialsOutput[trial - 1].Velocity = newVelocity / conditionsOutput[condition].TrialsOutput[trial - 1].Duration;
    }

    public void SaveStatokinesigram(int condition, int trial)
    {
        // ReadPixels copies from whichever RenderTexture is active, so the drawer's texture is
        // made active first; Apply then uploads the copied pixels.
        RenderTexture.active = StatokinesigramDrawer.instance.StatokinesigramRenderer;
        conditionsOutput[condition].TrialsOutput[trial - 1].Statokinesigram.ReadPixels(new Rect(0, 0, StatokinesigramDrawer.instance.StatokinesigramRenderer.width, StatokinesigramDrawer.instance.StatokinesigramRenderer.height), 0, 0);
        conditionsOutput[condition].TrialsOutput[trial - 1].Statokinesigram.Apply();
    }

    public void SetFall(int condition, int trial, float time)
    {
        conditionsOutput[condition].TrialsOutput[trial - 1].Fall = true;
        // time is the elapsed seconds at the fall, and SetVelocity divides by this shorter
        // duration.
        conditionsOutput[condition].TrialsOutput[trial - 1].Duration = time;
    }
    public void ToggleFall(int condition, int trial)
    {
        // Flips the flag only; Duration keeps whatever value it had.
        conditionsOutput[condition].TrialsOutput[trial - 1].Fall = !conditionsOutput[condition].TrialsOutput[trial - 1].Fall;
    }
    public void ResetTrial(int condition, int trial)
    {
        conditionsOutput[condition].TrialsOutput[trial - 1].Positions.Clear();
        // The old texture is destroyed before being replaced, so a reset leaves no unreferenced
        // texture behind.
        Destroy(conditionsOutput[condition].TrialsOutput[trial - 1].Statokinesigram);
        conditionsOutput[condition].TrialsOutput[trial - 1].Statokinesigram = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
        conditionsOutput[condition].TrialsOutput[trial - 1].Fall = false;
        conditionsOutput[condition].TrialsOutput[trial - 1].Duration = Variables.instance.TrialDuration;
    }

    private float DifferencePercentage(float value1, float value2)
    {
        // A zero reference returns 0 instead of dividing by zero.
        if(value1 == 0)
        {
            return 0;
        }
        return ((value2 - value1) / Mathf.Abs(value1)) * 100;
    }

    public float DistanceToSwayAngle(float distance)
    {
        //return sin-1(distance/height of the com) in deg.
        //multiply height by 0.5527 to get distance to center of mass of the trunk.
        return Mathf.Asin(distance / (Variables.instance.Height * 0.5527f)) * Mathf.Rad2Deg;

    }

    private Vector2 ValueToPosition(Vector2 value)
    {
        // Scales the axis value by the platform half sizes and by 100; e.g. half width 0.4 and x
        // 0.5 give 20.
        return new Vector2(DataInputManager.instance.StaticVRHalfWidth * value.x * 100, DataInputManager.instance.StaticVRHalfLength * value.y * 100);
    }
    public float ValueToSwayAngle(Vector2 value)
    {
        // Measures distance from the origin, giving one sample's sway angle from centre rather
        // than a step between samples.
        return DistanceToSwayAngle(Vector2.Distance(Vector2.zero, ValueToPosition(value)));
    }
}
