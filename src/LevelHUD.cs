/*
 * Sets up the in-level HUD: star thresholds, mission goals and, for boss levels, the boss life
 * bar. It redoes this whenever the level enters PREPLAY. Show and hide helpers let other code
 * toggle the goals and stars.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class LevelHUD : GameHUD
{
    public MissionsHUDContainer missionsContainer;
    public GameObject goals;
    
    public BossHUD bossHUD;

    public StarsHUD starsHUD;


    public override void SetHud()
    {
        base.SetHud();
        var lm = LevelManager.GetInstance();

        // Star thresholds must be set before UpdateStars places the current score against them.
        starsHUD.SetStars(lm.CurrentLevel.StarScores);
        starsHUD.UpdateStars(lm.CurrentScore, 0);

        // Reads the first mission, so the level needs at least one. A boss first mission swaps the
        // goals container for the boss HUD.
        if (lm.CurrentLevel.Missions[0].MissionType == EMISSION_TYPE.BOSS)
        {
            missionsContainer.gameObject.SetActive(false);
            bossHUD.gameObject.SetActive(true);
            bossHUD.UpdateBossSmashed(lm.CurrentLevel.missionBossLife);
        }

		// Missions are loaded even on boss levels, and the container is left hidden for ShowGoals
		// to reveal.
		missionsContainer.SetMissions(lm.CurrentLevel.Missions);
        missionsContainer.gameObject.SetActive(false);
    }
    private void OnEnable()
    {
        LevelManager.EventNewLevelState += LevelStateChanged;
    }

    private void OnDisable()
    {
        LevelManager.EventNewLevelState -= LevelStateChanged;
    }

    public void HideGoals()
    {
        missionsContainer.gameObject.SetActive(false);
    }

    public void ShowGoals()
    {
        missionsContainer.gameObject.SetActive(true);
    }

    public void HideStars()
    {
        starsHUD.gameObject.SetActive(false);
    }

    public void ShowStars()
    {
        starsHUD.gameObject.SetActive(true);
    }

    private void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
    {
        switch (newState)
        {
            // On PREPLAY the missions are reset before SetHud rebuilds the HUD; other states are
            // ignored.
            case ELEVEL_STATE.PREPLAY:
                missionsContainer.gameObject.SetActive(true);
                missionsContainer.ResetMissions();
                SetHud();
                break;
        }
    }
}
