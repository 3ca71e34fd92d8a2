using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MysticsEffect : MonoBehaviour 
{
  public tk2dSprite[] mystics;
  public tk2dSprite[] mysticsShaders;
  public GameObject mysticsEffectShaders;

  public const float FADE_TIME = 1f;
  private const float _TIME_OUT_FADE_TIME = 5f;
  private const float _TIME_OUT_SHINE_TIME = 0.5f;
  private const string _CENTER_SPRITE_TAG = "_BE";    // Sulfix of the center mystic image
  private const string _SIDE_SPRITE_TAG = "_SE";      // Sulfix of the side mystic images
  private const string _SHADER_SPRITE_TAG = "_Shader";// Sulfix of the shader mytic effect images (both center and sides)

  public readonly static Dictionary<EMYSTIC_TYPE, string> MYSTICS_COLLECTION = new Dictionary<EMYSTIC_TYPE, string>
  {
    { EMYSTIC_TYPE.DEFENSE, "ShiShi Data/ShiShi" },
    { EMYSTIC_TYPE.PROTECTION, "Unicorn Data/Unicorn" },
    { EMYSTIC_TYPE.STRENGTH, "Wolf Data/Wolf" },
    { EMYSTIC_TYPE.SLOWNESS, "Wolf Data/Wolf" },
    { EMYSTIC_TYPE.SMASH, "Wolf Data/Wolf" }
  };

  public readonly static Dictionary<EMYSTIC_TYPE, string> MYSTIC_SPRITES = new Dictionary<EMYSTIC_TYPE, string>
  {
    { EMYSTIC_TYPE.STRENGTH, "Summons_Wolf" },
    { EMYSTIC_TYPE.DEFENSE, "Summons_Shishi" },
    { EMYSTIC_TYPE.PROTECTION, "Summons_Unicorn" },
    { EMYSTIC_TYPE.SLOWNESS, "Summons_Wolf" },
    { EMYSTIC_TYPE.SMASH, "Summons_Wolf" }
  };

  private IEnumerator _coroutine;
  private IEnumerator _timeOutCoroutine;

  private void OnEnable()
  {
    LevelManager.EventNewLevelState += LevelStateChanged;
    ArenaManager.EventNewArenaState += ArenaStateChanged;
  }

  private void OnDisable()
  {
    LevelManager.EventNewLevelState -= LevelStateChanged;
    ArenaManager.EventNewArenaState -= ArenaStateChanged;
  }

  private void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
  {
    switch (newState)
    {
      case ELEVEL_STATE.START:
        SetSprites();
        break;

      case ELEVEL_STATE.COUNTDOWN:
      case ELEVEL_STATE.PAUSE:
      case ELEVEL_STATE.HERO_CAUGHT:
      case ELEVEL_STATE.MISSION_FAIL:
        if (_coroutine != null)
        {
          StopCoroutine(_coroutine);
        }

        if (_timeOutCoroutine != null)
        {
          StopCoroutine(_timeOutCoroutine);
        }
        break;

      case ELEVEL_STATE.PLAYING:
        
        if (_coroutine != null)
        {
          StartCoroutine(_coroutine);
        }

        if (_timeOutCoroutine != null)
        {
          StartCoroutine(_timeOutCoroutine);
        }
        break;
    }
  }

	private void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState)
	{
		switch (newState)
		{
		  case EARENA_STATE.START:
			  SetSprites();
		    break;

		  case EARENA_STATE.PAUSE:
		  case EARENA_STATE.HERO_CAUGHT:
			  if (_coroutine != null)
			  {
			    StopCoroutine(_coroutine);
			  }

			  if (_timeOutCoroutine != null)
			  {
			    StopCoroutine(_timeOutCoroutine);
			  }
		    break;

		  case EARENA_STATE.PLAYING:
        if (_coroutine != null)
        {
          StartCoroutine(_coroutine);
        }

        if (_timeOutCoroutine != null)
        {
          StartCoroutine(_timeOutCoroutine);
        }
        break;
		}
	}

  // Hides all the mystics sprites
  public void Hide()
  {
	for (int i = 0; i < mystics.Length; i++)
	{
	  mystics[i].GetComponent<Renderer>().enabled = false;
	}
  }

  // Unhides all the mystics sprites
  public void UnHide()
  {
	for (int i = 0; i < mystics.Length; i++)
	{
	  mystics[i].GetComponent<Renderer>().enabled = true;
	}
  }

  public void ToggleGodMode(bool activate)
  {
    if (activate)
    {
      UnHide();

      mystics[0].SetSprite(Resources.Load<tk2dSpriteCollectionData>(MYSTICS_COLLECTION[EMYSTIC_TYPE.DEFENSE]), MYSTIC_SPRITES[EMYSTIC_TYPE.DEFENSE] + 3 + _SIDE_SPRITE_TAG);
      mystics[1].SetSprite(Resources.Load<tk2dSpriteCollectionData>(MYSTICS_COLLECTION[EMYSTIC_TYPE.DEFENSE]), MYSTIC_SPRITES[EMYSTIC_TYPE.DEFENSE] + 3 + _CENTER_SPRITE_TAG);
      mystics[2].SetSprite(Resources.Load<tk2dSpriteCollectionData>(MYSTICS_COLLECTION[EMYSTIC_TYPE.DEFENSE]), MYSTIC_SPRITES[EMYSTIC_TYPE.DEFENSE] + 3 + _SIDE_SPRITE_TAG);

      SystemManager.SetColors(gameObject, new Color(1f, 1f, 1f, 1f));
    }
    else
    {
      if (_coroutine != null)
      {
        StopCoroutine(_coroutine);
      }

      _coroutine = Fade(1f, 0f, FADE_TIME, () => SetSprites());
      StartCoroutine(_coroutine);
    }
  }

  // Params: @selectec = it represents which mystic is currently active. -1 = null selecction
  // The sprites are obtained based on the player's encyclopedia
  public void SetSprites(int selected = -1)
  {
    Mystic mystic1 = null;
    Mystic mystic2 = null;
    Mystic mystic3 = null;

    // If there is not game manager instance, we take the info from the encyclopedia
    if (GameManager.Instance == null || GameManager.Instance.Mystics == null || (GameManager.Instance != null && GameManager.Instance.UpdateMystics))
    {
      mystic1 = PlayerData.CurrentMystic1;
      mystic2 = PlayerData.CurrentMystic2;
      mystic3 = PlayerData.CurrentMystic3;
    }
    else // If there is game manager instance, we take the info from its mystics dictionary is can be already upgraded (just in case it has been update during gameplay)
    {
      // Search for each mystic in the game manager
      foreach (EMYSTIC_TYPE type in GameManager.Instance.Mystics.Keys)
      {
        if (type == EMYSTIC_TYPE.GOD_MODE)
        {
          continue;
        }

        for (int i = 0; i < GameManager.Instance.Mystics[type].Count; i++) 
        {
          Mystic mystic = GameManager.Instance.Mystics[type][i];

          switch (mystic.MysticPosition)
          {
            case EMYSTIC_POSITION.LEFT: mystic1 = mystic; break;
            case EMYSTIC_POSITION.CENTER: mystic2 = mystic; break;
            case EMYSTIC_POSITION.RIGHT: mystic3 = mystic; break;
          }
        }
      }
    }

    // Sets the sprite into the mystic 
    List<Mystic> currentMystics = new List<Mystic>{ mystic1, mystic2, mystic3 };
    for (int i = 0; i < mystics.Length; i++)
    {
      if (currentMystics[i] == null)
      {
        mystics[i].GetComponent<Renderer>().enabled = false;
        mysticsShaders[i].GetComponent<Renderer>().enabled = false;
        continue;
      }

      string spriteName = MYSTIC_SPRITES[currentMystics[i].MysticType] + (int)currentMystics[i].CurrentEvolution; // Sprite name
      spriteName += i == 1 ? _CENTER_SPRITE_TAG : _SIDE_SPRITE_TAG;                                             // Adding sulfix tag
      mystics[i].GetComponent<Renderer>().enabled = true;                                                       // Enable the mystic object
      mystics[i].SetSprite(Resources.Load<tk2dSpriteCollectionData>(MYSTICS_COLLECTION[currentMystics[i].MysticType]), spriteName);   // Set sprite
      Color c = mystics[i].color;
      c.a = selected == i || selected == -1 ? 1f : .5f; // Setting alpha change due to if it has been collected
      mystics[i].color = c;

      mysticsShaders[i].GetComponent<Renderer>().enabled = true;                     // Enable the mystic object
      mysticsShaders[i].SetSprite(Resources.Load<tk2dSpriteCollectionData>(MYSTICS_COLLECTION[currentMystics[i].MysticType]), spriteName + _SHADER_SPRITE_TAG);   // Set sprite
      Color c2 = mysticsShaders[i].color;                           // Setting alpha
      c2.a = 0f;
      mysticsShaders[i].color = c2;
    }

    if (GameManager.Instance == null)
    {
      return;
    }

    GameManager.Instance.AreMysticsActive = mystic1 != null || mystic2 != null || mystic3 != null;                                               // The mystic are active if there is at least one active
    GameUIManager.Instance.mysticsClock.gameObject.SetActive(GameManager.Instance.AreMysticsActive);      // Acitvates the mystic clock
  }
  
  public void TimeOut()
  {
    if (_coroutine != null)
    {
      StopCoroutine(_coroutine);
    }

    _coroutine = Fade(1f, 0f, _TIME_OUT_FADE_TIME);
    StartCoroutine(_coroutine);

    if (_timeOutCoroutine != null)
    {
      StopCoroutine(_timeOutCoroutine);
    }

    _timeOutCoroutine = TimeOutCoroutine();
    StartCoroutine(_timeOutCoroutine);
  }

  private IEnumerator TimeOutCoroutine()
  {
    Color startColor = new Color(255, 255, 255, 0f);
    float time = 0f;

    Color c = startColor;

    SystemManager.SetColors(mysticsEffectShaders.gameObject, c);

    while (time < _TIME_OUT_SHINE_TIME)
    {
      yield return null;
      time += Time.deltaTime;
      c.a = 0.4f * Mathf.Sin(time * Mathf.PI / _TIME_OUT_SHINE_TIME);
      SystemManager.SetColors(mysticsEffectShaders.gameObject, c);
    }

    SystemManager.SetColors(mysticsEffectShaders.gameObject, startColor);

    _timeOutCoroutine = null;
  }

  // Hides and smoothly desappears the effect 
  private void FadeOut()
  {
    if (_coroutine != null)
    {
      StopCoroutine(_coroutine);
    }

    _coroutine = Fade(mystics[0].color.a, 0f, FADE_TIME, Hide);         // We execute fade delegating the 'Hide' method
    StartCoroutine(_coroutine);
  }
    
  // Unhides and smoothly shows the effect 
  private void FadeIn()
  {
    if (_coroutine != null)
    {
      StopCoroutine(_coroutine);
    }

    _coroutine = Fade(mystics[0].color.a, 1f, FADE_TIME, FadeOut);      // We execute fade delegating the 'FadeOut' method to hide the effect back again
    StartCoroutine(_coroutine);
  }

  // The coroutine to fade in/out the effect between a state 'startAlpha' and a goal state 'goalAlpha', at a speed 'floatTime'
  // When the coroutine has finish it calls optionally a callback
  private IEnumerator Fade(float startAlpha, float goalAlpha, float floatTime, System.Action callback = null)
  {
    Color startColor = Color.white, goalColor = Color.white;
    float time = 0f;

    // We are only affecting the alpha, color stays the same
    startColor.a = startAlpha;
    goalColor.a = goalAlpha;

    Color c = startColor;

    SystemManager.SetColors(gameObject, c);

    while (time < floatTime)
    {
      yield return null;
      time += Time.deltaTime;
      c.a = SystemManager.Linear(startAlpha, goalAlpha, time / floatTime);
      SystemManager.SetColors(gameObject, c);
    }

    SystemManager.SetColors(gameObject, goalColor);

    _coroutine = null;

    if (callback != null)
    {
      callback();
    }
  }
}
