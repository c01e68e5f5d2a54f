/*
 * Runs the level map. Start caches SavingScript.instance and the waypoint list, places the bunny
 * on the target level's flag and sets up the coin texts and HUD buttons. Update then walks the
 * bunny one flag at a time toward targetLvl.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The level map: open windows, the coins texts, and the bunny walking from flag to flag toward
/// the target level.
/// </summary>
public class Menu_LvlSelection : MonoBehaviour
{
    private SavingScript savingScript;
    private List<GameObject> waypoints;

    public bool exitPanelOpen, giftPanelOpen, timersWindowShowed, settingsWindowShowed, unlockLvlWindowShowed, messagePanelOpen;

    public GameObject button_noads, hand, bunny, timersDot;
    public TextMeshProUGUI text_coins, text_carrots;
    [SerializeField]
    private float bunnySpeed = 20f;
    // The waypoint the bunny walks to now; waypoint n is level n's flag.
    private int bunnyWaypoint;

    public static Menu_LvlSelection Instance { get { return instance; } }
    private static Menu_LvlSelection instance = null;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        savingScript = SavingScript.instance;
        waypoints = Menu_WaypointStorage.Instance.waypoints;
        // Start places the bunny at the target, so it walks only when targetLvl changes later.
        bunnyWaypoint = savingScript.targetLvl;
        bunny.transform.position = waypoints[bunnyWaypoint].transform.position;

        // The no-ads button shows unless removedADS is exactly 1.
        button_noads.SetActive(savingScript.removedADS != 1);
        UpdateCoinsText();
        CheckTimersDot();
    }

    private void Update()
    {
        Vector2 waypoint = waypoints[bunnyWaypoint].transform.position;
        // At 20 units a second and the host's 0.05 s frame, the bunny moves 1 unit per frame.
        bunny.transform.position = Vector2.MoveTowards(bunny.transform.position, waypoint, bunnySpeed * Time.deltaTime);

        // Within 0.01 of a flag, the bunny steps one index toward targetLvl, so going from flag 1
        // to a target of 3 it passes flag 2 first.
        if (Vector2.Distance(bunny.transform.position, waypoint) < 0.01f && bunnyWaypoint != savingScript.targetLvl)
        {
            bunnyWaypoint += savingScript.targetLvl > bunnyWaypoint ? 1 : -1;
        }
    }

    public void UpdateCoinsText()
    {
        text_coins.text = savingScript.coins.ToString();
        text_carrots.text = savingScript.carrots.ToString();
    }

    public void CheckTimersDot()
    {
        // The dot stays off while newBestScore holds SavingScript's default of -1.
        timersDot.SetActive(savingScript.newBestScore != -1);
    }

    public void ShowUnlockLvlWindow(int _lvlNumber, Menu_WaypointController _waypointController)
    {
        unlockLvlWindowShowed = true;
        Menu_WindowUnlockLvl.Instance.SetWindow(_lvlNumber, _waypointController);
        Menu_WindowUnlockLvl.Instance.ShowWindow();
    }
}
