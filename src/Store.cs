/*
 * Holds the pack amounts and, in Start, fills each price text with IAPController.LocalizedPrice,
 * passing true for consumables or false for non-consumables together with the text's index.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The shop: what each pack gives, and its price texts.
/// </summary>
public class Store : MonoBehaviour
{
    /// <summary>
    /// Pack 4 gives both coins and carrots.
    /// </summary>
    public int pack_amount_2, pack_amount_3, pack_amount_4_coins, pack_amount_4_carrots;

    public List<TextMeshProUGUI> text_prices_consumable, text_prices_nonConsumable;

    public static Store Instance { get { return instance; } }
    private static Store instance = null;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        for (int i = 0; i < text_prices_consumable.Count; i++)
            text_prices_consumable[i].text = IAPController.Instance.LocalizedPrice(true, i);
        for (int i = 0; i < text_prices_nonConsumable.Count; i++)
            text_prices_nonConsumable[i].text = IAPController.Instance.LocalizedPrice(false, i);
    }
}
