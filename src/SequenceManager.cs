/*
 * Drives the assessment through a fixed sequence: every trial of condition 0, then of 1, 2 and 3.
 * Each trial is a countdown, a timed recording, and an end that computes velocity and saves the
 * trace. Update advances the timer and ends a trial at TrialDuration, while FixedUpdate samples
 * the platform on each physics step into DataOutputManager and StatokinesigramDrawer. UI buttons
 * call StartTrial, RestartTrial, SetFall and ToggleFall. The current condition and its
 * per-condition trial count, read through GetCurrentTrialNumber, locate the trial being written.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SequenceManager : MonoBehaviour
{
    /// <summary>
    /// Conditions 0 and 1 are right feet and 2 and 3 are left; even numbers are eyes opened.
    /// </summary>
    public const int ConditionNumber = 4;
    private int[] Sequence;
    private int currentSequenceIndex;
    private int[] trialsPerCondition;
    private bool sequenceIsRunning = false;
    /// <summary>
    /// Seconds recorded in the current trial; EndTrial resets it to 0.
    /// </summary>
    private float elapsedTime;

    public int CurrentCondition { get; private set; }

    public static SequenceManager instance;

    private bool firstStart = true;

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
        InitSequence();
        InitVariables();
    }

    private void Update()
    {
        if(sequenceIsRunning)
        {
            elapsedTime += Time.deltaTime;
            SetCurrentTimerSlider(elapsedTime / Variables.instance.TrialDuration);
            // A trial ends only once, because EndTrial clears sequenceIsRunning and later frames
            // stop counting.
            if (elapsedTime >= Variables.instance.TrialDuration)
            {
                EndTrial(false);
            }
        }
    }

    private void FixedUpdate()
    {
        if (sequenceIsRunning)
        {
            // Sampled at the fixed timestep, so the number of positions follows the physics rate,
            // not the frame rate.
            DataOutputManager.instance.AddPosition(DataInputManager.instance.GetCurrentPosition(true), CurrentCondition, GetCurrentTrialNumber());
            StatokinesigramDrawer.instance.DrawPoint(DataOutputManager.instance.GetLastPosition(CurrentCondition, GetCurrentTrialNumber()));
        }
    }

    private void InitSequence()
    {
        // e.g. TrialNumber 3 gives [0,0,0,1,1,1,2,2,2,3,3,3], with all trials of one condition
        // before the next.
        Sequence = new int[ConditionNumber * Variables.instance.TrialNumber];

        int index = 0;
        for (int c = 0; c < ConditionNumber; c++)
        {
            for (int t = 0; t < Variables.instance.TrialNumber; t++)
            {
                Sequence[index] = c;
                index++;
            }
        }
    }

    private void InitVariables()
    {
        // -1 so the first SetNextTrial moves to index 0.
        currentSequenceIndex = -1;
        // Counts trials started per condition; after SetNextTrial it holds the current one-based
        // trial number.
        trialsPerCondition = new int[ConditionNumber];
        elapsedTime = 0;
    }

    private void InitCondition()
    {
        //if open -> close
        if (SequenceManager.ConditionIsEyesClosed(CurrentCondition) && SequenceManager.ConditionIsEyesOpened(GetPreviousCondition()))
        {
            // A cue plays only when the eye state changes from the previous sequence entry; on the
            // first trial the previous condition is reported as 0, which is eyes opened.
            AudioManager.instance.PlayCloseEyes();
        }
        else if (SequenceManager.ConditionIsEyesOpened(CurrentCondition) && SequenceManager.ConditionIsEyesClosed(GetPreviousCondition()))
        {
            AudioManager.instance.PlayOpenEyes();
        }

        // The overlay follows the condition itself, so it covers every eyes-closed trial whether
        // or not a cue played.
        BlackFilterManager.instance.Enable(SequenceManager.ConditionIsEyesClosed(CurrentCondition));
    }

    public void StartTrial()
    {
        // Once the last entry has started, the same call shows results, turns the overlay off and
        // exports images instead.
        if (!AssessmentIsOver())
        {
            firstStart = false;
            //Go to next trial only if it is not the first
            if (firstStart == false)
            {
                SetNextTrial();
            }
            UIManager.instance.FallButton.SetActive(false);


            InitCondition();
            StartCoroutine(CountdownAndStart());
        }
        else
        {
            UIManager.instance.EnableResultPanel();
            BlackFilterManager.instance.Enable(false);
            SaveManager.instance.ExportImages();
        }
    }

    public void RestartTrial()
    {
        // Clears the current trial's data and reruns it without advancing the sequence or the
        // per-condition count.
        DataOutputManager.instance.ResetTrial(CurrentCondition, GetCurrentTrialNumber());
        InitCondition();
        RefreshConditionsUI();
        StartCoroutine(CountdownAndStart());
    }

    private IEnumerator CountdownAndStart()
    {
        //enable countdown prefab
        float countdownDuration = 2.9f;
        UIManager.instance.Countdown.gameObject.SetActive(true);

        while (countdownDuration > 0)
        {
            // Starting from 2.9, the display reads 3, 2, 1 because Ceil rounds each remaining
            // fraction up.
            UIManager.instance.Countdown.text = Mathf.Ceil(countdownDuration).ToString();
            // Fraction of the current second already elapsed, e.g. 2.9 remaining gives 0.1 and
            // 2.05 gives about 0.95.
            UIManager.instance.SetCountDownOverDelta(1f - countdownDuration % 1f);
            countdownDuration -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        //disable countdown prefab
        UIManager.instance.Countdown.gameObject.SetActive(false);

        //wait one frame to avoid delta time of countdown to the begining of the task
        yield return new WaitForEndOfFrame();
        // start task
        sequenceIsRunning = true;
        // The fall button is shown only while a trial is recording; EndTrial and StartTrial hide
        // it again.
        UIManager.instance.FallButton.SetActive(true);
    }

    public void SetFall()
    {
        // elapsedTime is stored before EndTrial resets it to 0.
        DataOutputManager.instance.SetFall(CurrentCondition, GetCurrentTrialNumber(), this.elapsedTime);
        EndTrial(true);
    }

    public void ToggleFall()
    {
        DataOutputManager.instance.ToggleFall(CurrentCondition, GetCurrentTrialNumber());
        // GetFall takes a zero-based index, hence the minus one.
        SetCurrentTrialState(DataOutputManager.instance.GetFall(CurrentCondition, GetCurrentTrialNumber() - 1) ? ConditionUI.TrialState.Fall : ConditionUI.TrialState.Done);
    }

    private void SetNextTrial()
    {
        currentSequenceIndex++;
        CurrentCondition = Sequence[currentSequenceIndex];
        // The count is raised after the condition changes, so it counts the trial now starting.
        trialsPerCondition[CurrentCondition]++;
        RefreshConditionsUI();
    }

    private void EndTrial(bool hasFallen)
    {
        sequenceIsRunning = false;
        elapsedTime = 0;

        SetCurrentTrialState(hasFallen ? ConditionUI.TrialState.Fall : ConditionUI.TrialState.Done);
        // Order matters: velocity needs the sampled positions, and the trace is read from the
        // render texture before ClearPoints empties the line. SetVelocity throws if no fixed step
        // has sampled a position yet.
        DataOutputManager.instance.SetVelocity(CurrentCondition, GetCurrentTrialNumber());
        DataOutputManager.instance.SaveStatokinesigram(CurrentCondition, GetCurrentTrialNumber());
        StatokinesigramDrawer.instance.ClearPoints();
        UIManager.instance.FallButton.SetActive(false);
        UIManager.instance.NotificationEndTrial.SetActive(true);
    }

    public int GetCurrentTrialNumber()
    {
        return trialsPerCondition[CurrentCondition];
    }

    public static bool ConditionIsRightFeet(int condition)
    {
        // ConditionNumber / 2 is 2, so conditions 0 and 1 are right feet.
        return condition < (ConditionNumber / 2);
    }

    public static bool ConditionIsLeftFeet(int condition)
    {
        return !ConditionIsRightFeet(condition);
    }

    public static bool ConditionIsEyesOpened(int condition)
    {
        return condition % 2 == 0;
    }

    public static bool ConditionIsEyesClosed(int condition)
    {
        return !ConditionIsEyesOpened(condition);
    }

    public int GetPreviousCondition() 
    {
        if (currentSequenceIndex > 0)
        {
            return Sequence[currentSequenceIndex - 1];
        }
        return 0;
    }

    public int GetNextCondition()
    {
        if (currentSequenceIndex < (Sequence.Length - 1))
        {
            return Sequence[currentSequenceIndex + 1];
        }
        return 2;
    }

    //Returns false until the last trial is done
    public bool AssessmentIsOver()
    {
        // With 12 entries this turns true once the index reaches 11, the last entry.
        return ((currentSequenceIndex + 1) >= Sequence.Length);
    }

    private void RefreshConditionsUI()
    {
        HighlightCurrentCondition();
        SetCurrentTrialState(ConditionUI.TrialState.Running);
    }

    private void HighlightCurrentCondition()
    {
        LeftPanelUIManager.instance.HighlightPanel(CurrentCondition);
    }
    
    private void SetCurrentTrialState(ConditionUI.TrialState state)
    {
        // Panels are indexed by condition, and trials within a panel by the one-based trial
        // number.
        LeftPanelUIManager.instance.ConditionPanels[CurrentCondition].SetTrialState(GetCurrentTrialNumber(), state);
    }

    private void SetCurrentTimerSlider(float newValue)
    {
        LeftPanelUIManager.instance.ConditionPanels[CurrentCondition].SetTimerFeedbackSlider(newValue);
    }
}
