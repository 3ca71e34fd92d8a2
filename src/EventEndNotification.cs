/*
 * Shows the prize a player earned for their final rank in an ended event and grants it on
 * collection. SetInfo must run first: it finds the event, picks the prize range holding the rank
 * and shows the player's hero. CollectPrize asks the server for positive ids, whose answer arrives
 * through EventPrizeCollected, and calls CollectCallback directly otherwise. CollectCallback
 * applies the reward to PlayerData, logs analytics and plays the exit animations.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventEndNotification : MonoBehaviour
{
    public tk2dSprite hero;
    public tk2dTextMesh rankText;
    public ArenaPrize prize;
    public AnimatedUI dorravia, ballon, button, sharebutton;

    private EREWARD_TYPE _reward;
    private int _quantity;
    private int _eventId;
    private int _rank;

    private void OnEnable()
    {
        // The server callback is subscribed only when a user profile exists at enable time.
        if (PlayerData.UserProfile != null)
        {
            ServerManager.EventPrizeCollected += CollectCallback;
        }
        InputManager.EventAndroidBack += Close;

        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_DORRAVIA_HAPPY, ESOUND_TYPE.FX);

        button.gameObject.SetActive(true);
        sharebutton.gameObject.SetActive(true);

        // HUD colliders stay off while the popup is shown and are restored in OnDisable.
        MainHUD.Instance.SetColliders(false);
    }

    private void OnDisable()
    {
        ServerManager.EventPrizeCollected -= CollectCallback;
        InputManager.EventAndroidBack -= Close;

        MainHUD.Instance.SetColliders(true);
    }

    public void Close()
    {
        Destroy(gameObject);

        // Garbage collection and asset unloading run at frame end, after the destroy call.
        SystemManager.Instance.EndFrameExecution(() =>
        {
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
        });
    }

    public void ShareCheck()
    {
        // Without a profile the button connects to the social network instead.
        if (PlayerData.UserProfile != null)
        {
            sharebutton.AnimatedUIExit(true);
        }
        else
        {
            SocialNetworkPlugin.Instance.Connect();
        }
    }

    public void Share()
    {
        SocialNetworkPlugin.Instance.ShareScreenshot(LanguageManager.Instance.GetText(30501).Text, LanguageManager.Instance.GetText(30502).Text, (bool check) =>
        {
            // A failed share shows the share button again.
            if (!check)
            {
                sharebutton.gameObject.SetActive(true);
                return;
            }
            Dictionary<string, string> parameters = new Dictionary<string, string>() { { "a_site", "arena rank prize" } };
            AnalyticsPlugin.Instance.RegisterEvent("fb_share", parameters);
        });
    }

    public void SetInfo(int eventId, int rank, EHERO_TYPE heroType)
    {
        GameEvent endedEvent = null;
        // Positive ids name a server event; zero or below uses a generated offline arena.
        if (eventId > 0)
        {
            for (int index = 0; index < ServerManager.Instance.EndedEvents.Length; ++index)
            {
                if (eventId != ServerManager.Instance.EndedEvents[index].EventId)
                {
                    continue;
                }

                endedEvent = ServerManager.Instance.EndedEvents[index];
                break;
            }
        }
        else
        {
            endedEvent = PlayerData.GenerateOfflineArena();
        }

        int numPrizes = endedEvent.PrizesLength();
        int currentRange = -1;
        // The first range with min ≤ rank ≤ max wins; e.g. ranges 1-1 and 2-10 put rank 5 at index
        // 1, shown as "2 - 10".
        for (int index = 0; index < numPrizes; ++index)
        {
            if (rank >= endedEvent.GetRangeMinAt(index) && rank <= endedEvent.GetRangeMaxAt(index))
            {
                currentRange = index;
                break;
            }
        }

        _reward = (EREWARD_TYPE)endedEvent.GetTypeAt(currentRange);
        _quantity = endedEvent.GetQuantityAt(currentRange);
        string range = endedEvent.GetRangeMinAt(currentRange) + " - " + endedEvent.GetRangeMaxAt(currentRange);

        prize.SetInfo(range, _quantity, _reward, true);

        LanguageManager.Instance.SetText(10029, rankText, rank);

        // Unknown hero values fall back to PlayerData.INITIAL_HERO before any lookup.
        if (!System.Enum.IsDefined(typeof(EHERO_TYPE), heroType))
        {
            heroType = PlayerData.INITIAL_HERO;
        }

        // Skin bundle loading is queued on the loader, while the sprite comes from a Resources
        // collection picked by hero and current skin.
        Loader.Instance.AddCoroutine(BundleLoader.Instance.LoadHeroSkins(heroType));

        tk2dSpriteCollectionData heroCollection = Resources.Load(HeroData.HERO_SKIN_COLLECTION[heroType], typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        hero.SetSprite(heroCollection, HeroData.HERO_SKIN_TEXTURE[heroType][PlayerData.GetCurrentSkin(heroType)]);

        // Kept for CollectCallback, which ignores results for any other event.
        _rank = rank;
        _eventId = eventId;
    }

    private void CollectPrize()
    {
        if (_eventId > 0)
        {
            ServerManager.Instance.CollectPrize(_eventId);
        }
        else
        {
            CollectCallback(true, _eventId);
        }
    }

    private void CollectCallback(bool success, int eventId)
    {
        if (success && eventId == _eventId)
        {
            Dictionary<string, string> eventTicket = new Dictionary<string, string>();
            Dictionary<string, double> parameters = new Dictionary<string, double>();
            parameters.Add("m_level", eventId + 9000);

            switch (_reward)
            {
                case EREWARD_TYPE.CRYSTAL:
                    PlayerData.Crystals += _quantity;
                    parameters.Add("m_gems_won", _quantity);
                    SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_CRYSTALS_6, ESOUND_TYPE.FX);
                    break;
                case EREWARD_TYPE.COIN:
                    PlayerData.Coins += _quantity;
                    parameters.Add("m_coins_won", _quantity);
                    SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_PRIZECHEST_COINS, ESOUND_TYPE.FX);
                    break;
                case EREWARD_TYPE.HERO:
                    // For hero rewards the quantity holds the hero's enum value.
                    PlayerData.UnlockHero((EHERO_TYPE)_quantity);
                    eventTicket.Add("a_hero_bought", ((EHERO_TYPE)_quantity).ToString());
                    break;
                case EREWARD_TYPE.SKIN:
                    // Skin rewards pack hero and skin as hero × 100 + skin, e.g. 305 is hero 3
                    // with skin 5.
                    int heroType = Mathf.FloorToInt(_quantity / 100f);
                    int skinIndex = _quantity % 100;
                    Debug.Log((EHERO_TYPE)heroType + " -- " + skinIndex);
                    PlayerData.SetUnlockedSkin((EHERO_TYPE)heroType, skinIndex);

                    eventTicket.Add("a_hero_selected", ((EHERO_TYPE)heroType).ToString());
                    parameters.Add("m_skin_bought", skinIndex);
                    break;
            }

            SmashTime_AnalyticsPlugin.GetInstance().RegisterEvent("arena_rank_prize", eventTicket, parameters);

            if (sharebutton.gameObject.activeInHierarchy)
            {
                sharebutton.AnimatedUIExit(false);
            }

            button.AnimatedUIExit(false);
            dorravia.AnimatedUIExit(true);
            ballon.AnimatedUIExit(false);

            // Offline arenas are removed from the menu and a new offline arena timestamp is
            // generated.
            if (_eventId < 0)
            {
                MenuManager.Instance.RemoveEndedEvent(true, _eventId);
                PlayerData.GenerateOfflineArenaTimestamp();
            }
        }
        else if (!success && eventId == _eventId)
        {
            Debug.LogError("Could not get the prize from the server!");
        }
    }
}
