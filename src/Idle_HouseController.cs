using UnityEngine;

/// <summary>
/// A chick house on the farm; lvl 0 means it is not built yet.
/// </summary>
public class Idle_HouseController : MonoBehaviour
{
    public const string diamondsKey = "D0";

    public int chicks;
    public int chicks_capacity;
    public int lvl;

    /// <summary>
    /// Pays one diamond for each chick living in the house.
    /// </summary>
    public void ClaimDiamonds()
    {
        SavingScript savingScript = SavingScript.instance;
        savingScript.SaveInt(savingScript.LoadInt(diamondsKey, 0) + chicks, diamondsKey);
        savingScript.SaveAllData();
        Idle_UI.Instance.UpdateTexts();
    }
}
