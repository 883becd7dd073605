/*
 * Holds the colour palette set in the Inspector and exposes the first instance through a static
 * field, so UI scripts can read colours without references.
 */
using UnityEngine;

public class CustomColor : MonoBehaviour
{
    [Header("Solvira")]
    public Color BlueSolvira;
    public Color OrangeSolvira;
    public Color DarkGreySolvira;
    public Color GreySolvira;
    public Color LightGreySolvira;

    [Header("Custom")]
    public Color WhiteBackgroundUI;
    public Color BlueHighlightedUI;
    public Color RedFallUI;


    #region Singleton
    public static CustomColor instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Removes only the duplicate component, leaving its GameObject in place.
            Destroy(this);
        }
    }
    #endregion
}
