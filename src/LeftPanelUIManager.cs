/*
 * Owns one ConditionUI per condition and resets their trial rows and timer sliders at Start. It
 * keeps a single panel highlighted by dimming all of them before lighting the chosen one.
 */
using UnityEngine;

public class LeftPanelUIManager : MonoBehaviour {
    public ConditionUI[] ConditionPanels;

    #region Singleton
    public static LeftPanelUIManager instance;

    private void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            Destroy(this);
        }
    }
    #endregion

    private void Start() {
        InitPanels();
    }

    #region Init
    /// <summary>
    /// Relies on Variables.instance.TrialNumber already being set.
    /// </summary>
    public void InitPanels() {
        // Init each trial round number;
        foreach (ConditionUI panel in ConditionPanels) {
            panel.InitTrialNumber();
        }

        // Init each timer feedback;
        foreach (ConditionUI panel in ConditionPanels) {
            panel.ResetTimerFeedBackSlider();
        }
    }
    #endregion

    #region Background Light
    /// <summary>
    /// conditionNumber is used directly as a zero-based index into ConditionPanels.
    /// </summary>
    public void HighlightPanel(int conditionNumber) {
        if (conditionNumber <= 0 && conditionNumber > ConditionPanels.Length) {
            Debug.LogError("Condition number is not valid.");
            return;
        }

        // Dimming everything first clears the panel that was highlighted before.
        LowLightAllPanel();

        ConditionPanels[conditionNumber].HighlightPanel();
    }

    private void LowLightAllPanel() {
        foreach (ConditionUI panel in ConditionPanels) {
            panel.LowLightPanel();
        }
    }
    #endregion
}
