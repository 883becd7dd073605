/*
 * Clicks the exercise start button on the first frame it is active in the hierarchy, but only when
 * the command line carries an autostart flag, and only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatientManager_AutoStart_Exercice : MonoBehaviour {
    public Button startButton;

    bool _autoStartNeeded;
    bool _alreadyStart;

    void Start() {
        _autoStartNeeded = CommandLineArgs.Contains("autostart");
        if (_autoStartNeeded) {
            Debug.Log("[GPV3] Exercice : AutoStart needed");
        }
    }

    void Update() {
        if (_autoStartNeeded) {
            // _alreadyStart keeps later frames from clicking again.
            if (!_alreadyStart && startButton && startButton.gameObject.activeInHierarchy) {
                startButton.onClick.Invoke();
                Debug.Log("[GPV3] Exercice : AutoStart triggered");
                _alreadyStart = true;
            }
        }
    }
}
