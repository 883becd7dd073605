/*
 * Drives one condition's panel: a background that is highlighted or dimmed, a timer slider, and a
 * row of trial images whose colour and child icon show each trial's state. Trial numbers passed to
 * the state methods are one-based, while InitTrialNumber works on zero-based indices. A running
 * trial's icon spins in a coroutine. StopIconRotation ends that spin by clearing the shared
 * trialRunning flag and stopping every coroutine on this component, then resets the icon's
 * rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConditionUI : MonoBehaviour {
    #region Public parameters
    public Image BackgroundImage;
    public Slider TimerFeedbackSlider;

    public Image[] TrialFeedbackImage;
    #endregion

    #region Private Variable
    public enum TrialState { Waiting, Running, Fall, Done };
    /// <summary>
    /// Shared by every trial on this panel; clearing it ends the loop of whichever rotation
    /// coroutine is running.
    /// </summary>
    private bool trialRunning;
    #endregion

    #region Init
    /// <summary>
    /// Shows images whose zero-based index is below Variables.instance.TrialNumber and hides the
    /// rest; with 5 images and 3 trials, images 0 to 2 stay visible.
    /// </summary>
    public void InitTrialNumber() {
        for (int trial = 0; trial < TrialFeedbackImage.Length; trial++) {
            //Active the exact number of trial image;
            TrialFeedbackImage[trial].gameObject.SetActive((trial < Variables.instance.TrialNumber));
        }
    }
    #endregion

    #region Background Light
    public void HighlightPanel() {
        BackgroundImage.color = CustomColor.instance.BlueHighlightedUI;
    }

    public void LowLightPanel() {
        Color newColor = CustomColor.instance.WhiteBackgroundUI;
        // Keeps the configured background colour at 40% opacity to dim the panel.
        newColor.a = .4f;
        BackgroundImage.color = newColor;
    }
    #endregion

    #region Trial Panel
    /// <summary>
    /// Expects a one-based trial number, so trial 1 updates TrialFeedbackImage[0]; Running is the
    /// only state that starts a rotation, and the others stop it first.
    /// </summary>
    public void SetTrialState(int trial, TrialState state) {
        switch (state) {
            case TrialState.Waiting:
                StopIconRotation(trial);
                SetTrialFeedbackColor(trial, CustomColor.instance.DarkGreySolvira);
                SetTrialFeedbackIcon(trial, IconsManager.instance.TrialWaiting);
                break;
            case TrialState.Running:
                SetTrialFeedbackColor(trial, CustomColor.instance.OrangeSolvira);
                SetTrialFeedbackIcon(trial, IconsManager.instance.TrialRunning);
                StartCoroutine(RotateIconOverTime(trial));
                break;
            case TrialState.Fall:
                StopIconRotation(trial);
                SetTrialFeedbackColor(trial, CustomColor.instance.OrangeSolvira);
                SetTrialFeedbackIcon(trial, IconsManager.instance.TrialFall);
                break;
            case TrialState.Done:
                StopIconRotation(trial);
                SetTrialFeedbackColor(trial, CustomColor.instance.BlueSolvira);
                SetTrialFeedbackIcon(trial, IconsManager.instance.TrialDone);
                break;
        }
    }

    private void SetTrialFeedbackColor(int trial, Color color) {
        TrialFeedbackImage[trial - 1].color = color;
    }

    private void SetTrialFeedbackIcon(int trial, Sprite icon) {
        TrialFeedbackImage[trial - 1].transform.GetChild(0).GetComponent<Image>().sprite = icon;
    }

    IEnumerator RotateIconOverTime(int trial) {
        trialRunning = true;

        while (trialRunning) {
            // Turns the child icon clockwise about the z axis at 100 degrees per second, scaled by
            // frame time.
            TrialFeedbackImage[trial - 1].transform.GetChild(0).transform.localEulerAngles -= Vector3.forward * Time.deltaTime * 100;
            yield return new WaitForEndOfFrame();
        }
    }

    private void StopIconRotation(int trial) {
        trialRunning = false;
        StopAllCoroutines();
        TrialFeedbackImage[trial - 1].transform.GetChild(0).transform.localEulerAngles = Vector3.zero;
    }
    #endregion

    #region Timer Panel
    public void SetTimerFeedbackSlider(float newValue) {
        TimerFeedbackSlider.value = newValue;
    }

    public void ResetTimerFeedBackSlider() {
        SetTimerFeedbackSlider(0);
    }
    #endregion
}
