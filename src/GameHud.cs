/*
 * Builds the heads-up display: Awake spawns the combo and score panels from Resources, and Start
 * puts both under content so they follow its position and visibility. SetHud readies a round by
 * showing one combo slot per enemy in the combo and zeroing the score. The other methods move
 * content or show and hide content or either panel, and the cast methods check the game mode
 * before narrowing to the level or arena subtype.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameHUD : MonoBehaviour
{
    /// <summary>
    /// Keys -1 and 7 share the sprite of key 0.
    /// </summary>
    public static readonly Dictionary<int, string> BLOB_FULL_SPRITE = new Dictionary<int, string>()
    {
        { -1, "blob1" },
        { 0, "blob1" },
        { 1, "blob2" },
        { 2, "blob3" },
        { 3, "blob4" },
        { 7, "blob1" },
        { 4, "boss1" },
        { 5, "boss2" },
        { 6, "boss3" },
    };
    public static readonly Color[] BLARGH_COUNTER_COLORS = new Color[]
    {  
        new Color(200.0f / 255, 160.0f / 255, 210.0f / 255, 1),
        new Color(115.0f / 255, 210.0f / 255, 245.0f / 255, 1),
        new Color(160.0f / 255, 225.0f / 255, 150.0f / 255, 1),
        new Color(245.0f / 255, 165.0f / 255, 165.0f / 255, 1),
        new Color(200.0f / 255, 160.0f / 255, 210.0f / 255, 1)
    };
    public GameObject content;
    public ScoreHUD Score
    {
        get;
        protected set;
    }
    public ComboHUD Combo
    {
        get;
        protected set;
    }
    protected void Awake()
    {
        Combo = Instantiate(Resources.Load<ComboHUD>("RuntimePrefabs/UI/ComboHUD"));
        Score = Instantiate(Resources.Load<ScoreHUD>("RuntimePrefabs/UI/ScoreHUD"));
    }
    protected void Start()
    {
        // Unity runs Start after Awake, so both panels already exist here, but content must
        // already be assigned.
        Combo.transform.parent = content.transform;
        Score.transform.parent = content.transform;
    }
    /// <summary>
    /// A mode mismatch is only logged, and the cast still runs, throwing InvalidCastException if
    /// this instance is not a LevelHUD.
    /// </summary>
    public LevelHUD LevelCast()
    {  
        if (GameManager.Instance.GameMode != EGAME_MODE.LEVEL)
        {
            Debug.LogError("Can't cast to LevelManager because the current gamemode: " + GameManager.Instance.GameMode);
        }
        return (LevelHUD)this;
    }
    public ArenaHUD ArenaCast()
    {
        if (GameManager.Instance.GameMode != EGAME_MODE.ARENA)
        {
            Debug.LogError("Can't cast to ArenaManager because the current gamemode: " + GameManager.Instance.GameMode);
        }
        return (ArenaHUD)this;
    }
    public virtual void SetHud()
    {
        // Only the first EnemyComboLength slots stay active: with five slots and a length of 3,
        // slots 0 to 2 show and slots 3 and 4 hide.
        for (var i = 0; i < Combo.comboEnemies.Length; i++)
        {
            Combo.comboEnemies[i].gameObject.SetActive(i < GameManager.Instance.EnemyComboLength);
        }
        Score.score.text = "0";
    }

    public void MoveDown()
    {
        // localPosition returns a copy, so y is changed on the copy and written back, which keeps
        // x and z.
        var position = content.transform.localPosition;
        position.y = -2.3f;
        content.transform.localPosition = position;

    }
    public void MoveUp()
    {
        var position = content.transform.localPosition;
        position.y = 0;
        content.transform.localPosition = position;

    }
    public virtual void Hide()
    {
        // Once Start has run, both panels are children of content, so they are hidden along with
        // it.
        content.SetActive(false);
    }
    public virtual void Show()
    {
        content.SetActive(true);
    }
    public void ShowCombo()
    {
        Combo.gameObject.SetActive(true);
    }
    public void HideCombo()
    {
        Combo.gameObject.SetActive(false);
    }
    public void ShowScore()
    {
        Score.gameObject.SetActive(true);
    }
    public void HideScore()
    {
        Score.gameObject.SetActive(false);
    }
}
