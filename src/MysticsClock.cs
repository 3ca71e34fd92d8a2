using UnityEngine;

public class MysticsClock : MonoBehaviour 
{
	public tk2dTextMesh mysticsTimer;					// Represents the mystic timer text
	public GameObject mysticsPointer;					// Respresents the gameobject attached to the hand of the mystic clock
	// Private vars
	private AnimatedUI _animatedUi;						// Animator of the mystic clock
	private bool _isTimerFading = false;				// Flag to know if the timer is fading

	private const float _FADEOUT_SPEED = 2.0f;            // Represents the fadeout speed

	// Sets the animator to object to animate
	private void Awake()
	{
		_animatedUi = GetComponent<AnimatedUI> ();
	}

	// Attaches the callbacks to an event and reset vars 
	private void OnEnable()
	{
		GameManager.EventUpdatedMysticsTimer += UpdateClock;
		transform.localScale = Vector3.one;

		mysticsTimer.text = Mystic.MYSTICS_DURATION.ToString ();
		mysticsTimer.color = Color.white;

    _isTimerFading = false;
	}

	// Detatches the callbacks from an event
	private void OnDisable()
	{
		GameManager.EventUpdatedMysticsTimer -= UpdateClock;
	}

	// Sets the mystic timer fading based on the ping pong function
	private void Update()
	{
		if (_isTimerFading) 
		{
			float ping = Mathf.PingPong (Time.time * _FADEOUT_SPEED, 1);
			mysticsTimer.color = new Color (1, 1, 1, ping);
		}
	}

	// Calback that updates the clock and sets animations
	private void UpdateClock(int seconds)
	{
		mysticsTimer.text = seconds.ToString ();

    float deltaAngle = 360f / Mystic.MYSTICS_DURATION * (Mystic.MYSTICS_DURATION - seconds);      // The total angle to rotate the hand of the clock

    iTween.Stop(mysticsPointer); 
    iTween.RotateTo(mysticsPointer, iTween.Hash("z", -deltaAngle, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear));

		if (seconds == 0) 
		{
			SystemManager.Instance.TimeExecution(1f, () => {_animatedUi.AnimatedUIExit (true);});
		} 
    else if (seconds <= Mystic.MYSTICS_FADE_OUT_TIME) 
		{
			_isTimerFading = true;
		}
	}
}
