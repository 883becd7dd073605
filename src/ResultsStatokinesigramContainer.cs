/*
 * Shows one statokinesigram row per trial for a single condition. It hides trial slots beyond
 * Variables.instance.TrialNumber, then fills each shown slot's texture, velocity, duration and
 * fall icon from DataOutputManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultsStatokinesigramContainer : MonoBehaviour
{
    #region Public Variables
    public GameObject[] Trials;
    public RawImage[] StatokinesigramContainers;
    public Text[] VelocityTexts;
    public Text[] DurationTexts;
    public GameObject[] FallIcon;
    #endregion

    public void InitContainers(int condition)
    {
        for (int trial = 0; trial < Trials.Length; trial++)
        {
            //Active the exact number of trial image;
            Trials[trial].gameObject.SetActive((trial < Variables.instance.TrialNumber));
        }
        FillContainers(condition);
    }

    public void FillContainers(int condition)
    {
        // Trial indices here are zero-based, and every array needs at least TrialNumber entries;
        // with 3 trials, slots 0 to 2 are filled.
        for (int trial = 0; trial < Variables.instance.TrialNumber; trial++)
        {
            //Fill the satokinesigram
            StatokinesigramContainers[trial].texture = DataOutputManager.instance.GetStatokinesigram(condition, trial);
            VelocityTexts[trial].text = (DataOutputManager.instance.GetTrialVelocity(condition, trial).ToString("F1") + "°/s");
            // Durations show one decimal and a "sec" suffix, so 9.96 becomes "10.0sec".
            DurationTexts[trial].text = DataOutputManager.instance.GetDuration(condition, trial).ToString("F1")+"sec";
            FallIcon[trial].SetActive(DataOutputManager.instance.GetFall(condition, trial));
        }
    }
}
