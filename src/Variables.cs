/*
 * Holds the session's trial count, trial duration, age and height in a singleton kept alive across
 * scene loads, so values set in one scene stay readable after another loads.
 */
using UnityEngine;

public class Variables : MonoBehaviour {
    #region Public Variables
    #region Singleton
    public static Variables instance;
    #endregion
    public int TrialNumber;
    public int TrialDuration;
    public int Age;
    public int Height;
    #endregion

    #region Awake
    private void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            Destroy(this);
        }

        DontDestroyOnLoad(this);
    }
    #endregion
}
