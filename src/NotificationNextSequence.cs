/*
 * Fills the between-trials notification with the feet and eye icons and texts of the condition to
 * come, each time the panel is enabled, and decides which of the fall, redo and next buttons
 * apply. The first enabling describes condition 0 with no trial finished yet, so fall and redo are
 * hidden. Later enablings describe the next condition and, once the sequence is over, relabel the
 * next button with the translated "Results".
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationNextSequence : MonoBehaviour
{
    private bool firstStart = true;

    public Image FeetIcon = null;
    public Image EyeIcon = null;
    public Text FeetDescriptionText = null;
    public Text EyeDescriptionText = null;
    public GameObject FallButton = null;
    public GameObject RedoButton = null;
    public Button NextButton = null;

    private void OnEnable()
    {
        if (firstStart == true)
        {
            DescribeFirstCondition();
            FallButton.SetActive(false);
            RedoButton.SetActive(false);
        }
        else
        {
            DescribeNextCondition();
            // Fall can still be declared only if the trial just ended was not marked as a fall;
            // GetFall takes a zero-based index, hence the minus one.
            FallButton.SetActive(!DataOutputManager.instance.GetFall(SequenceManager.instance.CurrentCondition, SequenceManager.instance.GetCurrentTrialNumber() - 1));
            RedoButton.SetActive(true);
        }
        if (!firstStart && SequenceManager.instance.AssessmentIsOver())
        {
            NextButton.GetComponentInChildren<Text>().text = I2.Loc.LocalizationManager.GetTranslation("Results");
        }
        // This flag belongs to the panel and is separate from SequenceManager's own firstStart.
        firstStart = false;
    }

    private void DescribeNextCondition()
    {
        FeetIcon.sprite = IconsManager.instance.GetFeetIconFromNextCondition();
        EyeIcon.sprite = IconsManager.instance.GetEyeIconFromNextCondition();
        FeetDescriptionText.text = IconsManager.instance.GetFeetTextFromNextCondition();
        EyeDescriptionText.text = IconsManager.instance.GetEyeTextFromNextCondition();
    }
    
    private void DescribeFirstCondition()
    {
        FeetIcon.sprite = IconsManager.instance.GetFeetIconFromCondition(0);
        EyeIcon.sprite = IconsManager.instance.GetEyeIconFromCondition(0);
        FeetDescriptionText.text = IconsManager.instance.GetFeetTextFromCondition(0);
        EyeDescriptionText.text = IconsManager.instance.GetEyeTextFromCondition(0);
    }
}
