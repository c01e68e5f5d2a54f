/*
 * Shows the farm counters: UpdateTexts writes chicks over chicksMax from SavingScript's fields,
 * and the diamond count read straight from PlayerPrefs.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// The farm's counters: chicks / room for chicks, and diamonds.
/// </summary>
public class Idle_UI : MonoBehaviour
{
    public TextMeshProUGUI text_chicks, text_diamonds;

    public static Idle_UI Instance { get { return instance; } }
    private static Idle_UI instance = null;

    private void Awake()
    {
        instance = this;
    }

    public void UpdateTexts()
    {
        text_chicks.text = SavingScript.instance.chicks + " / " + SavingScript.instance.chicksMax;
        // Diamonds come from the D0 key that ClaimDiamonds writes, so a claim shows at once
        // without a reload of SavingScript's fields.
        text_diamonds.text = SavingScript.instance.LoadInt(Idle_HouseController.diamondsKey, 0).ToString();
    }
}
