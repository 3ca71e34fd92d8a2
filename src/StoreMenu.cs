/*
 * Runs a store screen that switches between a paid view and a free view, and raises static events
 * when it opens and closes. While enabled it handles the Android back input. On enable it sends an
 * analytics snapshot of the total energy of unlocked heroes, crystals and coins. StoreClicked and
 * FreeClicked swap the two views and show the button for switching back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreMenu : MonoBehaviour
{
    public static event Action EventOpened;
    public static event Action EventClosed;

    public GameObject freeStore;
    public GameObject payStore;

    public AnimatedUI freeButton;
    public AnimatedUI storeButton;

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so GoBack fires only while the store is active.
        InputManager.EventAndroidBack += GoBack;

        // Each opening starts on the paid view.
        payStore.SetActive(true);
        freeButton.gameObject.SetActive(true);

        if (AnalyticsPlugin.Instance != null)
        {
            int heroesEnergy = 0;
            foreach (EHERO_TYPE t in Enum.GetValues(typeof(EHERO_TYPE)))
            {
                // Only unlocked heroes count toward the energy total.
                if (PlayerData.HeroUnlocked(t))
                    heroesEnergy += PlayerData.GetHeroEnergy(t);
            }

            var evName = "stock_status";
            var parameters = new Dictionary<string, string>();
            var values = new Dictionary<string, double>();
            parameters.Add("a_site", "store menu");
            values.Add("m_energy_stock", heroesEnergy);
            values.Add("m_gems_stock", PlayerData.Crystals);
            values.Add("m_coins_stock", PlayerData.Coins);
            if (AnalyticsPlugin.Instance != null) AnalyticsPlugin.Instance.RegisterEvent(evName, parameters, values);
        }

        if (EventOpened != null)
            EventOpened();
    }

    void OnDisable()
    {
        InputManager.EventAndroidBack -= GoBack;

        // Leaves the free view hidden so the next opening starts clean.
        freeStore.SetActive(false);
        storeButton.gameObject.SetActive(false);

        if (EventClosed != null)
            EventClosed();
    }

    public void GoBack()
    {
        // Deactivating runs OnDisable, which raises EventClosed.
        gameObject.SetActive(false);

        // The map menu is restored only when closing from the menu scene.
        if (Loader.CurrentScene == ESCENE.MENU)
            MenuManager.Instance.ActivateMapMenu();
    }

    public void StoreClicked()
    {
        payStore.SetActive(true);
        freeStore.SetActive(false);

        freeButton.gameObject.SetActive(true);
    }

    public void FreeClicked()
    {
        payStore.SetActive(false);
        freeStore.SetActive(true);

        storeButton.gameObject.SetActive(true);
    }
}
