/*
 * Maps a condition number to foot and eye sprites and to localized labels, either for a given
 * condition or for the one SequenceManager reports as next. Conditions 0 and 1 mean right foot and
 * 2 and 3 mean left foot; even numbers mean eyes open and odd ones eyes closed.
 */
using UnityEngine;

public class IconsManager : MonoBehaviour
{
    #region Public Parameters
    [Header ("Foot")]
    public Sprite FeetRight;
    public Sprite FeetLeft;

    [Header ("Eyes")]
    public Sprite EyeOpen;
    public Sprite EyeClose;

    [Header ("Trial State")]
    public Sprite TrialWaiting;
    public Sprite TrialRunning;
    public Sprite TrialFall;
    public Sprite TrialDone;
    #endregion
    #region Singleton
    public static IconsManager instance;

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
    #endregion
    #region Foot Icons
    public Sprite GetFeetIconFromCondition(int condition)
    {
        // Any value below 2, negatives included, gives the right-foot sprite; every other value
        // gives the left one.
        return condition < 2 ? FeetRight : FeetLeft;
    }

    public Sprite GetFeetIconFromNextCondition()
    {
        // Reads the next condition at call time, so the result follows the sequence as it
        // advances.
        return GetFeetIconFromCondition(SequenceManager.instance.GetNextCondition());
    }
    #endregion

    #region Eye Icons
    public Sprite GetEyeIconFromCondition(int condition)
    {
        // Parity alone picks the icon, so 4 gives EyeOpen, although the text methods return no
        // label for it.
        return condition % 2 == 0 ? EyeOpen : EyeClose;
    }

    public Sprite GetEyeIconFromNextCondition()
    {
        return GetEyeIconFromCondition(SequenceManager.instance.GetNextCondition());
    }

    public string GetEyeTextFromNextCondition()
    {
        return GetEyeTextFromCondition(SequenceManager.instance.GetNextCondition());
    }

    public string GetEyeTextFromCondition(int condition)
    {
        // Only 0 to 3 are translated; any other condition yields an empty string instead of a
        // lookup.
        switch(condition)
        {
            case 1:
            case 3:
                return I2.Loc.LocalizationManager.GetTranslation("Closed eyes");
            case 0:
            case 2:
                return I2.Loc.LocalizationManager.GetTranslation("Opened eyes");
            default:
                return "";
        }
    }

    public string GetFeetTextFromNextCondition()
    {
        return GetFeetTextFromCondition(SequenceManager.instance.GetNextCondition());
    }

    public string GetFeetTextFromCondition(int condition)
    {
        switch(condition)
        {
            case 0:
            case 1:
                return I2.Loc.LocalizationManager.GetTranslation("Right feet");
            case 2:
            case 3:
                return I2.Loc.LocalizationManager.GetTranslation("Left feet");
            default:
                return "";
        }
    }
    #endregion
}
