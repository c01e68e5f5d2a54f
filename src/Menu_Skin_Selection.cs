using UnityEngine;

/// <summary>
/// Skin carousel: the next and previous buttons move the current skin, and the slots redraw on its
/// events.
/// </summary>
public class Menu_Skin_Selection : MonoBehaviour
{
    public delegate void Delegate();
    public static event Delegate reloadSkinsEvent;
    public static event Delegate nextButtonEvent;

    public int currentSkinIdx;

    private void Start()
    {
        if (reloadSkinsEvent != null)
            reloadSkinsEvent();
    }

    public void NextSkin()
    {
        if (currentSkinIdx < SavingScript.instance.unlockedSkins.Length - 1)
        {
            currentSkinIdx++;
            if (nextButtonEvent != null)
                nextButtonEvent();
        }
    }

    public void PreviousSkin()
    {
        if (currentSkinIdx > 0)
        {
            currentSkinIdx--;
            if (nextButtonEvent != null)
                nextButtonEvent();
        }
    }
}
