/*
 * Fills the results screen once the assessment is over. It shows the mean sway velocity for each
 * foot with eyes open and closed, the left-right difference for each eye state, and markers for
 * the values from NormativeValues. Each velocity and comparison slider is coloured blue when below
 * its normative value and orange otherwise. The screen is filled only on the first enable after
 * the assessment ends; later enables keep the values already shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultAnalysis : MonoBehaviour {
    #region Public Variables
    [Header("Opened eyes velocity")]
    public Text OpenedLeftText;
    public Slider OpenedLeftSlider;
    public RectTransform OpenedLeftNorm;
    public Text OpenedLeftNormText;
    public Text OpenedRightText;
    public Slider OpenedRightSlider;
    public RectTransform OpenedRightNorm;
    public Text OpenedRightNormText;

    [Header("Opened eyes comparison")]
    public Text OpenedComparisonText;
    public Slider OpenedLeftComparisonSlider;
    public Slider OpenedRightComparisonSlider;
    public RectTransform OpenedComparisonLeftNorm;
    public Text OpenedComparisonLeftNormText;
    public RectTransform OpenedComparisonRightNorm;
    public Text OpenedComparisonRightNormText;

    [Header("Closed eyes velocity")]
    public Text ClosedLeftText;
    public Slider ClosedLeftSlider;
    public RectTransform ClosedLeftNorm;
    public Text ClosedLeftNormText;
    public Text ClosedRightText;
    public Slider ClosedRightSlider;
    public RectTransform ClosedRightNorm;
    public Text ClosedRightNormText;

    [Header("Closed eyes comparison")]
    public Text ClosedComparisonText;
    public Slider ClosedLeftComparisonSlider;
    public Slider ClosedRightComparisonSlider;
    public RectTransform ClosedComparisonLeftNorm;
    public Text ClosedComparisonLeftNormText;
    public RectTransform ClosedComparisonRightNorm;
    public Text ClosedComparisonRightNormText;
    #endregion

    #region Private Variables
    /// <summary>
    /// Cleared after the first fill; an enable before the assessment ends leaves it true, so a
    /// later enable can still fill the screen.
    /// </summary>
    private bool firstStart = true;
    #endregion

    void OnEnable() {
        if (SequenceManager.instance.AssessmentIsOver() && firstStart) {
            // Order matters: each colour step reads the value its sliders were just given, so
            // values must be set before colours.
            SetVelocityText();
            SetVelocitySliderValue();
            SetVelocitySliderColor();
            SetComparisonSliderValue();
            SetComparisonSliderColor();

            SetNormativeValuesText();
            SetNormativeValuesThresholds();
            firstStart = false;
        }
    }

    #region Velocity
    private void SetVelocityText() {
        // The target fields show the pairing: a first argument of true means right foot and a
        // second of true means eyes open. Values show one decimal, so 1.26 becomes "1.3°/s".
        OpenedLeftText.text = (DataOutputManager.instance.GetMeanVelocity(false, true).ToString("F1") + "°/s");
        OpenedRightText.text = (DataOutputManager.instance.GetMeanVelocity(true, true).ToString("F1") + "°/s");
        ClosedLeftText.text = (DataOutputManager.instance.GetMeanVelocity(false, false).ToString("F1") + "°/s");
        ClosedRightText.text = (DataOutputManager.instance.GetMeanVelocity(true, false).ToString("F1") + "°/s");
    }

    private void SetVelocitySliderValue() {
        // Each slider clamps its value to its own range, so a velocity above the maximum shows a
        // full bar, and the colour step compares that clamped value.
        OpenedLeftSlider.value = DataOutputManager.instance.GetMeanVelocity(false, true);
        OpenedRightSlider.value = DataOutputManager.instance.GetMeanVelocity(true, true);
        ClosedLeftSlider.value = DataOutputManager.instance.GetMeanVelocity(false, false);
        ClosedRightSlider.value = DataOutputManager.instance.GetMeanVelocity(true, false);
    }
    #endregion

    #region Comparison
    private void SetComparisonSliderValue() {
        // The sign picks the side: a negative difference fills the left slider, zero or positive
        // fills the right one, and the other slider is set to 0.
        float openedComparison = DataOutputManager.instance.GetFeetDifference(true);
        // The text shows the magnitude, so -12.34 displays "12.3%", fills the left slider to 12.34
        // and empties the right one.
        OpenedComparisonText.text = (Mathf.Abs(openedComparison).ToString("F1") + "%");

        if (openedComparison < 0) {
            // Clamped to 50, the same divisor used to place the comparison markers; a difference
            // of 63 fills the bar at 50 while the text reads "63.0%".
            OpenedLeftComparisonSlider.value = Mathf.Clamp(Mathf.Abs(openedComparison), 0, 50);
            OpenedRightComparisonSlider.value = 0;
        } else {
            OpenedLeftComparisonSlider.value = 0;
            OpenedRightComparisonSlider.value = Mathf.Clamp(openedComparison, 0, 50);
        }

        // The closed-eyes difference follows the same sign and clamping rules as the open-eyes
        // case.
        float closedComparison = DataOutputManager.instance.GetFeetDifference(false);
        ClosedComparisonText.text = (Mathf.Abs(closedComparison).ToString("F1") + "%");

        if (closedComparison < 0) {
            ClosedLeftComparisonSlider.value = Mathf.Clamp(Mathf.Abs(closedComparison), 0, 50);
            ClosedRightComparisonSlider.value = 0;
        } else {
            ClosedLeftComparisonSlider.value = 0;
            ClosedRightComparisonSlider.value = Mathf.Clamp(closedComparison, 0, 50);
        }
    }
    #endregion

    #region Normativity Values
    private void SetNormativeValuesText() {
        // GetNormativeValues is called again for each value, and each label uses one decimal like
        // the measured values.
        OpenedLeftNormText.text = NormativeValues.GetNormativeValues().GetLeftOpened().ToString("F1") + "°/s";
        OpenedRightNormText.text = NormativeValues.GetNormativeValues().GetRightOpened().ToString("F1") + "°/s";
        // Both comparison sides share one normative value per eye state, so the left and right
        // labels show the same number.
        OpenedComparisonLeftNormText.text = NormativeValues.GetNormativeValues().GetComparisonOpened().ToString("F1") + "%";
        OpenedComparisonRightNormText.text = NormativeValues.GetNormativeValues().GetComparisonOpened().ToString("F1") + "%";

        ClosedLeftNormText.text = NormativeValues.GetNormativeValues().GetLeftClosed().ToString("F1") + "°/s";
        ClosedRightNormText.text = NormativeValues.GetNormativeValues().GetRightClosed().ToString("F1") + "°/s";
        ClosedComparisonLeftNormText.text = NormativeValues.GetNormativeValues().GetComparisonClosed().ToString("F1") + "%";
        ClosedComparisonRightNormText.text = NormativeValues.GetNormativeValues().GetComparisonClosed().ToString("F1") + "%";
    }

    /// <summary>
    /// anchorMin and anchorMax get the same fraction, which collapses each marker to a line at that
    /// spot. Open-eye velocity is divided by 4 and closed-eye velocity by 10, so an open-eye norm
    /// of 2 sits halfway up.
    /// </summary>
    private void SetNormativeValuesThresholds() {
        // Anchor Max & Min = Value/Slider.Size

        OpenedLeftNorm.anchorMin = new Vector2(0, NormativeValues.GetNormativeValues().GetLeftOpened() / 4);
        OpenedLeftNorm.anchorMax = new Vector2(1, NormativeValues.GetNormativeValues().GetLeftOpened() / 4);
        OpenedRightNorm.anchorMin = new Vector2(0, NormativeValues.GetNormativeValues().GetRightOpened() / 4);
        OpenedRightNorm.anchorMax = new Vector2(1, NormativeValues.GetNormativeValues().GetRightOpened() / 4);
        // The left comparison marker is mirrored as 1 minus the fraction, so a norm of 10 puts the
        // left line at 0.8 of the width and the right line at 0.2.
        OpenedComparisonLeftNorm.anchorMin = new Vector2(1-(NormativeValues.GetNormativeValues().GetComparisonOpened() / 50), 0);
        OpenedComparisonLeftNorm.anchorMax = new Vector2(1-(NormativeValues.GetNormativeValues().GetComparisonOpened() / 50), 1);
        OpenedComparisonRightNorm.anchorMin = new Vector2(NormativeValues.GetNormativeValues().GetComparisonOpened() / 50, 0);
        OpenedComparisonRightNorm.anchorMax = new Vector2(NormativeValues.GetNormativeValues().GetComparisonOpened() / 50, 1);

        ClosedLeftNorm.anchorMin = new Vector2(0, NormativeValues.GetNormativeValues().GetLeftClosed() / 10);
        ClosedLeftNorm.anchorMax = new Vector2(1, NormativeValues.GetNormativeValues().GetLeftClosed() / 10);
        ClosedRightNorm.anchorMin = new Vector2(0, NormativeValues.GetNormativeValues().GetRightClosed() / 10);
        ClosedRightNorm.anchorMax = new Vector2(1, NormativeValues.GetNormativeValues().GetRightClosed() / 10);
        ClosedComparisonLeftNorm.anchorMin = new Vector2(1-(NormativeValues.GetNormativeValues().GetComparisonClosed() / 50), 0);
        ClosedComparisonLeftNorm.anchorMax = new Vector2(1-(NormativeValues.GetNormativeValues().GetComparisonClosed() / 50), 1);
        ClosedComparisonRightNorm.anchorMin = new Vector2(NormativeValues.GetNormativeValues().GetComparisonClosed() / 50, 0);
        ClosedComparisonRightNorm.anchorMax = new Vector2(NormativeValues.GetNormativeValues().GetComparisonClosed() / 50, 1);
    }
    #endregion

    #region Colors
    /// <summary>
    /// A value equal to the norm is not below it, so it is coloured orange.
    /// </summary>
    private void SetVelocitySliderColor() {
        OpenedLeftSlider.fillRect.GetComponent<Image>().color = OpenedLeftSlider.value < NormativeValues.GetNormativeValues().GetLeftOpened() ? CustomColor.instance.BlueSolvira : CustomColor.instance.OrangeSolvira;
        OpenedRightSlider.fillRect.GetComponent<Image>().color = OpenedRightSlider.value < NormativeValues.GetNormativeValues().GetRightOpened() ? CustomColor.instance.BlueSolvira : CustomColor.instance.OrangeSolvira;
        ClosedLeftSlider.fillRect.GetComponent<Image>().color = ClosedLeftSlider.value < NormativeValues.GetNormativeValues().GetLeftClosed() ? CustomColor.instance.BlueSolvira : CustomColor.instance.OrangeSolvira;
        ClosedRightSlider.fillRect.GetComponent<Image>().color = ClosedRightSlider.value < NormativeValues.GetNormativeValues().GetRightClosed() ? CustomColor.instance.BlueSolvira : CustomColor.instance.OrangeSolvira;
    }

    private void SetComparisonSliderColor() {
        // The slider on the side not filled holds 0, so it is blue whenever its norm is above 0.
        OpenedLeftComparisonSlider.fillRect.GetComponent<Image>().color = OpenedLeftComparisonSlider.value < NormativeValues.GetNormativeValues().GetComparisonOpened() ? CustomColor.instance.BlueSolvira : CustomColor.instance.OrangeSolvira;
        OpenedRightComparisonSlider.fillRect.GetComponent<Image>().color = OpenedRightComparisonSlider.value < NormativeValues.GetNormativeValues().GetComparisonOpened() ? CustomColor.instance.BlueSolvira : CustomColor.instance.OrangeSolvira;
        ClosedLeftComparisonSlider.fillRect.GetComponent<Image>().color = ClosedLeftComparisonSlider.value < NormativeValues.GetNormativeValues().GetComparisonClosed() ? CustomColor.instance.BlueSolvira : CustomColor.instance.OrangeSolvira;
        ClosedRightComparisonSlider.fillRect.GetComponent<Image>().color = ClosedRightComparisonSlider.value < NormativeValues.GetNormativeValues().GetComparisonClosed() ? CustomColor.instance.BlueSolvira : CustomColor.instance.OrangeSolvira;
    }
    #endregion
}
