/*
 * On the first enable after the assessment ends, fills each container and passes its array index
 * as the condition number, so OrderedConditions must follow condition order.
 */
using UnityEngine;

public class ResultsStatokinesigram : MonoBehaviour
{
    #region Public Variables
    public ResultsStatokinesigramContainer[] OrderedConditions;

    #endregion
    #region Private Variables
    private bool firstStart = true;
    #endregion
    void OnEnable()
    {
        if (SequenceManager.instance.AssessmentIsOver() && firstStart)
        {
            firstStart = false;
            for (int cpt = 0; cpt < OrderedConditions.Length; cpt++)
            {
                OrderedConditions[cpt].InitContainers(cpt);
            }
        }
    }
}
