/*
 * Copies the patient's age and height, the trial count and the trial duration from menu controls
 * into the persistent Variables instance, and enables the start button only when age and height
 * are both filled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIManagerMenu : MonoBehaviour {
    public InputField AgeInputfield;
    public InputField HeightInputfield;
    public InputField TrialDurationInputfield;

    public Toggle[] TrialNumberToggles;
    public Slider TrialNumberSliderGhost;

    public Button StartButton;

    IEnumerator Start() {
        TrialDurationInputfield.text = Variables.instance.TrialDuration.ToString();

        // Waits one frame end before reading the ghost slider; the toggle index is TrialNumber
        // minus 1, so a slider value of 3 turns on TrialNumberToggles[2].
        yield return new WaitForEndOfFrame();

        Variables.instance.TrialNumber = (int)TrialNumberSliderGhost.value;
        TrialNumberToggles[Variables.instance.TrialNumber - 1].isOn = true;
    }

    void Update() {
        StartButton.interactable = AgeInputfield.text != "" && HeightInputfield.text != "";
    }

    #region Set Public Variables From Inputfield
    public void SetAgeFromInputfield() {
        Variables.instance.Age = int.Parse(AgeInputfield.text);
    }

    public void SetHeightFromInputfield() {
        Variables.instance.Height = int.Parse(HeightInputfield.text);
    }

    public void ClampAgeInputfield() {
        // An empty field stays empty; otherwise the number is clamped, so 7 becomes 10 and 150
        // becomes 130.
        AgeInputfield.text = (AgeInputfield.text == "") ? "" : Mathf.Clamp(int.Parse(AgeInputfield.text), 10, 130).ToString();
    }

    public void ClampHeightInputfield() {
        HeightInputfield.text = (HeightInputfield.text == "") ? "" : Mathf.Clamp(int.Parse(HeightInputfield.text), 80, 230).ToString();
    }

    public void CalibrateHeightFromCamera() {
        // Camera height is multiplied by 100, divided by the fixed factor, truncated to an int and
        // then clamped; a camera at 1.6 gives 170.
        HeightInputfield.text = ((int)(Camera.main.transform.position.y * 100 / 0.9380094f)).ToString();
        ClampHeightInputfield();
    }

    public void SetTrialNumber(int value) {
        Variables.instance.TrialNumber = value;
        TrialNumberSliderGhost.value = value;
    }

    public void SetDurationFromInputfield() {
        // An empty field falls back to 10.
        Variables.instance.TrialDuration = (TrialDurationInputfield.text == "") ? 10 : int.Parse(TrialDurationInputfield.text);
    }
    #endregion
}
