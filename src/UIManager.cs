/*
 * Holds the exercise scene's main UI objects. It hides the results panel in Awake and shows the
 * end-of-trial notification in Start. It also animates the countdown text from two curves and
 * swaps the platform panels for the results panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {
    public GameObject FallButton;
    public GameObject NotificationEndTrial;
    public GameObject PlatformPackagePanel;
    public GameObject ResultsPanel;

    public Text Countdown;

    public AnimationCurve CountDownSizeOvertTime;
    public AnimationCurve CountDownAlphaOvertTime;
    #region Singleton
    public static UIManager instance;
    private void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            Destroy(this);
        }

        ResultsPanel.SetActive(false);
    }
    #endregion

    private void Start() {
        NotificationEndTrial.SetActive(true);
    }

    #region Countdown
    /// <summary>
    /// Both curves are sampled at delta, setting a uniform scale and the text's alpha while keeping
    /// its colour.
    /// </summary>
    public void SetCountDownOverDelta(float delta) {
        Countdown.transform.localScale = Vector3.one*CountDownSizeOvertTime.Evaluate(delta);
        Color newColor = Countdown.color;
        newColor.a = CountDownAlphaOvertTime.Evaluate(delta);
        Countdown.color = newColor;
    }
    #endregion

    #region Results Panel
    public void EnableResultPanel() {
        PlatformPackagePanel.SetActive(false);
        // Closes the sub-panel and turns off popups before the results appear.
        SolviraDevelopment.PlatformPackage.SubPlatformPanel_UIManager.instance.ToggleStaticVRSubPanel(false);
        SolviraDevelopment.PlatformPackage.StaticVR.StaticVR_Manager.instance.PopUpsActive = false;
        ResultsPanel.SetActive(true);
    }
    #endregion
}
