/*
 * Starts the menu automatically when an autostart flag is on the command line. The component's own
 * Image is shown in Awake and hidden in Start when no autostart is asked for. Once the start
 * button is active, Update launches a coroutine that clicks it after three end-of-frame waits.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PatientManager_AutoStart_Menu : MonoBehaviour
{
    public bool debug_simulateGPv3Args;
    public Button startButton;

    bool _autoStartNeeded;
    bool autostarted;
    Image _autoStartImage;

    private void Awake()
    {
        _autoStartImage = GetComponent<Image>();
        if (_autoStartImage != null)
        {
            _autoStartImage.enabled = true;
        }
    }

    void Start ()
    {
        _autoStartNeeded = CommandLineArgs.Contains("autostart");
        if (_autoStartNeeded)
        {
            Debug.Log( "[GPV3] Menu : AutoStart needed");
        }
        else if (_autoStartImage != null)
        {
            _autoStartImage.enabled = false;
        }
    }

    void Update()
    {
        if (_autoStartNeeded && startButton && startButton.gameObject.activeInHierarchy && !autostarted)
        {
            // Set before the coroutine starts, so later Update calls cannot queue a second click.
            autostarted = true;
            StartCoroutine(ChangeSceneAfterFrame());
            Debug.Log("[GPV3] Menu : AutoStart triggered");
        }
    }

    IEnumerator ChangeSceneAfterFrame()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        startButton.onClick.Invoke();

    }
}
