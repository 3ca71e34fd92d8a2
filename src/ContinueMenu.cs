/*
 * Offers a continue for coins, showing what is left of the level's goals and which enemies got
 * away. OnEnable prices the continue, lays out the boss, one-mission or two-mission panel and
 * lists the escapes. A store purchase arrives through ContinueGame, which is subscribed only while
 * the menu is enabled. bossSubcontainer is moved into this menu for boss levels and handed back to
 * the boss HUD on continue or Quit.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContinueMenu : AnimatedMenu {
	private const int _CONTINUE_COST_BASE = 150;
	private const float _GOALS_GAP = 1.0f;
	
	public tk2dTextMesh primaryObjective;
	public tk2dTextMesh secondaryObjective;
	
	public MissionGoalUI firstMission;
	public MissionGoalUI secondMission;
	public Transform escapedArea;
	public tk2dTextMesh[] missingtexts;
	public tk2dSprite[] missingIcons;
	public tk2dTextMesh continueCost;
	public tk2dTextMesh level;
	public tk2dTextMesh bossText;
	public GameObject buyButton;
	public GameObject missionArea;
	public GameObject bossArea;
	public Transform bossSubcontainer;
	public GameObject dorravia;
	
	private int _continueCount;
	private int _continueCost;
	
	protected override void Awake() {
		_continueCount = 0;
		base.Awake();
	}
	
	protected override void OnEnable() {
		StorePlugin.BuyItemSucceeded += ContinueGame;
		
		if(!_firstEnable) {
			SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_DORRAVIA_ANGRY,ESOUND_TYPE.FX);
		}
		LevelManager manager = LevelManager.GetInstance();
		
		if(!_firstEnable) {
			// The price is 150 times the level's energy in level mode, or 150 times the arena's
			// cost otherwise: energy 3 gives 450 coins.
			_continueCost =_CONTINUE_COST_BASE*(GameManager.Instance.GameMode == EGAME_MODE.LEVEL?manager.CurrentLevel.energy:PlayerData.CurrentArena.Cost);
			LanguageManager.Instance.SetText(2011,level,PlayerData.CurrentLevel);
			List<LevelMission> missions = manager.CurrentLevel.Missions;
			bool level_isBoss = manager.CurrentLevel.isBossLevel;
			
			continueCost.text = _continueCost.ToString();
			continueCost.Commit();
			
			if(level_isBoss) {
				firstMission.gameObject.SetActive(false);
				secondMission.gameObject.SetActive(false);
				escapedArea.gameObject.SetActive(false);
				missionArea.SetActive(false);
				bossArea.SetActive(true);
				if(!_firstEnable) {
					bossSubcontainer.parent = bossArea.transform;
					bossSubcontainer.localPosition = Vector3.zero;
				}
				LanguageManager.Instance.SetText(2033,bossText,((BossMission)missions[0]).CurrentLife);
				if(!_firstEnable) {
					SystemManager.Instance.TimeExecution(0.95f,()=>{
						((BossMission)missions[0]).Boss.ShowBossMenu();
					});
				}
			} else if(missions.Count == 1) {
				firstMission.gameObject.SetActive(true);
				secondMission.gameObject.SetActive(false);
				escapedArea.gameObject.SetActive(true);
				missionArea.SetActive(true);
				bossArea.SetActive(false);
				Vector3 vals = firstMission.transform.localPosition;
				vals.x = 0.0f;
				firstMission.transform.localPosition = vals;
				
				firstMission.SetMission(0.6f,missions[0].MissionType,manager.CurrentLevel.firstMissionEnemyType);
				
				// Only what remains is shown: a Goal of 10 with a CurrentValue of 7 displays 3.
				primaryObjective.text = (missions[0].Goal-missions[0].CurrentValue).ToString();
			} else {
				firstMission.gameObject.SetActive(true);
				secondMission.gameObject.SetActive(true);
				escapedArea.gameObject.SetActive(true);
				missionArea.SetActive(true);
				bossArea.SetActive(false);
				Vector3 vals = firstMission.transform.localPosition;
				vals.x = -secondMission.transform.localPosition.x;
				firstMission.transform.localPosition = vals;
				
				firstMission.SetMission(0.6f,missions[0].MissionType,manager.CurrentLevel.firstMissionEnemyType);
				secondMission.SetMission(0.9f,missions[1].MissionType,manager.CurrentLevel.secondMissionEnemyType);
				
				primaryObjective.text = (missions[0].Goal-missions[0].CurrentValue).ToString();
				secondaryObjective.text = (missions[1].Goal-missions[1].CurrentValue).ToString();
			}
			
			// ContinueInfo is indexed by enemy type, the same index BLOB_FULL_SPRITE uses. Each
			// non-zero count fills the next slot, so the slots stay packed with no gaps.
			int countM = 0;
			for(int i = 0; i < manager.ContinueInfo.Length; ++i) {
				if(manager.ContinueInfo[i] == 0) {continue;}
				missingIcons[countM].SetSprite(GameHUD.BLOB_FULL_SPRITE[i]);
				missingtexts[countM].text = manager.ContinueInfo[i].ToString();
				missingtexts[countM].Commit();
				countM++;
			}
			Vector3 pos = escapedArea.localPosition;
			// The row shifts left by one gap per used slot, so two escaped types put it at x 2.
			pos.x = 4.0f-countM*_GOALS_GAP;
			escapedArea.localPosition = pos;
			
			for(int i = 0; i < missingtexts.Length; ++i) {
				missingtexts[i].GetComponent<Renderer>().enabled = i < countM;
				missingIcons[i].GetComponent<Renderer>().enabled = i < countM;
			}
		}
		
		dorravia.SetActive(true);
			
		base.OnEnable();
	}
	
	private void OnDisable() {
		StorePlugin.BuyItemSucceeded -= ContinueGame;
	}
	
	private void BuyContinue() {
		// Coins are charged only when they cover the price, and only after Continue has run.
		if(PlayerData.Coins-_continueCost >= 0) {
			_continueCount++;
			bossSubcontainer.parent = GameUIManager.Instance.hud.LevelCast().bossHUD.bossContainer;
			bossSubcontainer.localPosition = Vector3.zero;
			LevelManager.GetInstance().Continue();
			gameObject.SetActive(false);
			PlayerData.Coins -= _continueCost;
		}
	}
	
	/// <summary>
	/// Coins are deducted only when an item is passed in.
	/// </summary>
	public void ContinueGame(GameItem item) {
		LevelManager.GetInstance().Continue();
		bossSubcontainer.parent = GameUIManager.Instance.hud.LevelCast().bossHUD.transform;
		bossSubcontainer.localPosition = Vector3.zero;
		gameObject.SetActive(false);
		
		if(item != null) {
			PlayerData.Coins -= _continueCost;
		}
	}
	
	public void Quit() {
		Animation a = GetComponent<Animation>();
		a.Play("ContinueMenu Exit");
		
		Level level = LevelManager.GetInstance().CurrentLevel;
		if(level.isBossLevel) {
			SystemManager.Instance.TimeExecution(0.4f,()=>{
				((BossMission)LevelManager.GetInstance().CurrentLevel.Missions[0]).Boss.HideBossMenu();
			});
		}
		// The container is returned and NotContinue is called only after the exit clip has had its
		// full length to play.
		SystemManager.Instance.TimeExecution(a["ContinueMenu Exit"].length,()=>{
			bossSubcontainer.parent = GameUIManager.Instance.hud.LevelCast().bossHUD.transform;
			bossSubcontainer.localPosition = Vector3.zero;
			LevelManager.GetInstance().NotContinue();
		});
	}
}
