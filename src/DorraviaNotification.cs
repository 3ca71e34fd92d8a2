/*
 * Shows a character with a speech balloon of tips; each toggle tweens the character between its
 * rest pose and a larger, tilted pose while showing or hiding the balloon. Tips cycle through a
 * fixed list with a static index, so the position in the list is shared by every instance and
 * survives disabling. A first-time tip is shown once on start, and the balloon text is applied
 * again whenever the language changes.
 */
using UnityEngine;

public class DorraviaNotification : MonoBehaviour
{
    private const float _TWEEN_INIT_POS = 0f;
    private const float _TWEEN_TIME = 0.4f;
    private const float _TWEEN_POS = 0.2f;
    private const float _TWEEN_SCALE = 0.8f;
    private const float _TWEEN_ROT = -25f;
    private const float _COLLIIDER_TIP_SIZE = 30f;

    private const int _TIP_INDEX = 1;
    private const int _TIP_TEXT = 20500;

    public GameObject dorravia;

    public AnimatedUI balloon;
    public tk2dTextMesh balloonText;

    private readonly int[] _tips = { 20501, 20502, 20503, 20504, 20505, 20506, 20507, 20508, 20509, 20510, 20511, 20512, 20513, 20514, 
         20515, 20516, 20517, 20518, 20519, 20520, 20521, 20522 };
    /// <summary>
    /// Static, so shared by all instances; it wraps to 0 after the last tip.
    /// </summary>
    private static int _tipIndex;

    private bool _showingTip;
    /// <summary>
    /// Set by every toggle and cleared only by StopAnimating, which the rotation tween calls on
    /// completion; toggles in between are ignored.
    /// </summary>
    private bool _animating;

    private float _initPos;
    private float _initScale;
    private float _initRot;

    private BoxCollider2D _collider;
    private Vector2 _initColliderSize;

    private int _currentId;

    private void Awake()
    {
        // The rest position is the constant 0 on both local axes, not read from the transform.
        _initPos = _TWEEN_INIT_POS;

        _initScale = dorravia.transform.localScale.x;
        _initRot = dorravia.transform.localEulerAngles.z;

        _collider = dorravia.GetComponent<BoxCollider2D>();
        _initColliderSize = _collider.size;
    }

    private void Start()
    {
        // The first-time tip waits until HeroesInfoShown is set, is shown without sound, and then
        // stores index 1 so it is not shown again.
        if (PlayerData.DorraviaTipIndex < _TIP_INDEX)
        {
            if (!PlayerData.HeroesInfoShown)
            {
                return;
            }

            ToggleTip(_TIP_TEXT, false);
            PlayerData.DorraviaTipIndex = _TIP_INDEX;
        }
    }

    private void Update()
    {
        // If the character is deactivated while a tip is showing, the tip is toggled closed.
        if (!dorravia.activeSelf && _showingTip)
        {
            ToggleTip();
        }
    }

    private void OnEnable()
    {
        LanguageManager.LanguageChanged += SetCurrentText;
    }

    private void OnDisable()
    {
        LanguageManager.LanguageChanged -= SetCurrentText;

        // Snaps pose, collider and balloon back to rest without tweening.
        dorravia.transform.localPosition = new Vector3(_initPos, _initPos, dorravia.transform.localPosition.z);
        dorravia.transform.localScale = new Vector3(_initScale, _initScale, dorravia.transform.localScale.z);
        dorravia.transform.localEulerAngles = new Vector3(dorravia.transform.localEulerAngles.x, dorravia.transform.localEulerAngles.y, _initRot);

        _collider.size = _initColliderSize;

        balloon.gameObject.SetActive(false);
        _showingTip = false;
    }

    public void ToggleTip()
    {
        if (_animating)
        {
            return;
        }

        ToggleTip(_tips[_tipIndex]);
    }

    public void ToggleTip(int id, bool playSound = true)
    {
        if (_animating)
        {
            return;
        }

        if (_showingTip)
        {
            iTween.MoveTo(dorravia, iTween.Hash("x", _initPos, "y", _initPos, "time", _TWEEN_TIME, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true));
            iTween.ScaleTo(dorravia, iTween.Hash("x", _initScale, "y", _initScale, "time", _TWEEN_TIME, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true));
            iTween.RotateTo(dorravia, iTween.Hash("z", _initRot, "time", _TWEEN_TIME, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true, "oncomplete", "StopAnimating", "oncompletetarget", gameObject));

            _collider.size = _initColliderSize;

            balloon.AnimatedUIExit(true);
        }
        else
        {
            iTween.MoveTo(dorravia, iTween.Hash("x", _TWEEN_POS, "y", _TWEEN_POS, "time", _TWEEN_TIME, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true));
            iTween.ScaleTo(dorravia, iTween.Hash("x", _TWEEN_SCALE, "y", _TWEEN_SCALE, "time", _TWEEN_TIME, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true));
            iTween.RotateTo(dorravia, iTween.Hash("z", _TWEEN_ROT, "time", _TWEEN_TIME, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true, "oncomplete", "StopAnimating", "oncompletetarget", gameObject));

            // Enlarges the collider to 30 by 30 while the tip shows; the Vector3's z is dropped
            // when it is assigned to the Vector2 size.
            _collider.size = new Vector3(_COLLIIDER_TIP_SIZE, _COLLIIDER_TIP_SIZE);

            balloon.gameObject.SetActive(true);
            _currentId = id;
            SetCurrentText();

            if (playSound)
            {
                SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_DORRAVIA_HEY, ESOUND_TYPE.FX);
            }

            // Every shown tip advances the cycle, including one given by id, such as the
            // first-time tip.
            if (++_tipIndex >= _tips.Length)
            {
                _tipIndex = 0;
            }
        }

        _showingTip = !_showingTip;

        _animating = true;
    }

    private void StopAnimating()
    {
        _animating = false;
    }

    private void SetCurrentText()
    {
        // Applies the last shown text id again, so a language change retranslates the open
        // balloon.
        LanguageManager.Instance.SetText(_currentId, balloonText);
    }
}
