/*
 * Shows the current enemy combo as a row of sprites beside a star whose fill follows the combo
 * timer. UpdateEnemyCombo queues each combo in _combosBuffer with a parallel progress count in
 * _combosDone, and SmashedComboEnemy advances that count. ComboAnimation slides the front combo
 * in, and its tweens call ShowArrow for each sprite. Once the front combo is fully smashed,
 * CompleteAnimation sends its sprites away, switches banks through _comboPool and starts the next
 * queued combo, waiting in PauseCoroutine while the game is neither playing nor starting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ComboHUD : MonoBehaviour {
	public tk2dTextMesh multiplier;
	public tk2dSprite[] comboEnemies;
	public tk2dClippedSprite multiplierStar;
	public Renderer[] arrows;
	
	/// <summary>
	/// A combo slot i lives at comboEnemies[i + _comboLength*_comboPool]. With _comboPool at 0 or 1
	/// the array serves as two banks and needs at least 2*_comboLength entries.
	/// </summary>
	private int _comboLength;
	private int _comboPool = 0;
	private List<Animation> _comboAnimations;
	private List<EENEMY_TYPE[]> _combosBuffer;
	private List<int> _combosDone;
	/// <summary>
	/// This is set from ComboAnimation until ShowArrow sees the last sprite arrive. While it is
	/// set, Update leaves the star alone and SmashedComboEnemy leaves the completion check to
	/// ShowArrow.
	/// </summary>
	private bool _comboAnimation = false;
	private GameManager _manager;
	/// <summary>
	/// These are the HSV forms of the two colours, computed once in Awake so that RefillStar only
	/// has to lerp the hue each frame.
	/// </summary>
	private Vector3 _min;
	private Vector3 _max;
	private readonly Color _MIN_COLOR = new Color(240.0f/255.0f,60.0f/255.0f,60.0f/255.0f,1);
	private readonly Color _MAX_COLOR = new Color(40.0f/255.0f,255.0f/255.0f,0.0f,1);
	
	/// <summary>
	/// The static events are subscribed here and removed in OnDestroy, so the handlers stay
	/// attached while the object is disabled. The Animation list keeps the same indices as
	/// comboEnemies, so bank offsets work on both.
	/// </summary>
	void Awake() {
		GameManager.EventSmashedComboEnemy+=SmashedComboEnemy;
		GameManager.EventSetEnemyCombo+=UpdateEnemyCombo;
		GameManager.EventUpdatedMultiplier+=UpdateMultiplier;
		ArenaManager.EventNewArenaState+=ArenaStateChanged;
		LevelManager.EventNewLevelState+=LevelStateChanged;
		
		_comboPool = 0;
		_comboAnimation = false;
		_combosBuffer = new List<EENEMY_TYPE[]>();
		_combosDone = new List<int>();
		
		_comboAnimations = new List<Animation>();
		for(int i = 0; i < comboEnemies.Length; ++i) {
			_comboAnimations.Add(comboEnemies[i].GetComponent<Animation>());
		}
		
		float h1, h2, s1, s2, v1, v2;
		Color.RGBToHSV(_MIN_COLOR,out h1,out s1,out v1);
		Color.RGBToHSV(_MAX_COLOR,out h2,out s2,out v2);
		_min = new Vector3(h1,s1,v1);
		_max = new Vector3(h2,s2,v2);
	}
	
	// Use this for initialization
	void Start() {
		GetComponent<tk2dCameraAnchor>().AnchorCamera = SystemManager.Instance.uiCamera.ScreenCamera;
		_manager = GameManager.Instance;
	}
	
	// Update is called once per frame
	void Update() {
		if(_comboAnimation) {return;}
		RefillStar();
	}
	
	void OnDestroy() {
		GameManager.EventSmashedComboEnemy-=SmashedComboEnemy;
		GameManager.EventSetEnemyCombo-=UpdateEnemyCombo;
		GameManager.EventUpdatedMultiplier-=UpdateMultiplier;
		ArenaManager.EventNewArenaState-=ArenaStateChanged;
		LevelManager.EventNewLevelState-=LevelStateChanged;
	}
	
	// Actualiza la udm 
	public void UpdateMultiplier(int newMultiplier) {
		multiplier.text = newMultiplier.ToString();
	}
	
	// Muestra la flecha del indice concreto 
	private void ShowArrow(int index) {
		if(comboEnemies[index + _comboLength*_comboPool].color.a > 0.5f) {
			arrows[index].enabled = true;
		}
		if(index == _comboLength-1) {
			_comboAnimation = false;
			_manager.ResetComboTimer();
			int completeCount = _combosDone[0]/_combosBuffer[0].Length;
			if(completeCount < 1) {
				return;
			}
			StartCoroutine(PauseCoroutine(CompleteAnimation));
		}
	}
	
	// Rellena el color de la estrella 
	private void RefillStar() {
		// A ComboTimer at half of COMBO_TIME gives a fill height of 0.5 and a hue halfway between
		// the red of _MIN_COLOR and the green of _MAX_COLOR. Saturation and value stay at those of
		// _MAX_COLOR.
		float time = 1.0f - (_manager.ComboTimer / GameManager.COMBO_TIME);
		
		Rect rect = multiplierStar.ClipRect;
		rect.height = time;
		multiplierStar.ClipRect = rect;
		multiplierStar.color = Color.HSVToRGB(Mathf.Lerp(_min.x,_max.x,time),_max.y,_max.z);
	}
	
	// Animacion que hace cuando el combo se ha completado 
	private void CompleteAnimation() {
		iTween.PunchScale(multiplierStar.gameObject,iTween.Hash("x",0.3f,"y",0.3f,"time",0.4f,"easeype",iTween.EaseType.linear));
		
		for(int i = 0; i < GameManager.Instance.EnemyComboLength; ++i) {
			iTween.MoveTo(comboEnemies[i+_comboLength*_comboPool].gameObject,iTween.Hash(
				"x",multiplierStar.transform.localPosition.x,
				"islocal",true,
				"speed",10.0f
			));
		}
		
		SmashTime_SoundManager.GetInstance().Play(ResourceData.SOUND_PATH[ESOUND.FX_COMBO_MULTIUP],ESOUND_TYPE.FX);
		
		_comboPool = _comboPool==0?1:0;
		_combosBuffer.RemoveAt(0);
		_combosDone.RemoveAt(0);
		
		if(_combosBuffer.Count == 0) {return;}
		StartCoroutine(PauseCoroutine(ComboAnimation));
	}
	
	// Lanza la animacion del inicio del combo 
	private void ComboAnimation() {
		_comboAnimation = true;
		_comboLength = GameManager.Instance.EnemyComboLength;
		RefillStar();
		
		Vector3 position = multiplierStar.transform.localPosition;
		position.x = _combosBuffer[0].Length == 4?5.85f:4.7f;
		multiplierStar.transform.localPosition = position;
		
		for(int i = 0; i < _combosBuffer[0].Length; ++i) {
			iTween.Stop(comboEnemies[i+_comboLength*_comboPool].gameObject);
			comboEnemies[i+_comboLength*_comboPool].transform.localScale = _combosDone[0] > i?new Vector3(0.5f,0.5f,1.0f):new Vector3(0.8f,0.8f,1.0f);
			comboEnemies[i+_comboLength*_comboPool].SetSprite(GameHUD.BLOB_FULL_SPRITE[(int)_combosBuffer[0][i]]);
			_comboAnimations[i+_comboLength*_comboPool].Stop();
			_comboAnimations[i+_comboLength*_comboPool].clip.SampleAnimation(_comboAnimations[i+_comboLength*_comboPool].gameObject,0);
			
			Color color = comboEnemies[i+_comboLength*_comboPool].color;
			color.a = _combosDone[0] > i?0.5f:1.0f;
			comboEnemies[i+_comboLength*_comboPool].color = color;
			
			position = comboEnemies[i+_comboLength*_comboPool].transform.localPosition;
			position.x = -1.0f;
			comboEnemies[i+_comboLength*_comboPool].transform.localPosition = position;
			
			comboEnemies[i+_comboLength*_comboPool].gameObject.SetActive(true);
			
			iTween.MoveTo(comboEnemies[i+_comboLength*_comboPool].gameObject,iTween.Hash(
				"x",0.5f+i*1.2f,
				"speed",18.0f,
				"islocal",true,
				"easetype",iTween.EaseType.linear,
				"oncomplete","ShowArrow",
				"oncompletetarget",this.gameObject,
				"oncompleteparams",i
			));
		}
		
		// The first unsmashed slot, if one remains, is enlarged and animated as the next target.
		if(_combosDone[0] < _comboLength) {
			comboEnemies[_combosDone[0]+_comboLength*_comboPool].transform.localScale = Vector3.one;
			_comboAnimations[_combosDone[0]+_comboLength*_comboPool].Play();
		}
		
	}
	
	/// <summary>
	/// Resets both banks, guards arrows because that array may be shorter than comboEnemies, and
	/// empties the star.
	/// </summary>
	private void ClearCombo() {
		for(int i = 0; i < comboEnemies.Length; ++i) {
			iTween.Stop(comboEnemies[i].gameObject);
			Vector3 position = comboEnemies[i].transform.localPosition;
			position.x = -1.0f;
			comboEnemies[i].transform.localPosition = position; 
			
			if(i < arrows.Length) {
				arrows[i].enabled = false;
			}
		}
		Rect rect = multiplierStar.ClipRect;
		rect.height = 0.0f;
		multiplierStar.ClipRect = rect;
		multiplierStar.color = _MAX_COLOR;
	}
	
	// Empieza/Reinicia el combo 
	public void UpdateEnemyCombo(bool reset) {
		EENEMY_TYPE[] enemies = GameManager.Instance.EnemyCombo.ToArray();
		
		if(reset || !_comboAnimation) {
			_combosBuffer.Clear();
			_combosDone.Clear();
			StopAllCoroutines();
		}
		
		if(enemies.Length == 0) {
			ClearCombo();
		} else {
			_combosBuffer.Add(enemies);
			_combosDone.Add(0);
		}
		
		if(_combosDone.Count > 1 || _combosDone.Count == 0) {return;}
		ComboAnimation();
	}
	
	// Completa el enemigo del combo que se ha observado 
	private void SmashedComboEnemy(EENEMY_TYPE smashedEnemy,int enemyIndex) {
		// Progress is written to the newest queued combo. While more than one is queued, the
		// displayed front combo is left untouched.
		_combosDone[_combosDone.Count-1] = enemyIndex+1;
		
		SmashTime_SoundManager.GetInstance().SetSoundParameter("Multi",enemyIndex+1,ESOUND_TYPE.FX,ResourceData.SOUND_PATH[ESOUND.FX_COMBO_HIT]);
		SmashTime_SoundManager.GetInstance().Play(ResourceData.SOUND_PATH[ESOUND.FX_COMBO_HIT],ESOUND_TYPE.FX);
		
		if(_combosDone.Count > 1) {return;}
		
		Color color = comboEnemies[enemyIndex+_comboLength*_comboPool].color;
		color.a = 0.5f;
		comboEnemies[enemyIndex+_comboLength*_comboPool].color = color;
		
		if(enemyIndex+1 < _comboLength) {
			comboEnemies[enemyIndex+1+_comboLength*_comboPool].transform.localScale = Vector3.one;
			_comboAnimations[enemyIndex+1+_comboLength*_comboPool].Play();
		}
		
		iTween.ScaleTo(comboEnemies[enemyIndex+_comboLength*_comboPool].gameObject,iTween.Hash(
			"x",0.5f,
			"y",0.5f,
			"time",0.2f
		));
		_comboAnimations[enemyIndex+_comboLength*_comboPool].Stop();
		_comboAnimations[enemyIndex+_comboLength*_comboPool].clip.SampleAnimation(_comboAnimations[enemyIndex+_comboLength*_comboPool].gameObject,0);
		arrows[enemyIndex].enabled = false;
		
		// This is integer division, so 3 of 4 gives 0 and 4 of 4 gives 1.
		int completeCount = _combosDone[0]/_combosBuffer[0].Length;
		if(completeCount < 1 || _comboAnimation) {
			return;
		}
		
		StartCoroutine(PauseCoroutine(CompleteAnimation));
	}
	
	// Cuando se cambia el estado de la arena, se realiza las acciones 
	private void ArenaStateChanged(EARENA_STATE previousState,EARENA_STATE newState) {
		switch(newState) {
			case EARENA_STATE.START:
				ClearCombo();
				break;
			case EARENA_STATE.PLAYING:
				for(int i = 0; i < comboEnemies.Length; ++i) {
					if(!_comboAnimations[i].enabled) {
						_comboAnimations[i].enabled = true;
						break;
					}
				}
				break;
			case EARENA_STATE.PAUSE:
				for(int i = 0; i < comboEnemies.Length; ++i) {
					if(_comboAnimations[i].isPlaying) {
						_comboAnimations[i].enabled = false;
						break;
					}
				}
				break;
		}
	}
	
	// Cuando se cambia el estado de el nivel, se realizan las acciones 
	private void LevelStateChanged(ELEVEL_STATE previousState,ELEVEL_STATE newState) {
		switch(newState) {
			case ELEVEL_STATE.START: 
				for(int i = 0; i < comboEnemies.Length; ++i) {
					if(!_comboAnimations[i].enabled) {
						_comboAnimations[i].enabled = true;
						break;
					}
				}
				break;
			case ELEVEL_STATE.PAUSE: 
				for(int i = 0; i < comboEnemies.Length; ++i) {
					if(_comboAnimations[i].isPlaying) {
						_comboAnimations[i].enabled = false;
						break;
					}
				}
				break;
			case ELEVEL_STATE.PLAYING: 
				for(int i = 0; i < comboEnemies.Length; ++i) {
					if(!_comboAnimations[i].enabled) {
						_comboAnimations[i].enabled = true;
						break;
					}
				}
				break;
		}
	}
	
	/// <summary>
	/// Polls once per frame, so the callback runs on the first frame the game is playing or
	/// starting, or at once if it already is.
	/// </summary>
	private IEnumerator PauseCoroutine(System.Action callback) {
		GameManager manager = GameManager.Instance;
		while(!manager.IsPlaying() && !manager.IsStarting()) {
			yield return null;
		}
		callback();
	}
}
