/*
 * A pooled floating popup for the score multiplier. SetScore shows it in white, moves it up 0.2
 * and fades it over 0.4 s. Reset shows the multiplier that was lost, in gray with a strike line,
 * pulses its scale, moves it up 0.7 over 0.9 s and plays a miss sound. Both end in
 * AnimationCompleted, which returns the object to the pool. OnEnable clears tweens, the timer and
 * the mask position for the next use. Update only moves the mask in reset mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreMultiplier : MonoBehaviour {
    private enum EUPDATE_TYPE {
        HIT,
        RESET
    }

    /// <summary>
    /// Timing and offset values for the tweens. The move and the fade are tuned to end together.
    /// </summary>
    private const float _MASK_TWEEN_TIME = 0.4f;
    private const float _MASK_TWEEN_DELAY = 0.4f;
    private const float _MASK_TWEEN_X = 7f;
    private const float _SCALE_TWEEN_TIME = 0.1f;
    private const float _SCALE_TWEEN_DELAY = 0.4f;
    private const float _SCALE_TWEEN_VALUE = 1.1f;
    private const float _TWEEN_Y = 0.2f;
    private const float _TWEEN_TIME = 0.4f;
    private const float _ALPHA_TIME = 0.3f;
    private const float _ALPHA_DELAY = 0.1f;
    private const float _RESET_TWEEN_Y = 0.7f;
    private const float _RESET_TWEEN_TIME = 0.9f;
    private const float _RESET_ALPHA_TIME = 0.5f;
    private const float _RESET_ALPHA_DELAY = 0.4f;
    /// <summary>
    /// Sprite name used for a time bonus in place of digits.
    /// </summary>
    private const string _TIME_EXTENSION_SPRITE = "+10s";
    public const float DIGIT_SPACE = 0.8f;
    public const float Z_DEPTH = -9f;

    public tk2dSprite multiplierText;
    public tk2dSprite[] digits;
    public Material normalMaterial, grayMaterial;
    public tk2dUIMask mask;
    public tk2dSprite line;

    /// <summary>
    /// The first three digits followed by multiplierText; the last entry acts as the sign sprite.
    /// </summary>
    List<tk2dSprite> _childObjects;
    List<MeshRenderer> _childRenderers;
    /// <summary>
    /// Mask x stored in Awake and restored on each enable.
    /// </summary>
    float _maskInitX;

    EUPDATE_TYPE _updateType;

    float _currentTime;

    void Awake() {
        // Only digits[0..2] are stored, so any digit index used by SetScore or Reset must be below
        // 3 to have a renderer.
        _childObjects = new List<tk2dSprite>() {
            digits[0],
            digits[1],
            digits[2],
            multiplierText
        };

        _childRenderers = new List<MeshRenderer>();

        // store renderers
        for(int i = 0; i < _childObjects.Count; i++) {
            _childRenderers.Add(_childObjects[i].GetComponent<MeshRenderer>());
        }

        _maskInitX = mask.transform.localPosition.x;
    }

    private void OnEnable() {
        // A pooled object may come back with tweens still running and the mask moved, so both are
        // cleared here.
        iTween.Stop(gameObject);
        _currentTime = 0;
        mask.transform.localPosition = new Vector3(_maskInitX, mask.transform.localPosition.y, mask.transform.localPosition.z);
    }

    void Update() {
        switch(_updateType) {
            case EUPDATE_TYPE.HIT: // update logic for new score/hit
                {
                    break;
                }
            case EUPDATE_TYPE.RESET: // update logic for miss/reset
                {
                    // In reset mode, while the mask x is below 7 and fewer than 0.8 s have passed,
                    // each frame after the first 0.4 s subtracts an ease-in-cubic value from the
                    // mask x.
                    if(mask.transform.localPosition.x < _MASK_TWEEN_X) {
                        if(_currentTime < DIGIT_SPACE) {
                            if(_currentTime >= _MASK_TWEEN_DELAY) {
                                UpdateMask(SystemManager.EaseMethod(EEASE_TYPE.EASE_IN_CUBIC, _maskInitX, 0f, _currentTime / _MASK_TWEEN_TIME));
                            }
                            _currentTime += Time.deltaTime;
                        }
                    }
                    break;
                }
            default: // no update logic for remaining cases
                {
                    return;
                }
        }

    }

    /// <summary>
    /// Static function to get a ScoreMultiplier instance
    /// </summary>
    public static ScoreMultiplier GetNewInstance() {
        // Clones the multiplier prefab held in GameManager's assets.
        ScoreMultiplier instance = Instantiate(GameManager.Instance.GameAssets.scoreMultiplier);

        // reset scale value (since it's a child of a sprite)
        instance.transform.localScale = Vector3.one;

        return instance;
    }

    /// <summary>
    /// Shows either the time bonus sprite or the digits of the score, left to right, in white.
    /// </summary>
    public void SetScore(int score, bool isTimeExtension) {
        Vector3 lastDigitPos = digits[0].transform.position;
        _updateType = EUPDATE_TYPE.HIT;

        HideExtraDigits();

        if(isTimeExtension) {
            digits[0].SetSprite(_TIME_EXTENSION_SPRITE);
            digits[0].gameObject.SetActive(true);
        }
        else {
            Stack<int> digitStack = new Stack<int>();

            // stack all digits in reverse order
            while(score > 0) {
                digitStack.Push(score % 10);
                score /= 10;
            }

            int[] numbers = digitStack.ToArray();
            int digitCount = numbers.Length;

            // update the first digit
            digits[0].SetSprite(numbers[0].ToString());
            _childRenderers[0].sharedMaterial = normalMaterial;
            // change digit alpha for new score
            for(int digit = 1; digit < digitCount; digit++) {
                // Each extra digit is placed 0.8 units to the right of the one before it, with
                // digits[0] as the starting point.
                digits[digit].gameObject.SetActive(true);
                digits[digit].transform.parent = transform;
                digits[digit].transform.position = lastDigitPos;
                digits[digit].transform.Translate(DIGIT_SPACE, 0, 0);
                digits[digit].SetSprite(numbers[digit].ToString());
                _childRenderers[digit].sharedMaterial = normalMaterial;
                lastDigitPos = digits[digit].transform.position;
            }
        }

        // update the sign (+ or -)
        _childRenderers[_childRenderers.Count - 1].sharedMaterial = normalMaterial;
        _childRenderers[_childRenderers.Count - 1].gameObject.SetActive(true);

        // reset rotation
        transform.rotation = Quaternion.identity;
        // rotate depending on multiplier value
        transform.Rotate(0, 0, GameManager.Instance.CurrentScoreMultiplier % 2 == 0 ? 5 : -5);

        UpdateAlpha(1);

        // move the rectangle up a little
        iTween.MoveAdd(gameObject, iTween.Hash(
            "y", _TWEEN_Y,
            "time", _TWEEN_TIME,
            "oncomplete", "AnimationCompleted"));

        // fade alpha to 0
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1,
            "to", 0,
            "time", _ALPHA_TIME,
            "delay", _ALPHA_DELAY,
            "onupdate", "UpdateAlpha"));
    }

    /// <summary>
    /// Shows the multiplier that was lost in gray, with digits running from the ones place to the
    /// left, and the strike line shifted left as digits are added.
    /// </summary>
    public void Reset(int prevScoreMultiplier) {
        // we need the value that made us lose
        int previous = prevScoreMultiplier;
        int digitCount = previous.ToString().Length;

        Vector3 lastDigitPos = digits[0].transform.position;
        _updateType = EUPDATE_TYPE.RESET;

        HideExtraDigits();

        // update the first digit
        digits[0].SetSprite((previous % 10).ToString());
        _childRenderers[0].sharedMaterial = grayMaterial;
        // The line starts at x 1 and moves 0.4 left for each extra digit, so for 25 it ends at
        // 0.6.
        line.transform.localPosition = new Vector3(1, 0, line.transform.localPosition.z);

        // change digit alpha for new score
        for(int digit = 1; digit < digitCount; digit++) {
            previous = Mathf.FloorToInt(previous / 10f);

            digits[digit].gameObject.SetActive(true);
            digits[digit].transform.parent = transform;
            digits[digit].transform.position = lastDigitPos;
            digits[digit].transform.Translate(-DIGIT_SPACE, 0, 0);
            digits[digit].SetSprite((previous % 10).ToString());
            _childRenderers[digit].sharedMaterial = grayMaterial;
            lastDigitPos = digits[digit].transform.position;
            line.transform.localPosition -= Vector3.right * DIGIT_SPACE / 2;
        }

        // update the sign (+ or -)
        _childRenderers[_childRenderers.Count - 1].sharedMaterial = grayMaterial;
        // The sign sprite is hidden for a reset.
        _childRenderers[_childRenderers.Count - 1].gameObject.SetActive(false);

        // reset rotation
        transform.rotation = Quaternion.identity;
        // rotate depending on multiplier value
        transform.Rotate(0, 0, GameManager.Instance.CurrentScoreMultiplier % 2 == 0 ? 5 : -5);

        UpdateAlpha(1);

        // The popup scales to 1.1 between 0.4 and 0.5 s, then back to 1 between 0.5 and 0.6 s.
        iTween.ScaleTo(gameObject, iTween.Hash("x", _SCALE_TWEEN_VALUE, "y", _SCALE_TWEEN_VALUE, "time", _SCALE_TWEEN_TIME, "delay", _SCALE_TWEEN_DELAY));
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "time", _SCALE_TWEEN_TIME, "delay", _SCALE_TWEEN_DELAY + _SCALE_TWEEN_TIME));

        // move the rectangle up a little
        iTween.MoveAdd(gameObject, iTween.Hash(
            "y", _RESET_TWEEN_Y,
            "time", _RESET_TWEEN_TIME,
            "oncomplete", "AnimationCompleted"));

        // fade alpha to 0
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1,
            "to", 0,
            "time", _RESET_ALPHA_TIME,
            "delay", _RESET_ALPHA_DELAY,
            "onupdate", "UpdateAlpha"));

        SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_CHAMP_MISSHIT, ESOUND_TYPE.FX);
    }

    // hide digits left over from a previous use
    private void HideExtraDigits() {
        for(int digit = 1; digit < digits.Length; digit++) {
            digits[digit].gameObject.SetActive(false);
        }
    }

    private void UpdateAlpha(float newAlpha) {
        for(int sprite = 0; sprite < _childObjects.Count; sprite++) {
            _childObjects[sprite].color = new Color(_childObjects[sprite].color.r, _childObjects[sprite].color.g, _childObjects[sprite].color.b, newAlpha);
        }

        // The strike line is faded only when the first digit uses the gray material, which is the
        // reset case.
        if(_childRenderers[0].sharedMaterial == grayMaterial) {
            line.color = new Color(line.color.r, line.color.g, line.color.b, newAlpha);
        }
    }

    private void UpdateMask(float newX) {
        // Subtracts from x rather than setting it, so the shift builds up each frame.
        mask.transform.localPosition -= Vector3.right * newX;
    }

    /// <summary>
    /// Called by name as the oncomplete of the MoveAdd tweens.
    /// </summary>
    void AnimationCompleted() {
        PoolManager.Instance.PushObject(EPOOL_TYPE.SCORE_MULTIPLIER, this);
    }
}
