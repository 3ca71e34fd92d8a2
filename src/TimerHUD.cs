/*
 * Drives the arena countdown display: each timer event from the arena manager rewrites the number
 * and tints the background from green through orange to red, or gold on a time extension. Below
 * five seconds it turns on a black overlay that Update darkens frame by frame, and TimeOut plays
 * the closing flash and sounds before the end menu.
 */
using UnityEngine;

public class TimerHUD : MonoBehaviour
{
	public tk2dTextMesh time;
	public tk2dSprite background;
	public Animation pulsingMeter;
	public Animation timeOut;
	public tk2dSprite whiteScreen;
	public tk2dSprite blackScreen;
	public Renderer blackScreenRenderer;
	public Renderer label;
	private float _time;
	private ArenaManager _manager;

	#region TIMER COLORS
	private readonly Color _GREEN_COLOR = new Color(0.23137255f, 0.6745098f, 0.4392157f); // 3BAC70 = 59,172,112
	private readonly Color _ORANGE_COLOR = new Color(0.9411765f, 0.44705883f, 0.22745098f); // F0723A = 240,114,58
	private readonly Color _RED_COLOR = new Color(0.9411765f, 0.22745098f, 0.22745098f); // F03A3A = 240,58,58
	private readonly Color _EMPTY_COLOR = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	private readonly Color _BLACK_COLOR = new Color(0.0f, 0.0f, 0.0f, 0.78431374f);
	private readonly Color _GOLD_COLOR = new Color(210.0f/255.0f, 210.0f/255.0f, 40.0f/255.0f, 1.0f);
	#endregion

	#region MonoBehaviour functions
	void Awake()
	{
		this._time = 0.0f;
		this._manager = ArenaManager.GetInstance();
	}

	private void OnEnable()
	{
		ArenaManager.EventUpdatedTimer += UpdateTime;
        this.timeOut.gameObject.SetActive(true);
		this.whiteScreen.GetComponent<Renderer>().enabled = false;
        this.blackScreenRenderer.enabled = false;
        this.blackScreen.color = Color.clear;
        this.label.enabled = false;
		// Shows the remaining time rounded up, so 4.2 seconds reads 5.
		this.time.text = Mathf.CeilToInt(ArenaManager.GetInstance().TimeOutTimer).ToString();
        this.background.color = this._GREEN_COLOR;
        this.timeOut.Stop();
    }

    private void OnDisable()
    {
        ArenaManager.EventUpdatedTimer -= UpdateTime;
        this.timeOut.gameObject.SetActive(false);
    }

    private void Update()
    {
		// Darkening runs only while the arena is playing and after UpdateTime has enabled the
		// overlay and seeded _time.
		if (this._manager.CurrentState == null || _manager.IsPlaying() == false || this.blackScreenRenderer.enabled == false)
		{
			return;
		}

		this._time -= Time.deltaTime;

		if (this._time <= 5.0f)
		{
			// As _time falls from 5 to 0 the overlay goes from clear to the semi-opaque black,
			// halfway at 2.5; Color.Lerp clamps, so it stays black below zero.
			this.blackScreen.color = Color.Lerp(this._BLACK_COLOR, Color.clear, this._time / 5.0f);
		}
    }
    #endregion
    #region Timer functions
    private void UpdateTime(int newTime, EARENA_TIMER_EVENT timerEvent)
    {
		this.time.text = newTime.ToString();

        if (timerEvent == EARENA_TIMER_EVENT.TIME_EXTENSION)
		{
			this.background.color = this._GOLD_COLOR;
			iTween.PunchScale(this.gameObject, new Vector3(0.6f, 0.6f, 1.0f), 1.2f);
            SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_CHAMP_TIMEHIT, ESOUND_TYPE.FX);
			// Hiding the overlay stops the darkening in Update; the next tick under five seeds
			// _time again.
			this.blackScreenRenderer.enabled = false;
		}
		else if (newTime >= 10)
		{
			this.background.color = this._GREEN_COLOR;
		}
		else if (newTime >= 8)
		{
			// At 9 the blend factor is 0.5, halfway between orange and green.
			this.background.color = Color.Lerp(this._ORANGE_COLOR, this._GREEN_COLOR, (newTime - 8) / 2.0f);
		}
		else if (newTime >= 5)
		{
			this.background.color = Color.Lerp(this._RED_COLOR, this._ORANGE_COLOR, (newTime - 5) / 3.0f);
		}
		else
		{
			// Only the first tick under five seeds the local countdown, so later ticks just pulse
			// the meter.
			if (this.blackScreenRenderer.enabled == false)
			{
				this._time = newTime;
				this.blackScreenRenderer.enabled = true;
    			this.background.color = this._RED_COLOR;
			}

			this.pulsingMeter.Play();
		}
    }

	public void TimeOut()
	{
        SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_CHAMP_FINISH_FLASH, ESOUND_TYPE.FX);
        this.timeOut.Play();
        SystemManager.Instance.TimeExecution(this.timeOut.clip.length / 2.0f, () => SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_CHAMP_TIMEOUT, ESOUND_TYPE.FX));
        // The timeout sound is passed half the clip's length, and the end menu the clip's length
        // plus 1.5 seconds.
        SystemManager.Instance.TimeExecution(this.timeOut.clip.length + 1.5f, () => ArenaUIManager.GetInstance().ActivateEndMenu());
	}
	#endregion
}
