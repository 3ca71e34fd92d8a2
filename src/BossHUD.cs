/*
 * Resizes and colours a boss health bar. Start tints it with the BOSS_COLOR entry of the first
 * non-normal enemy in the pool's prefab list. OnEnable shows the bar and subscribes
 * UpdateBossSmashed, and OnDisable unsubscribes it, so updates arrive only while the object is
 * active.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossHUD : MonoBehaviour {
	private const float _MAX_BAR_SIZE = 240.0f;
	private const float _MIN_BAR_SIZE = 14.0f;
	public static readonly Dictionary<EENEMY_TYPE,Color> BOSS_COLOR = new Dictionary<EENEMY_TYPE,Color>() {
		{EENEMY_TYPE.BLARGH,new Color(1.0f,0.2941177f,0.6666667f)},
		{EENEMY_TYPE.BLERGH,new Color(0.5960785f,0.6666667f,0.6666667f)},
		{EENEMY_TYPE.BLIRGH,new Color(0.4235294f,0.4862745f,0.6588236f)}
	};
	
	public tk2dSlicedSprite bossBar;
	public Transform bossContainer;
	
	void Start() {
		Dictionary<EENEMY_TYPE,Enemy>.ValueCollection enemies = PoolManager.Instance.EnemyPrefabsList.Values;
		
		foreach(Enemy enemy in enemies) {
			if(enemy.IsNormalEnemy) {continue;}
			
			bossBar.color = BOSS_COLOR[enemy.EnemyType];
			break;
		}
	}
	
	void OnEnable() {
		bossBar.GetComponent<Renderer>().enabled = true;
		EnemyManager.EventBossSmashed += UpdateBossSmashed;
	}
	
	void OnDisable() {
		EnemyManager.EventBossSmashed -= UpdateBossSmashed;
	}
	
	/// <summary>
	/// The remaining share of OriginalBossLife is mapped onto widths from 14 to 240: 50 of 100 life
	/// gives 0.5*226+14 = 127. At zero the width stops at 14 and the renderer stays hidden until
	/// the next OnEnable.
	/// </summary>
	public void UpdateBossSmashed(int bossLife) {
		float life = (float)bossLife/(float)LevelManager.GetInstance().CurrentLevel.OriginalBossLife;
		Vector2 size = bossBar.dimensions;
		
		size.x = life*(_MAX_BAR_SIZE - _MIN_BAR_SIZE) + _MIN_BAR_SIZE;
		bossBar.dimensions = size;
		
		if(life == 0.0f) {
			bossBar.GetComponent<Renderer>().enabled = false;
		}
	}
}
