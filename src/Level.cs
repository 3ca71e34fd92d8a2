/*
 * Sets up and runs one level of waves and missions. SetLevel runs once: it caches the
 * LevelManager, adds mission components to the GameManager object, fills the PoolManager enemy
 * load list, counts enemies, and expands group waves into copies inserted into the wave lists.
 * ResetData then prepares each attempt, lowering mission goals or boss life for friends used. Each
 * frame UpdateLevel checks the clear condition and calls ActivateWaves, which moves
 * LastActiveWaveIndex and _nextWave along the base list. Level state events empty the pools on
 * START and, on PLAYING, either replay the failed-wave stack or launch the opening waves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Level : MonoBehaviour
{
    #region Constants
    
    /// <summary>
    /// Each friend used cuts boss life by 5% linearly and each mission goal by 5% compounded per
    /// friend; for example, boss life 100 with 2 friends becomes 100 * (1 - 0.1) = 90.
    /// </summary>
    public const float FRIEND_EASE_PERCENT = 0.05f;
    public const int CONTINUE_TOP_WAVES_LEVEL = 5;
    
    #endregion
    
    #region Variables (a-z)
    public int energy;
    public int comboSlots;
    public int firstStarScore; //para 1 estrella
    public int secondStarScore; //para 2 estrellas
    public int thirdStarScore; //para 3 estrellas
    public int estimatedMinScore; //maximum number of enemies multiplied by the enemy's score value
    public int estimatedMaxScore; //max possilbe combination
    public bool isBossLevel;
    public bool overlapSplashScreen;
    public bool overrideSideLimit;
    public bool overrideTopLimit;
    public bool drawBaseLevelWaves;
    public bool drawLevelFailedWaves;
    public bool populateSplatsPool;
    public float splashScreenSideLimit;
    public float splashScreenTopLimit;
    public string cutscene;
    public EWORLD_TYPE worldType;
    
    //Base level Waves
    public GameObject wavesObject;
    /// <summary>
    /// Base wave stack, indexed by LastActiveWaveIndex; SetLevel grows it when group waves are
    /// expanded.
    /// </summary>
    public List<Wave> waves;
    
    //Fail Recovery
    public GameObject levelFailedWavesObject;
    /// <summary>
    /// Replayed whole when PLAYING follows MISSION_FAIL; after continues, UpdateLevel also
    /// relaunches its first entry once the base stack is done.
    /// </summary>
    public List<Wave> levelFailedWaves;
    public float failedMinSpeed;
    public float failedMaxSpeed;
    public float failedMinSpawnTime;
    public float failedMaxSpawnTime;
    public float failedMinSplashScreenTime;
    public float failedMaxSplashScreenTime;
    public float failedCheckSplashScreenInterval;
    public int failedChanceSplashScreen;
    
    //Missions
    public int missionCount;
    public int firstMissionGoal;
    public int secondMissionGoal;
    public int missionBossLife;
    public EMISSION_TYPE firstMissionTypeButton; //to display object for input
    public EMISSION_TYPE firstMissionType;
    public EMISSION_TYPE secondMissionTypeButton; //to display object for input
    public EMISSION_TYPE secondMissionType;
    public EENEMY_MISSION_TYPE firstMissionEnemyType;
    public EENEMY_MISSION_TYPE secondMissionEnemyType;
    public EANIMAL_MISSION_COLOR firstMissionAnimalColor;
    public EANIMAL_MISSION_COLOR secondMissionAnimalColor;
    public EBOSS_TYPE missionBossType;
    public float missionBossNextSpeed;
    
    /// <summary>
    /// Assigned only in SetLevel, so UpdateLevel and the MISSION_FAIL branch of LevelStateChanged
    /// need SetLevel to have run first.
    /// </summary>
    private LevelManager _levelManager;
    /// <summary>
    /// Most recently activated base wave; UpdateLevel compares its SpawnedElements with
    /// numberElements to see whether it has finished spawning.
    /// </summary>
    private Wave _lastActiveWave;
    /// <summary>
    /// Wave at LastActiveWaveIndex + 1, or null once the last base wave is active; UpdateLevel's
    /// loop stops on null.
    /// </summary>
    private Wave _nextWave;
    /// <summary>
    /// Seconds since the last activation, summed in UpdateLevel and reset to zero by each
    /// activation; compared with the next wave's previousStartDelay.
    /// </summary>
    private float _lastWaveActiveTime;
    /// <summary>
    /// Number of opening waves launched together after the countdown: the first wave plus each
    /// following one that checks its start delay with a delay of zero.
    /// </summary>
    private int _firstWavesCount;
    /// <summary>
    /// Together with the two fields below, arms a countdown that switches the wave stack off after
    /// a set number of activations.
    /// </summary>
    private int _currentActivateWavesCount;
    private int _maxActivateWavesCount;
    private bool _checkDeactivateWaveStack;
    #endregion
    
    #region Properties
    /// <summary>
    /// Filled from the three star fields in SetLevel, index 0 for one star through 2 for three
    /// stars.
    /// </summary>
    public int[] StarScores { get; private set; }
    /// <summary>
    /// Once true, UpdateLevel returns at once, so no more waves start.
    /// </summary>
    public bool IsLevelClear { get; private set; }
    public bool CutsceneTextLoaded { get; set; }
    public Texture2D CutsceneTexture { get; set; }
    public Texture2D WorldTexture { get; set; }
    public List<LevelMission> Missions { get; private set; }
    /// <summary>
    /// Inspector boss life captured in Awake, before ResetData overwrites missionBossLife, so the
    /// friend reduction is always computed from the unreduced value and never compounds across
    /// resets.
    /// </summary>
    public int OriginalBossLife { get; private set; }
    public Storyboard Storyboard { get; private set; }
    /// <summary>
    /// -1 before any wave is active, so the first activation moves it to 0.
    /// </summary>
    public int LastActiveWaveIndex { get; private set; }
    /// <summary>
    /// When above zero, UpdateLevel switches the stack off instead of starting waves whose
    /// WaveStackId is past waves.Count - ExcludeLastWaves; with 10 waves and 2 excluded, ids above
    /// 8 are held back.
    /// </summary>
    public int ExcludeLastWaves { get; set; }
    /// <summary>
    /// Set by SetLevel when any base wave spawns animals; nothing here clears it again.
    /// </summary>
    public bool PopulateAnimalPools { get; private set; }
    /// <summary>
    /// Set by the first ActivateWaves call and cleared by ResetData; it keeps the countdown branch
    /// from launching the opening waves twice.
    /// </summary>
    public bool WasFirstWaveActivated { get; private set; }
    #endregion
    
    
    #region Unity API
    
    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means only an enabled level reacts to state
    /// changes.
    /// </summary>
    private void OnEnable()
    {
        LevelManager.EventNewLevelState += LevelStateChanged;
    }

    private void OnDisable()
    {
        LevelManager.EventNewLevelState -= LevelStateChanged;
    }
    
    
    
    void Awake()
    {
        // Missions and StarScores have to exist before SetLevel fills them.
        Missions = new List<LevelMission>();
        StarScores = new int[3];
        OriginalBossLife = missionBossLife;

        Storyboard = GetComponent<Storyboard>();
    }
    
    private void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
    {
        switch (newState)
        {
            case ELEVEL_STATE.START:
                
                // Every active enemy and animal goes back to its pool, and the lists are cleared
                // after each loop, since removing items inside a foreach would throw.
                if (GameManager.Instance.ActiveEnemies.Count > 0)
                {
                    foreach (Enemy enemy in GameManager.Instance.ActiveEnemies)
                    {
                        PoolManager.Instance.PushObject(EPOOL_TYPE.ENEMY, enemy);
                    }
                    GameManager.Instance.ActiveEnemies.Clear();
                }
                
                if (GameManager.Instance.ActiveAnimals.Count > 0)
                {
                    foreach (Animal animal in GameManager.Instance.ActiveAnimals)
                    {
                        PoolManager.Instance.PushObject(EPOOL_TYPE.ANIMAL, animal);
                    }
                    GameManager.Instance.ActiveAnimals.Clear();
                }
                
                if (!GameManager.Instance.PreventSetEnemyCombo)
                {
                    GameManager.Instance.SetEnemyCombo(false, true, null);
                }
                break;
                
            case ELEVEL_STATE.PLAYING:
            
                switch (previousState)
                {
                    // Continue after a failed mission: the level is not clear again, EnemiesLeft
                    // takes the missed-enemy count that ContinueInfo stored, and every failed wave
                    // is reset, activated and registered in ActiveWaves.
                    case ELEVEL_STATE.MISSION_FAIL:
                        IsLevelClear = false;
                        _levelManager.EnemiesLeft = _levelManager.ExtraEnemies;
                        for (int i = 0; i < levelFailedWaves.Count; i++)
                        {
                            levelFailedWaves[i].ResetData();
                            levelFailedWaves[i].Activate();
                            GameManager.Instance.ActiveWaves.Add(levelFailedWaves[i]);
                        }
                        break;
                    // Starts the opening group one wave per call, since each ActivateWaves(1,
                    // false) advances one index; with _firstWavesCount 3, waves 0, 1 and 2 start.
                    case ELEVEL_STATE.COUNTDOWN:
                        
                        //Level Resumed
                        if (!WasFirstWaveActivated)
                        {
                            if (GameManager.Instance.IsWaveStackActive)
                            {
                                for (int i = 1; i <= _firstWavesCount; i++)
                                {
                                    ActivateWaves(1, false);
                                }
                            }
                        }
                        
                        break;
                }
                
                break;
        }
    }
    #endregion
    
    #region Methods
    
    /// <summary>
    /// Restores per-attempt state and applies friend reductions. For non-boss levels Missions[0]
    /// must exist, so SetLevel has to have created at least one mission first.
    /// </summary>
    public void ResetData()
    {
        IsLevelClear = false;
        WasFirstWaveActivated = false;
        ExcludeLastWaves = 0;
        
        _checkDeactivateWaveStack = false;
        
        LastActiveWaveIndex = -1;
        _lastActiveWave = null;
        _lastWaveActiveTime = 0f;
        _currentActivateWavesCount = 0;
        _maxActivateWavesCount = 0;
        
        for (int i = 0; i < waves.Count; i++)
        {
            waves[i].ResetData();
        }

        for (int i = 0; i < levelFailedWaves.Count; i++)
        {
            levelFailedWaves[i].ResetData();
        }

        //mission
        if (isBossLevel)
        {
            // Linear cut with truncation; OriginalBossLife 200 with 3 friends gives 200 * 0.85 =
            // 170.
            missionBossLife = (int)(OriginalBossLife * (1f - (PlayerData.FriendsUsed * FRIEND_EASE_PERCENT)));
            
            EBOSS_TYPE bossType = (EBOSS_TYPE)System.Enum.Parse(typeof(EBOSS_TYPE), missionBossType.ToString());
            // Finds the BossMission component that SetLevel added to the GameManager object and
            // resets it with the reduced life.
            GameManager.Instance.gameObject.GetComponent<BossMission>().SetMission(bossType, 1, missionBossLife);
        }
        else
        {
            // Each friend multiplies the previous goal by 0.95 and floors it; if that leaves it
            // unchanged, one more is subtracted. For a goal of 10 with 2 friends: floor(9.5) = 9,
            // then floor(8.55) = 8.
            float percent = 1f - FRIEND_EASE_PERCENT;
            int previousGoal = Missions[0].OriginalGoal;
            int reducedGoal = Missions[0].OriginalGoal;

            for (int i = 0; i < PlayerData.FriendsUsed; i++)
            {
                reducedGoal = Mathf.FloorToInt(previousGoal * percent);
                if (reducedGoal == previousGoal)
                {
                    reducedGoal--;
                }
                previousGoal = reducedGoal;
            }
            
            // The result is stored in both the field and the mission. Because the loop starts from
            // OriginalGoal, a later reset with no friends restores the full goal.
            firstMissionGoal = reducedGoal;
            Missions[0].Goal = firstMissionGoal;
            
            // Same compounding reduction for the second mission, which Missions[1] must hold
            // whenever missionCount is above 1.
            if (missionCount > 1)
            {
                previousGoal = Missions[1].OriginalGoal;
                reducedGoal = Missions[1].OriginalGoal;
                
                for (int i = 0; i < PlayerData.FriendsUsed; i++)
                {
                    reducedGoal = Mathf.FloorToInt(previousGoal * percent);
                    if (reducedGoal == previousGoal)
                    {
                        reducedGoal--;
                    }
                    previousGoal = reducedGoal;
                }
                
                secondMissionGoal = reducedGoal;
                Missions[1].Goal = secondMissionGoal;
            }
        }
        
        // Friends are used up by this reset, so the next attempt starts without the reduction
        // unless more are used.
        PlayerData.FriendsUsed = 0;

        // Runs after the goals change, so the HUD is refreshed with the reduced values.
        GameUIManager.Instance.hud.SetHud();


        // Counts starts per level: the first start adds an entry of 1, and later starts increment
        // it.
        if (!PlayerData.LevelStarts.ContainsKey(PlayerData.CurrentLevel))
        {
            PlayerData.LevelStarts.Add(PlayerData.CurrentLevel, 1);
        }
        else
        {
            PlayerData.IncrementLevelStarts(PlayerData.CurrentLevel);
        }
    }
    
    
    /// <summary>
    /// One-time level setup. It must run before ResetData and UpdateLevel, since both use the
    /// missions, _levelManager and the expanded wave lists it builds here.
    /// </summary>
    public void SetLevel()
    {
        _levelManager = LevelManager.GetInstance();
        _levelManager.TotalEnemies = 0;
        
        StarScores[0] = firstStarScore;
        StarScores[1] = secondStarScore;
        StarScores[2] = thirdStarScore;
        
        //Missions
        if (isBossLevel)
        {
            // The component is added to the GameManager object, where ResetData later finds it
            // with GetComponent.
            BossMission bossMission = GameManager.Instance.gameObject.AddComponent<BossMission>();
            EBOSS_TYPE bossType = (EBOSS_TYPE)System.Enum.Parse(typeof(EBOSS_TYPE), missionBossType.ToString());
            
            bossMission.SetMission(bossType, 1, missionBossLife);
            Missions.Add(bossMission);
        }
        else
        {
            // Creates at most two missions, depending on missionCount.
            if (missionCount >= 1)
            {
                CreateMission(firstMissionType, firstMissionGoal, firstMissionEnemyType, firstMissionAnimalColor);
            }
            
            if (missionCount >= 2)
            {
                CreateMission(secondMissionType, secondMissionGoal, secondMissionEnemyType, secondMissionAnimalColor);
            }
        }
        
        //Waves
        int groupWaveCount = 0;
        int groupWavesAdditional = 0;
        // Shared PoolManager list, cleared and refilled with the distinct enemy types the base
        // waves can spawn: the enabled types of random waves and every listed type of pattern
        // waves. Failed-stack waves add nothing to it.
        List<EENEMY_TYPE> loadEnemies = PoolManager.Instance.LoadEnemies;
        loadEnemies.Clear();
        for (int i = 0; i < waves.Count; i++)
        {
            waves[i].IsBaseLevelWave = true;
            waves[i].SetWave();
            
            switch (waves[i].waveType)
            {
                case EWAVE_TYPE.RANDOM:
                    // Built from the parallel lists spawnRandomType and spawnRandomBool, matched
                    // by index; Dictionary.Add throws if a type appears twice.
                    waves[i].SpawnRandomElements = new Dictionary<int, bool>();
                    for (int j = 0; j < waves[i].spawnRandomType.Count; j++)
                    {
                        waves[i].SpawnRandomElements.Add(waves[i].spawnRandomType[j], waves[i].spawnRandomBool[j]);
                    }
                    
                    switch (waves[i].elementType)
                    {
                        case EWAVE_ELEMENT_TYPE.ENEMY:
                            foreach (int enemyValue in waves[i].SpawnRandomElements.Keys)
                            {
                                if (waves[i].SpawnRandomElements[enemyValue])
                                {
                                    if (!loadEnemies.Contains((EENEMY_TYPE)enemyValue))
                                    {
                                        loadEnemies.Add((EENEMY_TYPE)enemyValue);
                                    }
                                }
                            }
                            
                            // Uses the first enemyWaveSpawns entry whose formation matches; if
                            // none matches, the index stays 0 and the first entry is used. That
                            // entry's spawn point count is added to TotalEnemies.
                            int wavePositionsIndex = 0;
                            for (int w = 0; w < GameManager.Instance.GameAssets.enemyWaveSpawns.Length; w++)
                            {
                                WavePositions wavePositions = GameManager.Instance.GameAssets.enemyWaveSpawns[w];
                                if (wavePositions.formationType != waves[i].formationType)
                                {
                                    continue;
                                }

                                wavePositionsIndex = w;
                                break;
                            }
                            
                            WavePositions waveSpawnPoints = GameManager.Instance.GameAssets.enemyWaveSpawns[wavePositionsIndex];
                            _levelManager.TotalEnemies += waveSpawnPoints.spawnPoints.Length;
                            break;
                            
                        case EWAVE_ELEMENT_TYPE.ANIMAL:
                            if (!PopulateAnimalPools)
                            {
                                PopulateAnimalPools = true;
                            }
                            break;
                    }
                    break;
                    
                case EWAVE_TYPE.PATTERN_DEFINED:
                case EWAVE_TYPE.PATTERN_RANDOM:
                    
                    switch (waves[i].elementType)
                    {
                        case EWAVE_ELEMENT_TYPE.ENEMY:
                            // In pattern waves each listed element counts as one enemy.
                            _levelManager.TotalEnemies += waves[i].elementTypes.Count;
                            for (int k = 0; k < waves[i].elementTypes.Count; k++)
                            {
                                if (loadEnemies.Contains((EENEMY_TYPE)waves[i].elementTypes[k]))
                                {
                                    continue;
                                }
                                loadEnemies.Add((EENEMY_TYPE)waves[i].elementTypes[k]);
                            }
                            break;
                            
                        case EWAVE_ELEMENT_TYPE.ANIMAL:
                            if (!PopulateAnimalPools)
                            {
                                PopulateAnimalPools = true;
                            }
                            break;
                    }
                    break;
            }
            
            // A group wave of h by v cells keeps the original as one cell, so it adds h * v - 1
            // copies; a 3 by 2 group adds 5.
            if (waves[i].isGroupWave)
            {
                groupWaveCount++;
                groupWavesAdditional += waves[i].groupHorizontalCount * waves[i].groupVerticalCount - 1;
            }
        }
        
        // The bound is the list length after expansion, since CreateGroupWaves inserts copies
        // right after the original. Skipping h * v - 1 entries steps over the copies, which
        // Instantiate clones with isGroupWave still set, so they are not expanded again. For [A, G
        // 2x2, B]: the bound is 6, G at 1 inserts copies at 2 to 4, i becomes 4, and the next pass
        // reaches B at 5.
        int xIndex = waves.Count + groupWavesAdditional;
        for (int i = 0; i < xIndex; i++)
        {
            if (!waves[i].isGroupWave)
            {
                continue;
            }
            
            CreateGroupWaves(waves[i], i);
            int newWaves = waves[i].groupHorizontalCount * waves[i].groupVerticalCount;
            i += newWaves - 1;
        }
        
        // Same expansion for the failed stack; IsBaseLevelWave false sends its copies to
        // levelFailedWavesObject and levelFailedWaves.
        int levelFailedGroupWaveCount = 0;
        int levelFailedWavesAdditional = 0;
        for (int i = 0; i < levelFailedWaves.Count; i++)
        {
            levelFailedWaves[i].IsBaseLevelWave = false;
            levelFailedWaves[i].SetWave();
            
            if (levelFailedWaves[i].isGroupWave)
            {
                levelFailedGroupWaveCount++;
                levelFailedWavesAdditional += levelFailedWaves[i].groupHorizontalCount * levelFailedWaves[i].groupVerticalCount - 1;
            }
        }

        int xPos = levelFailedWaves.Count + levelFailedWavesAdditional;
        for (int i = 0; i < xPos; i++)
        {
            if (!levelFailedWaves[i].isGroupWave)
            {
                continue;
            }
            
            CreateGroupWaves(levelFailedWaves[i], i);
            int newWaves = levelFailedWaves[i].groupHorizontalCount * levelFailedWaves[i].groupVerticalCount;
            i += newWaves - 1;
        }
        
        // Counts from wave 1 and stops at the first wave that does not check its start delay or
        // has a delay above zero; with checked delays [x, 0, 0, 2] the count is 3. Group copies at
        // the start count, since they are forced to zero delay.
        _firstWavesCount = 1;
        for (int i = 1; i < waves.Count; i++)
        {
            if (!waves[i].checkStartDelay || waves[i].previousStartDelay > 0f)
            {
                break;
            }
            _firstWavesCount++;
        }
    }
    
    
    /// <summary>
    /// Adds one mission component to the GameManager object. KILL with ALL passes -1 instead of a
    /// type index, BOSS reuses the enemy mission value as a boss type, and unhandled types only
    /// log, so nothing is added to Missions.
    /// </summary>
    private void CreateMission(EMISSION_TYPE missionType, int missionGoal, EENEMY_MISSION_TYPE missionEnemyType, EANIMAL_MISSION_COLOR missionAnimalColor)
    {
        switch (missionType)
        {
            case EMISSION_TYPE.KILL:
                KillMission killMission = GameManager.Instance.gameObject.AddComponent<KillMission>();
                int missType = -1;
                if (missionEnemyType != EENEMY_MISSION_TYPE.ALL)
                {
                    missType = (int)missionEnemyType;
                }
                killMission.SetMission(missType, missionGoal);
                Missions.Add(killMission);
                break;
                
            case EMISSION_TYPE.BOSS:
                BossMission bossMission = GameManager.Instance.gameObject.AddComponent<BossMission>();
                
                missType = (int)missionEnemyType;
                bossMission.SetMission((EBOSS_TYPE)missType, 1, missionGoal);
                Missions.Add(bossMission);
                break;
                
            case EMISSION_TYPE.SCORE:
                ScoreMission scoreMission = GameManager.Instance.gameObject.AddComponent<ScoreMission>();
                scoreMission.SetMission(missionGoal);
                Missions.Add(scoreMission);
                break;
                
            default:
                Debug.Log("WARNING Level.ReadLevel() : " + missionType + " - Mission not implemented");
                break;
        }
    }
    /// <summary>
    /// Fills the grid row by row, skipping cell (0,0), which the original occupies. Each copy sits
    /// at the original position plus displacement.x times its column and displacement.y times its
    /// row, and is inserted right after the original; a 2 by 2 group inserts cells (0,1), (1,0) and
    /// (1,1) at originalIndex + 1 to + 3.
    /// </summary>
    private void CreateGroupWaves(Wave originalWave, int originalIndex)
    {
        int waveCount = 0;
        for (int i = 0; i < originalWave.groupVerticalCount; i++)
        {
            int j = i == 0 ? 1 : 0;
            for (; j < originalWave.groupHorizontalCount; j++)
            {
                if (originalWave.elementType == EWAVE_ELEMENT_TYPE.ENEMY)
                {
                    // Each enemy copy adds its element count to the level total, for base and
                    // failed stacks alike.
                    _levelManager.TotalEnemies += originalWave.numberElements;
                }

                Wave newWave = (Wave)Instantiate(originalWave);
                // Row and column are appended to the name, so row 1, column 2 of "Wave" becomes
                // "Wave12".
                newWave.name = originalWave.name + i + j;
                newWave.transform.parent = originalWave.IsBaseLevelWave ? wavesObject.transform : levelFailedWavesObject.transform;
                newWave.IsBaseLevelWave = originalWave.IsBaseLevelWave;
                // Zero delay and no visible-element check make UpdateLevel start each copy as soon
                // as the wave before it is active.
                newWave.checkStartDelay = true;
                newWave.previousStartDelay = 0f;
                newWave.checkVisibleElements = false;
                newWave.visibleElementsStart = 0;

                Vector3 displacement = new Vector3(originalWave.groupDisplacement.x, originalWave.groupDisplacement.y);
                newWave.transform.position = originalWave.transform.position + new Vector3(displacement.x, 0f, 0f) * j + new Vector3(0f, displacement.y, 0f) * i;
                newWave.transform.rotation = originalWave.transform.rotation;
                newWave.transform.localScale = originalWave.transform.localScale;
                newWave.SetWave();

                waveCount++;
                
                if (originalWave.IsBaseLevelWave)
                {
                    waves.Insert(originalIndex + waveCount, newWave);
                }
                else
                {
                    levelFailedWaves.Insert(originalIndex + waveCount, newWave);
                }
            }
        }
    }
    
    
    /// <summary>
    /// Drops any armed countdown, so the stack is not switched off by a count started earlier.
    /// </summary>
    public void ResumeWaveStack()
    {
        _checkDeactivateWaveStack = false;
        _currentActivateWavesCount = 0;
        _maxActivateWavesCount = 0;
    }
    
    
    /// <summary>
    /// Runs every frame. It does nothing while the level is clear or the wave stack is off.
    /// </summary>
    public void UpdateLevel()
    {
        if (IsLevelClear || !GameManager.Instance.IsWaveStackActive)
        {
            return;
        }
        
        _lastWaveActiveTime += Time.deltaTime;
        
        //Level Clear Condition
        if (_levelManager.EnemiesLeft == 0 && _levelManager.ActiveEnemies.Count == 0 && EnemyManager.Instance.SplatsBuffer.Count == 0)
        {
            if (_levelManager.Hero.IsHeroIdle() && Dorravia.Instance.IsDorraviaIdle() && !IsLevelClear)
            {
                LevelClear();
            }
            
            return;
        }
        
        //Continue Wave Stack
        if (LastActiveWaveIndex + 1 == waves.Count)
        {
            if (_levelManager.ContinuesUsed > 0 && _levelManager.ActiveEnemies.Count == 0 && levelFailedWaves[0].SpawnedElements == levelFailedWaves[0].numberElements)
            {
                levelFailedWaves[0].ResetData();
                levelFailedWaves[0].Activate();
                GameManager.Instance.ActiveWaves.Add(levelFailedWaves[0]);
            }
            
            return;
        }
        
        //Exclude Last nth Waves
        if (ExcludeLastWaves > 0 && _nextWave.WaveStackId > waves.Count - ExcludeLastWaves)
        {
            //Wave stack should be deactivated
            GameManager.Instance.IsWaveStackActive = false;
            return;
        }
        
        // There are two trigger modes. Without a start delay, the next wave starts when on-screen
        // enemies plus animals are at or below visibleElementsStart and the last wave has spawned
        // everything. With one, it starts when the elapsed time reaches previousStartDelay and, if
        // required, the last wave has finished spawning. Each activation resets the timer, so
        // several waves start in one frame only when the following delays are zero.
        while ((!_nextWave.checkStartDelay && _levelManager.ActiveEnemies.Count + _levelManager.ActiveAnimals.Count <= _nextWave.visibleElementsStart && _lastActiveWave.SpawnedElements == _lastActiveWave.numberElements)
            || (_nextWave.checkStartDelay && (_lastWaveActiveTime >= _nextWave.previousStartDelay && (!_nextWave.checkVisibleElements || (_nextWave.checkVisibleElements && _lastActiveWave.SpawnedElements == _lastActiveWave.numberElements)))))
        {
            ActivateWaves(1, false);
            if (_nextWave == null)
            {
                break;
            }
        }
    }
    
    
    /// <summary>
    /// Prepares the continue data. ExtraEnemies takes the number of missed enemies, ContinueInfo
    /// holds a per-type tally, and the missed enemies are appended to ContinueEnemies and shuffled.
    /// Boss levels skip all of it.
    /// </summary>
    public void ContinueInfo()
    {
        if (isBossLevel)
        {
            return;
        }
        
        //Create Misses - Create next waves using this enemies
        _levelManager.ExtraEnemies = _levelManager.MissedEnemies.Count;
        
        for (int i = 0; i < _levelManager.ContinueInfo.Length; i++)
        {
            _levelManager.ContinueInfo[i] = 0;
        }
        
        for (int i = 0; i < _levelManager.MissedEnemies.Count; i++)
        {
            _levelManager.ContinueEnemies.Add(_levelManager.MissedEnemies[i]);
            // The tally is indexed by the enemy type's enum value, so the array must be longer
            // than the largest type value.
            _levelManager.ContinueInfo[(int)_levelManager.MissedEnemies[i].enemyType] += 1;
        }
        
        //Shuffle _continueEnemies
        for (int i = 0; i < _levelManager.ContinueEnemies.Count; i++)
        {
            MissedEnemy e = _levelManager.ContinueEnemies[i];
            int rnd = Random.Range(i, _levelManager.ContinueEnemies.Count);
            _levelManager.ContinueEnemies[i] = _levelManager.ContinueEnemies[rnd];
            _levelManager.ContinueEnemies[rnd] = e;
        }
        
        _levelManager.MissedEnemies.Clear();
    }
    
    
    /// <summary>
    /// Marking the level clear stops UpdateLevel. Below the first-star score GameOver is called,
    /// and LevelSucceeded is called either way.
    /// </summary>
    public void LevelClear()
    {
        IsLevelClear = true;

        if (GameManager.Instance.CurrentScore < firstStarScore)
        {
            _levelManager.GameOver();
        }

        _levelManager.LevelSucceeded();
    }
    
    
    
    /// <summary>
    /// A positive count always starts just the next wave; the count only arms the stop countdown
    /// when above 1 and checkWaveStack is set. Zero takes the else branch and starts the next wave
    /// without arming. A negative count -n steps back: from index 5 with -3, the index becomes 3,
    /// waves 3 to 5 are cleared and reset, and wave 3 starts again.
    /// </summary>
    public void ActivateWaves(int wavesCount, bool checkWaveStack)
    {
        if (!WasFirstWaveActivated)
        {
            WasFirstWaveActivated = true;
        }

        if (!GameManager.Instance.IsWaveStackActive)
        {
            GameManager.Instance.IsWaveStackActive = true;
        }
        
        //Check if its time to deactivate wavestack
        if (_checkDeactivateWaveStack)
        {
            _currentActivateWavesCount++;
            if (_currentActivateWavesCount == _maxActivateWavesCount)
            {
                //deactivate wavestack
                GameManager.Instance.IsWaveStackActive = false;
                _checkDeactivateWaveStack = false;
                _currentActivateWavesCount = 0;
                _maxActivateWavesCount = 0;
            }
        }
        
        if (wavesCount > 0)
        {
            //ACTIVATE WAVES
            LastActiveWaveIndex++;
            _lastActiveWave = waves[LastActiveWaveIndex];
            _lastActiveWave.Activate();
            _lastWaveActiveTime = 0f;
            GameManager.Instance.ActiveWaves.Add(_lastActiveWave);
            
            if (wavesCount > 1 && checkWaveStack)
            {
                _checkDeactivateWaveStack = true;
                _maxActivateWavesCount = wavesCount;
                _currentActivateWavesCount = 1;
            }
        }
        else
        {
            //REACTIVATE WAVES (waves were deactivated in GameManager.Update)
            LastActiveWaveIndex += wavesCount+1;
            int wavesIndex = LastActiveWaveIndex;
            
            for (int i = 1; i <= -wavesCount; i++)
            {
                Wave lastActiveWave = waves[wavesIndex];
                switch (lastActiveWave.elementType)
                {
                    case EWAVE_ELEMENT_TYPE.ANIMAL:
                        // The loop runs over a copy, so it is unaffected if deactivating changes
                        // ActiveElements.
                        List<Object> lastActiveWaveElements = new List<Object>(lastActiveWave.ActiveElements);
                        for (int j = 0; j < lastActiveWaveElements.Count; j++)
                        {
                            AnimalManager.Instance.DeactivateAnimal((Animal)lastActiveWaveElements[j]);
                        }
                        break;
                        
                    case EWAVE_ELEMENT_TYPE.ENEMY:
                        List<Object> lastActiveWaveElements2 = new List<Object>(lastActiveWave.ActiveElements);
                        for (int k = 0; k < lastActiveWaveElements2.Count; k++)
                        {
                            EnemyManager.Instance.DeactivateEnemy((Enemy)lastActiveWaveElements2[k]);
                        }
                        break;
                }
                
                lastActiveWave.ResetData();
                wavesIndex++;
            }
            
            _lastActiveWave = waves[LastActiveWaveIndex];
            _lastActiveWave.Activate();
            _lastWaveActiveTime = 0f;
            GameManager.Instance.ActiveWaves.Add(_lastActiveWave);
            
            if (wavesCount < -1 && checkWaveStack)
            {
                _checkDeactivateWaveStack = true;
                _maxActivateWavesCount = -wavesCount;
                _currentActivateWavesCount = 1;
            }
        }
        
        // A null _nextWave marks the end of the base stack for UpdateLevel's loop and its continue
        // branch.
        if (LastActiveWaveIndex + 1 == waves.Count)
        {
            _nextWave = null;
        }
        else
        {
            _nextWave = waves[LastActiveWaveIndex + 1];
        }
    }
    
    public void LoadWorldTexture(EWORLD_TYPE world)
    {
    }
    
    
    /// <summary>
    /// Rebuilds one wave list from the Wave components under its parent object, in hierarchy order.
    /// GetComponentsInChildren without arguments skips inactive objects, so their waves are left
    /// out.
    /// </summary>
    public void UpdateWaves(bool isBaseStack)
    {
        GameObject baseWaves = isBaseStack ? wavesObject : levelFailedWavesObject;
        Wave[] tempWaves = baseWaves.GetComponentsInChildren<Wave>();
        
        if (isBaseStack)
        {
            waves.Clear();
            for (int i = 0; i < tempWaves.Length; i++)
            {
                waves.Add(tempWaves[i]);
            }
        }
        else
        {
            levelFailedWaves.Clear();
            for (int i = 0; i < tempWaves.Length; i++)
            {
                levelFailedWaves.Add(tempWaves[i]);
            }
        }
    }
    #endregion
}

/// <summary>
/// Asset holding three arrays of level data, serialized by Unity as a ScriptableObject.
/// </summary>
[System.Serializable]
public class LevelsData : ScriptableObject
{
    public LevelData[] aLevelsData;
    public LevelData[] bLevelsData;
    public LevelData[] commonLevelsData;
}
