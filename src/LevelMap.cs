using UnityEngine;

/// <summary>
/// Controller for the level maps in the MapMenu.
/// This component uses tk2dSprite.
/// </summary>
[RequireComponent(typeof(tk2dSprite))]
public class LevelMap : UIItemScrollable 
{
	#region Constants

	/// <summary>
	/// The offset for the stars that are clipped.
	/// </summary>
	private const float _GRAY_STAR_OFFSET = 0.001f;

	#endregion

	#region Editor variables

	/// <summary>
	/// The stars associated with this level.
	/// </summary>
	public Renderer[] stars;

	/// <summary>
	/// The gold bar.
	/// </summary>
	public tk2dSprite goldBar;

	/// <summary>
	/// The text for the level number.
	/// </summary>
	public tk2dTextMesh levelText;

	/// <summary>
	/// The type of this level.
	/// </summary>
	public ELEVEL_TYPE levelType;

	/// <summary>
	/// The material if the level was played before.
	/// </summary>
	public Material regularMaterial;

	/// <summary>
	/// The material if the player has never played this level before.
	/// </summary>
	public Material grayMaterial;

	/// <summary>
	/// The material for the earned stars.
	/// </summary>
	public Material starRegularMaterial;

	/// <summary>
	/// The material for the unearned stars.
	/// </summary>
	public Material starGrayMaterial;

	#endregion
	
	#region Helpers

	/// <summary>
	/// Mapping for level types and sprite names.
	/// </summary>
	public static readonly System.Collections.Generic.Dictionary<ELEVEL_TYPE, string> LEVEL_SPRITES =
		new System.Collections.Generic.Dictionary<ELEVEL_TYPE, string>()
	{
		{ ELEVEL_TYPE.ACTION, "Levels_Mixed" },
		{ ELEVEL_TYPE.TIME, "Levels_Time" },
		{ ELEVEL_TYPE.IMPOSITION, "Levels_Imposition" },
		{ ELEVEL_TYPE.MIXED, "Levels_Mixed" },
		{ ELEVEL_TYPE.GUARDIAN, "Levels_King" },
		{ ELEVEL_TYPE.BOSS, "Levels_Boss" }
	};

	/// <summary>
	/// Mapping for level types and bar sprite names.
	/// </summary>
	public static readonly System.Collections.Generic.Dictionary<ELEVEL_TYPE, string> BAR_SPRITES =
		new System.Collections.Generic.Dictionary<ELEVEL_TYPE, string>()
	{
		{ ELEVEL_TYPE.ACTION, "Levels_Gold" },
		{ ELEVEL_TYPE.TIME, "Levels_Gold" },
		{ ELEVEL_TYPE.IMPOSITION, "Levels_Gold" },
		{ ELEVEL_TYPE.MIXED, "Levels_Gold" },
		{ ELEVEL_TYPE.GUARDIAN, "Levels_King_Gold" },
		{ ELEVEL_TYPE.BOSS, "Levels_Boss_Gold" }
	};

	#endregion

	#region Properties

	/// <summary>
	/// The level number.
	/// </summary>
	/// <value>The level number.</value>
	public int LevelNumber { get; private set; }
	
	#endregion
	
	#region Privates

	/// <summary>
	/// Flag to if this was the first time this item was awaken.
	/// </summary>
	private bool _firstTime;

	/// <summary>
	/// The z position of the star.
	/// </summary>
	private float _starOrigZ;

	#endregion

	#region MonoBehaviour

	/// <summary>
	/// Called when the script instance is being loaded.
	/// </summary>
	private void Awake()
	{
		LevelNumber = int.Parse(name.Split(' ')[1]);
		_firstTime = true;
		_starOrigZ = stars[0].transform.position.z;
	}

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	private void Start()
	{
		ProcessLevel();
	}

	/// <summary>
	/// This function is called when the object becomes enabled and active.
	/// </summary>
	public new void OnEnable()
	{
		base.OnEnable();

		if (!_firstTime)
			return;
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Each level must invoke this method to set itself on the MapMenu as 
	/// the current level.
	/// </summary>
	public void SetLevel()
	{
		if(LevelNumber == 0)
			Awake();

		if(LevelNumber <= 31)
			MenuManager.Instance.mapMenu.SetLevel(this);
		_firstTime = false;
	}

	/// <summary>
	/// Changes the appearence of this level according to the player's
	/// level progression. Levels are cleared, grayed and so on.
	/// </summary>
	public void ProcessLevel()
	{
		var stars = PlayerData.GetStars(LevelNumber);

		GetComponent<tk2dSprite>().SetSprite(LEVEL_SPRITES[levelType]);
		goldBar.SetSprite(BAR_SPRITES[levelType]);

		levelText.text = LevelNumber.ToString();
		levelText.Commit();

		bool enable = stars >= 0 || PlayerData.MaxLevel >= LevelNumber;
		GetComponent<Renderer>().material = !enable ? grayMaterial : regularMaterial;
		GetComponent<Collider2D>().enabled = enable;

		var i = 0;
		for (i = 0; i < this.stars.Length; i++)
		{
			this.stars[i].transform.parent = transform.parent;
			if (!enable)
			{
				this.stars[i].gameObject.SetActive(false);
			}
			else
			{
				this.stars[i].gameObject.SetActive(true);
				this.stars[i].material = i < stars ? starRegularMaterial : starGrayMaterial;
				this.stars[i].transform.position = new Vector3(this.stars[i].transform.position.x,
						this.stars[i].transform.position.y, i < stars ? _starOrigZ : _starOrigZ - _GRAY_STAR_OFFSET);
			}
        }
    }

	#endregion

	#region Private methods

	/// <summary>
	/// Callback for when a level map is clicked. 
	/// </summary>
	private void Clicked()
	{
        if (LevelNumber > 30)
        {
            MenuManager.Instance.mapMenu.ActivateAdventureContinue();
        }
        else
        {
            PlayerData.CurrentLevel = LevelNumber;
            MenuManager.Instance.ActivateLevelMenu();
        }
	}

	/// <summary>
	/// Plays the sound FX_UI_CLICK.
	/// </summary>
	private void OnDown()
	{
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_CLICK, ESOUND_TYPE.FX);
	}

	#endregion
}
