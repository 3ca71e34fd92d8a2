/*
 * Drives one prize chest in a reward screen. BuildChest picks the prize and amount, ShowAnimation
 * makes the chest appear and wobble, and OpenAnimation flies a star onto it, opens the lid,
 * releases the prize, credits the player and raises AnimationFinished. Awake captures the
 * container and lid positions, and Reset restores them so a slot can be reused. The _isInactive
 * flag is set by SetInactive or SetOpened and cleared only by Reset. It is shared state: while it
 * is set, OpenAnimation skips the opening, the prize release and the crediting, and only returns
 * the star and finishes. BuildChest must run before OpenAnimation, because PrizeType picks the
 * light color and which player value is credited.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class PrizeSlot : MonoBehaviour {
    #region ATTRIBUTES
    /// <summary>
    /// Scale the chest takes in ShowAnimation once its delay has passed.
    /// </summary>
    private const float _INIT_SCALE = 0.9F;
    private const float _PRIZES_TARGET_Y = 3F;
    private const float _PRIZES_TARGET_Y2 = 2.3F;
    private const float _MASK_SCALE_TIME = 1F;
    private const float _MASK_SCALE_TARGET = 1.7F;
    private const float _MASK_PEEK_TIME = 3F;
    private const float _PRIZE_PREVIEW_Z = -0.07F;
    private const float _PRIZE_TWEEN_TIME = 0.5F;

    private const float _TARGET_MOVE_TIME = 0.6F;
    private const float _TARGET_SCALE_TIME = 0.2F;
    private const float _TARGET_SCALE_VALUE = 0.9F;
    private const float _CHEST_SCALEY_VALUE1 = 0.7F;
    private const float _CHEST_SCALEY_VALUE2 = 1.2F;
    private const float _CHEST_SCALEY_TIME1 = 0.75F;
    private const float _CHEST_SCALEY_TIME2 = 0.05F;
    private const float _CHEST_SCALEY_TIME3 = 0.2F;
    private const float _CHESTTOP_MOVE_VALUE = 10F;
    private const float _CHESTTOP_MOVE_TIME = 0.15F;
    private const float _PRIZE_MOVE_TIME = 0.5F;
    private const float _PRIZE_SCALE_VALUE = 1.3f;
    private const float _PRIZE_SCALE_TIME = 0.2F;
    private const float _PRIZE_COPY_TIME = 1.4F;
    private const float _PRIZE_COPY_DELAY = 0.2F;
    private const float _COIN_ANIMATION_TIME = 1.1F;
    private const float _CRYSTAL_ANIMATION_TIME = 1.2F;
    private const float _ENERGY_ANIMATION_TIME = 1.2F;
    private const float _OPEN_DELAY_TIME = 0.19f;
    private const float _FINAL_WAIT_TIME = 0.6f;
    private const float _STAR_HIDE_OFFSET = 1000f;

    public GameObject chestTop;
    public GameObject prizesContainer;
    public GameObject crystalPrize;
    public GameObject coinPrize;
    public GameObject energyPrize;
    public tk2dTextMesh amount;

    public Animation animatedObject;

    public AnimatedUI lights;

    public Animation prizeExplosion;

    /// <summary>
    /// Sentinel meaning "not captured yet". Reset compares against Vector3.one * -999, which equals
    /// this value, and restores nothing until Awake has stored a real position.
    /// </summary>
    private Vector3 _initialContainerPos = new Vector3(-999, -999, -999);
    private Vector3 _initialChestTopPos = new Vector3(-999, -999, -999);
    /// <summary>
    /// The prize object activated by BuildChest; OpenAnimation releases its AnimatedUI.
    /// </summary>
    private GameObject _currentPrizeAnim;
    /// <summary>
    /// When true, OpenAnimation does not open the chest or credit the prize. It is set by
    /// SetInactive and SetOpened and cleared only by Reset.
    /// </summary>
    private bool _isInactive;
    private AnimatedUI _animComponent;
    #endregion

    #region PROPERTIES
    public bool IsActive { get; private set; }
    public int PrizeQuantity { get; private set; }
    public EPRIZE_TYPE PrizeType { get; private set; }
    #endregion

    #region EVENTS

    /// <summary>
    /// Raised by GetPrize with this slot as the argument, after the slot has been made inactive.
    /// </summary>
    public event Action<PrizeSlot> PrizeOpened;
    /// <summary>
    /// Raised at the end of OpenAnimation, whether or not the chest was actually opened.
    /// </summary>
    public event Action AnimationFinished;
    #endregion

    /// <summary>
    /// Light color for each prize type. OpenAnimation uses it as the lights' exit color, then
    /// applies it with alpha forced to 0.
    /// </summary>
    private readonly Dictionary<EPRIZE_TYPE, Color> _PRIZE_LIGHTS_COLOR = new Dictionary<EPRIZE_TYPE, Color>(){
        {  EPRIZE_TYPE.COIN, new Color(140f/255f, 135f/255f, 45f/255f, 102f/255f)},
        {  EPRIZE_TYPE.ENERGY, new Color( 45f/255f, 140f/255f, 60f/255f, 153f/255f)},
        {  EPRIZE_TYPE.CRYSTAL, new Color(200f/255f,  10f/255f, 210f/255f, 153f/255f)},
    };

    /// <summary>
    /// Indexed by OpenAnimation's soundIndex (0 to 2); an index of -1 plays no sound.
    /// </summary>
    private readonly ESOUND[] _CHEST_OPEN_SOUNDS = new ESOUND[]
    {
        ESOUND.FX_UI_PRIZECHEST_OPEN1,
        ESOUND.FX_UI_PRIZECHEST_OPEN2,
        ESOUND.FX_UI_PRIZECHEST_OPEN3
    };

    private readonly ESOUND[] _CHEST_STAR_SOUNDS = new ESOUND[]
    {
        ESOUND.FX_UI_PRIZECHEST_STAR1,
        ESOUND.FX_UI_PRIZECHEST_STAR2,
        ESOUND.FX_UI_PRIZECHEST_STAR3
    };

    /// <summary>
    /// Get the component initial values and reference the required objects
    /// </summary>
    private void Awake() {
        // Runs before any tween moves the container or lid, so Reset can later put both back where
        // they were placed in the scene.
        _initialContainerPos = prizesContainer.transform.localPosition;
        _initialChestTopPos = chestTop.transform.localPosition;
    }

    /// <summary>
    /// Builds the prize chest with the specified prize type and quantity.
    /// </summary>
    /// <param name='prizeType'>
    /// Prize type.
    /// </param>
    /// <param name='quantity'>
    /// Quantity.
    /// </param>
    public void BuildChest(EPRIZE_TYPE prizeType, int quantity) {
        // Stores the raw quantity first; for coins it is then replaced by the value
        // GameManager.ChestExtraCoins returns.
        this.PrizeType = prizeType;
        this.PrizeQuantity = quantity;

        // Enables only the matching prize object. Reset is what hides the other two, so it should
        // run between uses.
        switch(this.PrizeType) {
            case EPRIZE_TYPE.COIN: {
                coinPrize.SetActive(true);
                this._currentPrizeAnim = coinPrize;

                this.PrizeQuantity = GameManager.Instance.ChestExtraCoins(quantity);
                break;
            }
            case EPRIZE_TYPE.CRYSTAL: {
                crystalPrize.SetActive(true);
                this._currentPrizeAnim = crystalPrize;
                break;
            }
            case EPRIZE_TYPE.ENERGY: {
                energyPrize.SetActive(true);
                this._currentPrizeAnim = energyPrize;
                break;
            }
        }

        // The label shows the quantity after the coin adjustment, not the argument.
        amount.text = this.PrizeQuantity.ToString();

        this._animComponent = this._currentPrizeAnim.GetComponent<AnimatedUI>();
        this._animComponent.SetColors(Color.white, true);
    }

    /// <summary>
    /// Resets the prize slot.
    /// </summary>
    public void Reset() {
        // Returns the slot to its closed look: lid and label shown, every prize hidden, positions
        // restored and container scale back to 1. This undoes both the zero scale from SetOpened
        // and the final shrink in OpenAnimation.
        _isInactive = false;
        chestTop.SetActive(true);
        amount.gameObject.SetActive(true);

        crystalPrize.SetActive(false);
        coinPrize.SetActive(false);
        energyPrize.SetActive(false);

        if(_initialContainerPos != Vector3.one * -999) {
            prizesContainer.transform.localPosition = _initialContainerPos;
        }
        prizesContainer.transform.localScale = Vector3.one;

        if(_initialChestTopPos != Vector3.one * -999) {
            chestTop.transform.localPosition = _initialChestTopPos;
        }

        // Stops the wobble animation and clears the rotation it may leave behind on both the chest
        // and the slot.
        this.animatedObject.Stop();
        // reset chests rotation
        this.animatedObject.transform.localRotation = Quaternion.identity;
        this.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Sets the prize chest inactive to prevent mouse events.
    /// </summary>
    public void SetInactive() {
        // The guard makes repeated calls do nothing after the first one.
        if(!_isInactive) {
            this.animatedObject.Stop();

            this.animatedObject.transform.localRotation = Quaternion.identity;
            this.transform.localRotation = Quaternion.identity;
            _isInactive = true;
        }
    }


    /// <summary>
    /// Shows the slot as already opened without any animation. It marks the slot inactive so
    /// OpenAnimation skips the opening, collapses the container to zero in x and y, and hides the
    /// lid.
    /// </summary>
    public void SetOpened() {
        _isInactive = true;
        prizesContainer.transform.localScale = new Vector3(0, 0, 1);
        chestTop.SetActive(false);
    }

    /// <summary>
    /// Freezes the slot first, then notifies PrizeOpened listeners with this slot.
    /// </summary>
    private void GetPrize() {
        SetInactive();

        if(PrizeOpened != null) {
            PrizeOpened(this);
        }
    }

    public IEnumerator ShowAnimation(float delay = 0) {
        // Waits for the end of the frame before changing the lights or the scale.
        yield return new WaitForEndOfFrame();

        lights.SetColors(Color.clear, true);

        // A scale of Vector3.forward is (0,0,1), which flattens x and y so the chest stays
        // invisible during the delay.
        transform.localScale = Vector3.forward;

        yield return new WaitForSeconds(delay);

        transform.localScale = Vector3.one * _INIT_SCALE;
        this.gameObject.GetComponent<AnimatedUI>().AnimatedUIStart(false);

        SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_PRIZECHEST_APPEAR, ESOUND_TYPE.FX);

        // The second wait shrinks as the delay grows: a delay of 0 waits 0.5 s before the wobble
        // starts, and a delay of 0.4 waits 0.3 s.
        yield return new WaitForSeconds(0.5f - (delay / 2));
        this.animatedObject.Play();
    }

    /// <summary>
    /// Animate the preview the reward text
    /// </summary>
    /// <returns>The open animation.</returns>
    /// <param name='target'>
    /// The star to use.
    /// </param>
    public IEnumerator OpenAnimation(GameObject target = null, int soundIndex = -1) {
        // The target is expected to be a star whose parent holds a StarAnimation in its children.
        // The sequence is: move the star onto the chest, punch it, open the chest, release the
        // prize, credit the player, then hide the star.
        lights.SetColors(Color.clear, true);

        // star move to the spot for the animation
        iTween.MoveTo(target, iTween.Hash(
            "position", new Vector3(this.transform.position.x, this.transform.position.y, target.transform.position.z),
            "time", _TARGET_MOVE_TIME, "easetype", iTween.EaseType.easeInSine));

        // This wait equals the move tween's time, so the star has arrived before the label is
        // hidden.
        yield return new WaitForSeconds(_TARGET_MOVE_TIME);

        amount.gameObject.SetActive(false);

        // star scale punch
        target.transform.parent.GetComponentInChildren<StarAnimation>().PlayAnimation(true, true);

        // The star sound plays 0.19 s after the punch, and the star is attached to the lid about
        // 0.14 s after that.
        yield return new WaitForSeconds(_OPEN_DELAY_TIME);
        if(soundIndex > -1) {
            SmashTime_SoundManager.GetInstance().Play(_CHEST_STAR_SOUNDS[soundIndex], ESOUND_TYPE.FX);
        }
        yield return new WaitForSeconds(0.14333335f);
        // set the star into the chest top to show it more
        var originalParent = target.transform.parent;
        // Reparenting makes the star rise with the lid. A local z of -0.01 keeps it drawn in front
        // of the lid.
        target.transform.parent = chestTop.transform;
        target.transform.localPosition = new Vector3(target.transform.localPosition.x, target.transform.localPosition.y, -0.01f);

        // open the chest
        if(!_isInactive) {
            // The open sequence squashes the chest to y 0.7 over 0.75 s, stretches it to 1.2 over
            // 0.05 s while the lid moves up 10 units over 0.15 s, then settles it to 1 over 0.2 s.
            animatedObject.Play();
            // play scaleY anim
            iTween.ScaleTo(animatedObject.gameObject, iTween.Hash("y", _CHEST_SCALEY_VALUE1, "time", _CHEST_SCALEY_TIME1, "easetype", iTween.EaseType.linear));
            if(soundIndex > -1) {
                SmashTime_SoundManager.GetInstance().Play(_CHEST_OPEN_SOUNDS[soundIndex], ESOUND_TYPE.FX);
            }
            yield return new WaitForSeconds(_CHEST_SCALEY_TIME1);

            // Stops the wobble and zeroes the rotations so the stretch that follows starts
            // upright.
            animatedObject.Stop();

            // reset chests rotation
            this.animatedObject.transform.localRotation = Quaternion.identity;
            this.transform.localRotation = Quaternion.identity;

            // play scaleY 2 anim
            iTween.ScaleTo(animatedObject.gameObject, iTween.Hash("y", _CHEST_SCALEY_VALUE2, "time", _CHEST_SCALEY_TIME2, "easetype", iTween.EaseType.linear));

            // move chest top up during scaleY 2 anim
            iTween.MoveBy(chestTop, iTween.Hash("y", _CHESTTOP_MOVE_VALUE, "time", _CHESTTOP_MOVE_TIME, "easetype", iTween.EaseType.linear));

            yield return new WaitForSeconds(_CHEST_SCALEY_TIME2);

            // play scaleY 3 anim
            iTween.ScaleTo(animatedObject.gameObject, iTween.Hash("y", 1f, "time", _CHEST_SCALEY_TIME3, "easetype", iTween.EaseType.easeOutCirc));

            // lights decay color
            lights.exitColor = _PRIZE_LIGHTS_COLOR[this.PrizeType];
            // exitColor is assigned before ResetData and before the later AnimatedUIExit, so both
            // calls see the prize color.
            lights.ResetData();

            yield return new WaitForSeconds(_CHEST_SCALEY_TIME3);

            // kill light color alpha
            lights.SetColors(new Color(_PRIZE_LIGHTS_COLOR[this.PrizeType].r, _PRIZE_LIGHTS_COLOR[this.PrizeType].g, _PRIZE_LIGHTS_COLOR[this.PrizeType].b, 0f), true);
            // Waits one frame between applying the transparent colors and starting the lights'
            // exit.
            yield return null;
            lights.AnimatedUIExit(false);

            // move up the coins from the chest
            iTween.MoveTo(prizesContainer, iTween.Hash("y", _PRIZES_TARGET_Y, "time", _PRIZE_MOVE_TIME, "easetype", iTween.EaseType.easeInOutCubic));
            // Only coin prizes show the amount label again while the prize rises.
            if(this.PrizeType == EPRIZE_TYPE.COIN) {
                amount.gameObject.SetActive(true);
            }

            // The container rises to y 3 over 0.5 s, then eases back to 2.3 over 0.25 s, which is
            // the half of _PRIZE_MOVE_TIME waited next.
            yield return new WaitForSeconds(_PRIZE_MOVE_TIME);

            // move up the coins from the chest
            iTween.MoveTo(prizesContainer, iTween.Hash("y", _PRIZES_TARGET_Y2, "time", 0.25F, "easetype", iTween.EaseType.easeInOutCubic));

            yield return new WaitForSeconds(_PRIZE_MOVE_TIME / 2);

            // increase the prize size release
            iTween.ScaleTo(prizesContainer, iTween.Hash("x", _PRIZE_SCALE_VALUE, "y", _PRIZE_SCALE_VALUE, "time", 0.1f, "easetype", iTween.EaseType.linear));

            // release prize
            if(_animComponent == null) {
                // Fetched here if BuildChest did not already store it.
                _animComponent = _currentPrizeAnim.GetComponent<AnimatedUI>();
            }
            // The exit time is set before the exit starts, and the wait below uses the same 0.2 s.
            _animComponent.exitTime = _PRIZE_SCALE_TIME;
            _animComponent.AnimatedUIExit(true);
            prizeExplosion.Play();

            yield return new WaitForSeconds(_PRIZE_SCALE_TIME);

            // animate the ammount of prizes
            switch (this.PrizeType) {
            case EPRIZE_TYPE.COIN: {

                // Each case starts the HUD copy animation from the container's position, waits one
                // frame, then adds the quantity to the matching player value.
                MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.COIN, prizesContainer.transform.position, PrizeQuantity, _PRIZE_COPY_TIME, _COIN_ANIMATION_TIME, false);
                yield return null;
                PlayerData.Coins += this.PrizeQuantity;
                break;
            }
            case EPRIZE_TYPE.CRYSTAL: {

                MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.CRYSTAL, prizesContainer.transform.position, PrizeQuantity, _PRIZE_COPY_TIME, _CRYSTAL_ANIMATION_TIME, false);
                yield return null;
                PlayerData.Crystals += this.PrizeQuantity;
                break;
            }
            case EPRIZE_TYPE.ENERGY: {
                MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.ENERGY, prizesContainer.transform.position, PrizeQuantity, _PRIZE_COPY_TIME, _ENERGY_ANIMATION_TIME, false);
                yield return null;
                // Energy is added to the current hero only, on top of that hero's present energy.
                PlayerData.SetHeroEnergy(PlayerData.CurrentHero, PlayerData.GetHeroEnergy(PlayerData.CurrentHero) + this.PrizeQuantity, false);
                break;
            }
            }

            // wait for copies to end
            yield return new WaitForSeconds(_PRIZE_COPY_TIME);

            // prepare to destroy the prize release
            iTween.ScaleTo(prizesContainer, iTween.Hash("x", 0, "y", 0, "time", _PRIZE_SCALE_TIME, "easetype", iTween.EaseType.linear));

            // hide the chest top
            chestTop.SetActive(false);
        }
        // Both the open path and the inactive path wait 0.8 s before putting the star away.
        yield return new WaitForSeconds(0.8f);

        // The star is pushed 1000 units along the lid's local x. Assigning transform.parent keeps
        // the world position, so the star stays off-screen under its original parent.
        target.transform.localPosition += Vector3.right * _STAR_HIDE_OFFSET; // move the star to a "hiding" position
        target.transform.parent = originalParent; // restore the parent of other items

        // emit end event if any
        if(AnimationFinished != null) {
            // Fires once per OpenAnimation run, after the star has been put away.
            AnimationFinished();
        }
    }
}
