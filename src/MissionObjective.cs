/*
 * Shows one mission goal as an enemy icon and a counter of how many are still needed. SetMission
 * binds it to a LevelMission and follows that mission's value changes through UpdateGoals. When
 * the count reaches zero it plays a one-time completion tween, and EventAnimationOver fires when
 * the tween ends. Reset puts the icon and counter back in place for reuse, and tweens pause and
 * resume with the object's enabled state.
 */
using System;
using UnityEngine;

public class MissionObjective : MonoBehaviour
{
    #region Public Events
    /// <summary>
    /// Raised on every SetCounter call, including the first one from SetMission.
    /// </summary>
    public event Action EventUpdatedCounter;
    public event Action<MissionObjective> EventAnimationOver;
    #endregion

    #region PrivateConstants
    private const float _TWEENICON_SCALE_VALUE = 1.5f;
    private const float _TWEENICON_SCALE_TIME1 = 0.2f;
    private const float _TWEENICON_SCALE_TIME2 = 0.7f;
    private const float _TWEENICON_ROTATION_VALUE = 2 * Mathf.PI;
    private const float _TWEEN_TIME_MODIFIER = 1.2f;
    #endregion

    #region Public Properties
    public LevelMission Mission { get; private set; }
    #endregion

    #region Inspector Variables
    public tk2dTextMesh counter;
    public tk2dSprite sprite;
    #endregion

    #region Private Variables
    private float _initialTextPosX;
    private Quaternion _initialIconRot;
    private Vector3 _initialIconScale;

    /// <summary>
    /// Keeps the completion animation from replaying; only Reset and SetMission clear it.
    /// </summary>
    private bool _completed = false;
    #endregion

    #region Unity Events
    void Awake()
    {
        // Initial layout is recorded once so that Reset can undo the completion tween.
        _initialTextPosX = counter.transform.localPosition.x;
        _initialIconRot = sprite.transform.rotation;
        _initialIconScale = sprite.transform.localScale;
    }

    void OnEnable()
    {
        // Resumes tweens paused in OnDisable, so a completion animation finishes after the object
        // is re-enabled.
        iTween.Resume(sprite.gameObject);
        iTween.Resume(counter.gameObject);
        iTween.Resume(gameObject);
    }

    void OnDisable()
    {
        iTween.Pause(sprite.gameObject);
        iTween.Pause(counter.gameObject);
        iTween.Pause(gameObject);
    }
    #endregion

    #region Public Methods
    public void SetMission(LevelMission mission)
    {
        if (Mission != null)
        {
            // Unhooks the previous mission so that only the current one updates this counter.
            Mission.EventUpdateCurrentValue -= UpdateGoals;
        }

        Mission = mission;

        sprite.SetSprite(GameHUD.BLOB_FULL_SPRITE[Mission.EnemyType]);
        
        // Clamps negative enemy types to colour 0, while the sprite lookup above uses the type
        // unchanged.
        counter.color = GameHUD.BLARGH_COUNTER_COLORS[Mathf.Max(Mission.EnemyType, 0)];

        // Starts the counter at the full goal.
        SetCounter(Mission.Goal);

        Mission.EventUpdateCurrentValue += UpdateGoals;
        _completed = false;
    }

    public void Reset()
    {
        // Exits early when sprite is null, leaving the layout untouched.
        if (sprite == null)
            return;

        counter.transform.localPosition = new Vector3(_initialTextPosX, counter.transform.localPosition.y, counter.transform.localPosition.z);
        var color = counter.color;
        color.a = 1.0F;
        counter.color = color;
        sprite.transform.rotation = _initialIconRot;
        sprite.transform.localScale = _initialIconScale;

        _completed = false;
    }

    public void SetCounter(int count)
    {
        counter.text = count.ToString();

        if (EventUpdatedCounter != null)
            EventUpdatedCounter();
    }

    public void UpdateGoals()
    {
        // Remaining count is the goal minus the current value, floored at 0. For example, goal 10
        // and current value 12 gives 0.
        var i = Mission.Goal - Mission.CurrentValue;
        i = i < 0 ? 0 : i;
        SetCounter((int)i);

        if (i == 0 && !_completed)
        {
            // Icon grows to 1.5 over 0.2 s, then shrinks to 0 and spins over 0.7 s after that
            // delay.
            iTween.ScaleTo(sprite.gameObject, iTween.Hash("x", _TWEENICON_SCALE_VALUE, "y", _TWEENICON_SCALE_VALUE, "time", _TWEENICON_SCALE_TIME1, "easetype", iTween.EaseType.easeOutCubic));
            iTween.ScaleTo(sprite.gameObject, iTween.Hash("x", 0, "y", 0, "time", _TWEENICON_SCALE_TIME2, "delay", _TWEENICON_SCALE_TIME1, "easetype", iTween.EaseType.easeInCirc));
            iTween.RotateBy(sprite.gameObject, iTween.Hash("z", _TWEENICON_ROTATION_VALUE, "time", _TWEENICON_SCALE_TIME2, "delay", _TWEENICON_SCALE_TIME1, "easetype", iTween.EaseType.easeInCubic));

            // Counter flies to the icon's x and y while keeping its own z.
            iTween.MoveTo(
                counter.gameObject,
                iTween.Hash(
                    "position",
                    new Vector3(
                        sprite.transform.position.x,
                        sprite.transform.position.y,
                        counter.transform.position.z),
                    "time",
                        0.7833333f,
                    "easetype",
                    iTween.EaseType.easeInCubic));

            // Drives the counter's alpha from 1 to 0 through UpdateTextAlpha; on completion
            // AnimationEnd raises EventAnimationOver.
            iTween.ValueTo(
                gameObject,
                iTween.Hash("from", 1.0F, 
                            "to", 0.0F, 
                            "time", 0.7833333f, 
                            "onupdate", "UpdateTextAlpha", 
                            "oncomplete", "AnimationEnd"));

            _completed = true;
        }
    }

    void UpdateTextAlpha(float value)
    {
        counter.color = new Color(counter.color.r, counter.color.g, counter.color.b, value);
    }

    void AnimationEnd()
    {
        if (EventAnimationOver != null)
            EventAnimationOver(this);
    }
    #endregion
}
