/*
 * Runs the game-over screen shown when a level is lost. On enable it plays the defeat sounds,
 * fills the level and loss labels and freezes the prize box on its first animation frame. A click
 * on the box calls PrizeClicked, which looks up a consolation prize by level and shows its icon
 * and amount. GivePrize then pays that prize into PlayerData, plays the prize effects, sends the
 * level_end analytics and reveals the buttons after a short delay. RestartClicked plays the exit
 * clip, returns the hero to the pool and restarts the game; OnDisable clears SmashedAnimal for the
 * next loss.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameOverMenu : AnimatedMenu
{
    #region Private Constants
    private const float _PRIZE_MULTIPLIER = 0.1f;
    /// <summary>
    /// Pulls the explosion back along the z axis from the amount label, which puts it in front of
    /// the label.
    /// </summary>
    private const float _EXPLOSION_Z_OFFSET = 0.1f;
    
        private const float _COIN_ANIMATION_TIME = 1.1f;
        private const float _CRYSTAL_ANIMATION_TIME= 1.2f;
        private const float _ENERGY_ANIMATION_TIME = 1.2f;
        
    private const float _PRIZE_COPY_TIME = 1.4f;
    #endregion

    #region Inspector Variables
    public GameObject prizeArea;
    public GameObject buttons;
    public GameObject[] prizesIcons;
    public Animation animalsGrave;
    public tk2dTextMesh levelLabel;
    public tk2dTextMesh prizeAmount;
    public tk2dTextMesh lostText;
    public AnimatedUI box;
    public Animation prizeExplosion;
    #endregion

    #region Public Properties
    public Animal SmashedAnimal { get; set; }
    #endregion

    #region Private Variables
    /// <summary>
    /// Chosen by PrizeClicked and read by GivePrize, so a box click must come before the prize is
    /// given.
    /// </summary>
    private Prize _prize;


    /// <summary>
    /// Keys are inclusive level ranges, with the lower bound first and the upper bound second. For
    /// example, level 20 falls in 16–30 and wins 100 coins. Levels outside 1–30 match no entry and
    /// leave _prize unchanged.
    /// </summary>
    private readonly Dictionary<KeyValuePair<int, int>, Prize> _FAILED_PRIZES = new Dictionary<KeyValuePair<int, int>, Prize>
    {
		{ new KeyValuePair<int, int>(1, 15), new Prize(EPRIZE_TYPE.COIN, 50) },
		{ new KeyValuePair<int, int>(16, 30), new Prize(EPRIZE_TYPE.COIN, 100) }
    };
    #endregion

    #region Enable/Disable
    protected override void OnEnable()
    {
        // Sounds, loss text, the grave and the prize area are all skipped while _firstEnable is
        // set, but the level label and box reset run on every enable.
        if(!_firstEnable)
        {
            SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_DORRAVIA_ANGRY, ESOUND_TYPE.FX);
            SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_GAMEOVER);
        }
        
		LanguageManager.Instance.SetText(10004, levelLabel, PlayerData.CurrentLevel.ToString());

        if (!_firstEnable)
        {
            // With no smashed animal, the loss text depends on the hero's previous state: state
            // CAUGHT uses text 20079 and any other state uses 20075.
            if (SmashedAnimal == null)
            {
                if (!_firstEnable)
                    LanguageManager.Instance.SetText(GameManager.Instance.Hero.PreviousState.StateType == EHERO_STATE.CAUGHT ? 20079 : 20075, lostText);
            }
            else
            {
				LanguageManager.Instance.SetText(20022, lostText);
                animalsGrave.gameObject.SetActive(true);
				// Starts the grave animation 0.6 s after the menu is enabled.
				SystemManager.Instance.TimeExecution(0.6F, () => animalsGrave.Play());
            }
        }

        // Re-arms the box collider, which PrizeClicked disables so that the prize can be taken
        // only once per showing.
        box.GetComponent<Collider2D>().enabled = true;

        if(box.CacheAnimation != null)
        {
            var animationName = box.CacheAnimation.clip.name;

            //Need to Make this two exc. in order to set it to the corrent progress frame
            box.CacheAnimation.Play(animationName);
            // Playing the clip, rewinding it to 0, sampling and then disabling the state poses the
            // box at its first frame without letting the clip advance.
            box.CacheAnimation[animationName].time = 0;
            box.CacheAnimation.Sample();
            box.CacheAnimation[animationName].enabled = false;
        }

        if (!_firstEnable)
        {
            prizeArea.SetActive(true);
            // Buttons stay hidden until GivePrize calls ActivateButtons.
            buttons.SetActive(false);
        }

        base.OnEnable();
    }

    private void OnDisable()
    {
        animalsGrave.gameObject.SetActive(false);
        SmashedAnimal = null;
    }
    #endregion

    #region Public Methods
    public void PrizeClicked()
    {
        // Takes the first range that contains the current level, then shows the one icon of the
        // three (coin, crystal, energy) that matches the prize type.
        foreach (var a in _FAILED_PRIZES)
            if (PlayerData.CurrentLevel >= a.Key.Key && PlayerData.CurrentLevel <= a.Key.Value)
            {
                _prize = a.Value;
                break;
            }
        prizesIcons[0].SetActive(_prize.Type == EPRIZE_TYPE.COIN);
        prizesIcons[1].SetActive(_prize.Type == EPRIZE_TYPE.CRYSTAL);
        prizesIcons[2].SetActive(_prize.Type == EPRIZE_TYPE.ENERGY);

        box.GetComponent<Collider2D>().enabled = false;

        prizeAmount.text = _prize.Count.ToString();
        
        SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_PRIZECHEST_CLICK);
    }

    public void ActivateButtons()
    {
        buttons.SetActive(true);
    }

    public void SetSmashedAnimal(Animal animal)
    {
        SmashedAnimal = animal;
    }
    #endregion

    private void GivePrize()
    {
        var dataString = new Dictionary<string, string>();
        var dataFloat = new Dictionary<string, double>();

        var levelManager = LevelManager.GetInstance();

        // Places and plays the explosion at the amount label before any currency is added.
        prizeExplosion.transform.position = prizeAmount.transform.position - Vector3.forward * _EXPLOSION_Z_OFFSET;
        prizeExplosion.Play();


        // Seeded at zero so the level_end event always carries both keys; an energy prize leaves
        // both at zero.
        dataFloat.Add("m_coins_won", 0.0f);
        dataFloat.Add("m_gems_won", 0.0f);

        switch (_prize.Type)
        {
            case EPRIZE_TYPE.COIN:
                // Coins actually added come from ChestExtraCoins, but the analytics record the
                // base _prize.Count.
                var prizeCount = GameManager.Instance.ChestExtraCoins(_prize.Count);
				MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.COIN, prizeArea.transform.position, prizeCount, _PRIZE_COPY_TIME, _COIN_ANIMATION_TIME);
				PlayerData.Coins += prizeCount;
                dataFloat["m_coins_won"] = _prize.Count;
                break;
            case EPRIZE_TYPE.ENERGY:
                var h = PlayerData.CurrentHero;
				MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.ENERGY, prizeArea.transform.position, _prize.Count, _PRIZE_COPY_TIME, _ENERGY_ANIMATION_TIME);
                PlayerData.SetHeroEnergy(h, PlayerData.GetHeroEnergy(h) + _prize.Count);
                break;
            case EPRIZE_TYPE.CRYSTAL:
				MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.CRYSTAL, prizeArea.transform.position, _prize.Count, _PRIZE_COPY_TIME, _CRYSTAL_ANIMATION_TIME);
                PlayerData.Crystals += _prize.Count;
                dataFloat["m_gems_won"] = _prize.Count;
                break;
        }

        int hasBeenPlayed = 1;
        if (PlayerData.LevelStarts.ContainsKey(PlayerData.CurrentLevel))
            hasBeenPlayed = PlayerData.LevelStarts[PlayerData.CurrentLevel];

        // Starts as "hero eaten". It becomes "not enough score" only with zero stars, no smashed
        // animal and a previous state other than CAUGHT; otherwise any smashed animal gives
        // "animal smashed". Example: one star, no animal and the hero not caught keeps "hero
        // eaten".
        var scoreStatus = "hero eaten";
        if (levelManager.StarUnlocked == 0 && SmashedAnimal == null && GameManager.Instance.Hero.PreviousState.StateType != EHERO_STATE.CAUGHT)
            scoreStatus = "not enough score";
        else if (SmashedAnimal != null)
            scoreStatus = "animal smashed";
        else if (GameManager.Instance.Hero.PreviousState.StateType == EHERO_STATE.CAUGHT)
            scoreStatus = "hero eaten";


        dataString.Add("a_hero_selected", PlayerData.CurrentHero.ToString());
        dataString.Add("a_level_result", scoreStatus);

        dataFloat.Add("m_level", PlayerData.CurrentLevel);
        dataFloat.Add("m_skin_selected", PlayerData.GetCurrentSkin(PlayerData.CurrentHero));
        dataFloat.Add("m_starts_count", hasBeenPlayed);
        // Reported score leaves out the extra skin score.
        dataFloat.Add("m_score", levelManager.CurrentScore - levelManager.ExtraSkinScore);
        dataFloat.Add("m_stars", levelManager.StarUnlocked);
        dataFloat.Add("m_save_me", levelManager.SavesUsedCounter);
        dataFloat.Add("m_mult", levelManager.MaxScoreMultiplier);
        dataFloat.Add("m_lev_dur", GameManager.Instance.GameplayTimer);

        AnalyticsPlugin.Instance.RegisterEvent("level_end", dataString, dataFloat);

        SmashTime_AnalyticsPlugin.GetInstance().RegisterEndGameEvent(GameManager.Instance.SavesUsedCounter, hasBeenPlayed, scoreStatus);

        // Buttons appear 0.35 s after the prize, with no way to leave the menu before that.
        SystemManager.Instance.TimeExecution(0.35F, () => ActivateButtons());
    }

    private void RestartClicked()
    {
        var anim = GetComponent<Animation>();
        anim.Play("GameOverMenu Exit");
		
		if(SmashedAnimal == null)
		{
			// Parents the hero to this menu so it leaves with the exit animation; when an animal
			// was smashed, the hero is not shown here.
			GameManager.Instance.Hero.transform.parent = transform;
			GameManager.Instance.Hero.HideGameOver();	
		}
		
        // Waits the full length of the exit clip before the hero is handed back to the pool object
        // and the game restarts.
        SystemManager.Instance.TimeExecution(anim["GameOverMenu Exit"].length, () =>
        {
			GameManager.Instance.Hero.transform.parent = PoolManager.Instance.gameObject.transform;
            GameUIManager.Instance.Restart();
        });
    }

    public void OpenCompleted()
    {
        // Shows the hero's game-over pose only when the loss was not an animal being smashed.
        if(SmashedAnimal == null)
        {
            GameManager.Instance.Hero.ShowGameOver();
        }
    }
}
