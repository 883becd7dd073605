/*
 * Shows each tab's content only while the toggle at the same index is on, applying this once at
 * Start; TabsContent needs at least as many entries as TabsToggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultsPanelUI : MonoBehaviour
{
    #region Public Variables
    public Toggle[] TabsToggles;
    public GameObject[] TabsContent;
    #endregion
    private void Start() {
        TabsBehaviour();
    }

    #region Tabs
    public void TabsBehaviour() {
        for (int cpt = 0; cpt < TabsToggles.Length; cpt++) {
            TabsContent[cpt].SetActive(TabsToggles[cpt].isOn);
        }
    }
    #endregion
}
