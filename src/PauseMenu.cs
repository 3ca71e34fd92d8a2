/*
 * Drives the pause screen. OnEnable fills the title with a localized text chosen by whether the
 * scene is an arena. The buttons animate the menu out before restarting, resuming, leaving for the
 * map or closing into a countdown.
 */
using UnityEngine;
using System.Collections.Generic;

public class PauseMenu : MonoBehaviour
{
  public tk2dTextMesh levelNumber;
  public AnimatedUI dorravia;
  public AnimatedUI ballon;
  public AnimatedUI restartButton;
  public AnimatedUI playButton;
  public AnimatedUI mapButton;

  private void OnEnable()
  {
    if (Loader.CurrentScene == ESCENE.ARENA)
    {
      LanguageManager.Instance.SetText(221, levelNumber);
    }
    else
    {
      LanguageManager.Instance.SetText(10004, levelNumber, PlayerData.CurrentLevel);
    }
  }

	public void Restart()
  {
    // Taps are ignored while dorravia is still animating, so repeated taps can't start a second
    // exit.
    if (dorravia.CurrentAnimation != AnimatedUI.EANIMATION_TYPE.NONE)
    {
      return;
    }

    // Dorravia's exit is pointed at the GameUIManager object and its "Restart" method; the other
    // elements leave without that target.
    dorravia.exitObject = GameUIManager.Instance.gameObject;
    dorravia.exitMethodName = "Restart";
    dorravia.AnimatedUIExit(true);

    ballon.AnimatedUIExit(false);
    // The delays stagger the buttons 0.1 s apart, with the tapped one first; Play follows the same
    // pattern starting with playButton.
    restartButton.exitDelay = 0f;
    restartButton.AnimatedUIExit(false);
    mapButton.exitDelay = 0.1f;
    mapButton.AnimatedUIExit(false);
    playButton.exitDelay = 0.2f;
    playButton.AnimatedUIExit(false);
  }

  public void Play()
  {
    if (dorravia.CurrentAnimation != AnimatedUI.EANIMATION_TYPE.NONE)
    {
      return;
    }

    dorravia.exitObject = GameUIManager.Instance.gameObject;
    dorravia.exitMethodName = "Resume";
    dorravia.AnimatedUIExit(true);

    ballon.AnimatedUIExit(false);
    playButton.exitDelay = 0f;
    playButton.AnimatedUIExit(false);
    restartButton.exitDelay = 0.1f;
    restartButton.AnimatedUIExit(false);
    mapButton.exitDelay = 0.2f;
    mapButton.AnimatedUIExit(false);
  }

  public void Quit()
  {
      // Level/Arena Lost / Left analytics 
      Dictionary<string, string> data = new Dictionary<string, string>();
      Dictionary<string, double> metric = new Dictionary<string, double>();
      GameManager gm = GameManager.Instance;

      // The start count defaults to 1 when LevelStarts has no entry for this level or arena.
      int starts_count = 1;
      int currentLevel = SmashTime_AnalyticsPlugin.GetInstance().GetLevelOrArena(false);
      if (PlayerData.LevelStarts.ContainsKey(currentLevel))
          starts_count = PlayerData.LevelStarts[currentLevel];

      data.Add("a_hero_selected", PlayerData.CurrentHero.ToString());
      metric.Add("m_skin_selected", (double)PlayerData.GetCurrentSkin(PlayerData.CurrentHero));
      metric.Add("m_starts_count", starts_count);
      metric.Add("m_level", currentLevel);
      metric.Add("m_lev_dur", gm.GameplayTimer);
      metric.Add("m_save_me", gm.SavesUsedCounter);
      // The event is sent as "level_left" in level mode and "arena_left" otherwise, before the map
      // opens.
      AnalyticsPlugin.Instance.RegisterEvent(GameManager.Instance.GameMode == EGAME_MODE.LEVEL ? "level_left" : "arena_left", data, metric);

      GameUIManager.Instance.OpenMap();
  }

  public void CloseMenu()
  {
    // Hides the menu and hands control to the game's countdown rather than resuming directly.
    gameObject.SetActive(false);
    GameManager.Instance.Countdown();
  }
}
