/*
 * Shows or hides a black overlay object covering the view; Awake hides it, so every run starts
 * with it off.
 */
using UnityEngine;

public class BlackFilterManager : MonoBehaviour
{
    public static BlackFilterManager instance;
    public GameObject BlackFilter = null;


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

        BlackFilter.SetActive(false);
    }

    public void Enable(bool newValue)
    {
        BlackFilter.SetActive(newValue);
    }
}
