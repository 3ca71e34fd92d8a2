/// <summary>
/// Shows one hero skin card with portrait, name, description, achievement progress and unlock
/// button, greyed out and unclickable while the skin is locked. SetSkin fills the card from hero
/// data and player progress and records the hero and skin in CurrentHero and CurrentSkin. Clicked
/// then selects or unlocks that skin.
/// </summary>
public class HeroSlot : UnityEngine.MonoBehaviour {

  public UnityEngine.GameObject info;
  public UnityEngine.GameObject greyZone;
  public UnityEngine.GameObject achievmentZone;
  public UnityEngine.GameObject unlockButton;
  public tk2dSprite portrait;
  public tk2dTextMesh heroName;
  public tk2dTextMesh infoText;
  public tk2dTextMesh achievmentText;
  public tk2dTextMesh achievmentProgress;
  public UnityEngine.Material greyMaterial;
  public UnityEngine.Material cleanMaterial;
  public UnityEngine.Transform mask;
  public EHERO_TYPE CurrentHero { get; private set; }
  public System.Int32 CurrentSkin { get; private set; }
  
  
  private void OnEnable() {
    
    // The info panel starts hidden on every enable, so the portrait and name are shown.
    this.info.SetActive(false);
    this.portrait.GetComponent<UnityEngine.Renderer>().enabled = !this.info.activeInHierarchy;
    this.heroName.GetComponent<UnityEngine.Renderer>().enabled = !this.info.activeInHierarchy;
  }
  
  public void Clicked() {
    // A locked skin is unlocked and selected directly, with no achievement check here.
    if (PlayerData.GetUnlockedSkin(this.CurrentHero, this.CurrentSkin)) {
      PlayerData.SetCurrentSkin(this.CurrentHero, this.CurrentSkin);
      SoundManager.Instance.Play(ResourceData.SOUND_PATH[ESOUND.FX_UI_SKINS_FRIENDS_CLICK], ESOUND_TYPE.FX);
    } else {
      PlayerData.SetUnlockedSkin(this.CurrentHero, this.CurrentSkin);
      PlayerData.SetCurrentSkin(this.CurrentHero, this.CurrentSkin);
      SoundManager.Instance.Play(ResourceData.SOUND_PATH [ESOUND.FX_UI_SKINS_FRIENDS_CLICK], ESOUND_TYPE.FX);
      this.SetSkin(this.CurrentHero, this.CurrentSkin);
      MenuManager.Instance.SkinsMenu.UnlockEffect();
    }
    
  }
  
  public void InfoClicked() {
    
    // Toggles the panel first and then reads its new state, so the portrait and name are hidden
    // exactly while the panel is visible.
    this.info.SetActive                                        (!this.info.activeInHierarchy);
    this.portrait.GetComponent<UnityEngine.Renderer>().enabled = !this.info.activeInHierarchy;
    this.heroName.GetComponent<UnityEngine.Renderer>().enabled = !this.info.activeInHierarchy;
  }
  
  public void SetSkin(EHERO_TYPE hero, System.Int32 skin) {

    var unlocked = PlayerData.GetUnlockedSkin(hero, skin);
    var achievmentID = HeroData.HERO_ACHIEVMENT_UNLOCK[hero][skin];
    
    // A negative achievement ID means no achievement gates the skin; cards without an achievement
    // zone skip this block.
    if (achievmentID < 0 && this.achievmentZone != null) {
      this.achievmentZone.SetActive(false);
      this.unlockButton.SetActive(false);
    } else if (this.achievmentZone != null) {
      var achievment = AchievementsManager.Instance.GetAchievment(achievmentID);
      ((SmashTime_GameAchievement) achievment).ShowDescription(this.achievmentText);
      this.achievmentProgress.text = achievment.CurrentValue + "/" + achievment.Goal;

      var localScale  = mask.localScale;
      // The float casts avoid integer division: progress of 3 out of 4 gives 0.75, so the mask x
      // scale is 4.6 * 0.25 = 1.15, shrinking to 0 at completion.
      localScale.x    = UnityEngine.Mathf.Lerp(4.6F, 0, (float) achievment.CurrentValue / (float) achievment.Goal);
      mask.localScale = localScale;
      // The unlock button replaces the progress zone only when the achievement is done but the
      // skin is still locked.
      if (achievment.Completed && !unlocked) {
        this.unlockButton.SetActive(true);
        this.achievmentZone.SetActive(false);
      } else {
        this.unlockButton.SetActive(false);
        this.achievmentZone.SetActive(true);
      }
    }
    
    if (this.greyZone != null) {
      // Runs at end of frame: locked skins get the grey material, and every child collider except
      // the unlock button is disabled.
      SystemManager.Instance.EndFrameExecution(() => {
        var renders = this.greyZone.GetComponentsInChildren<UnityEngine.Renderer>();
        for(var i = 0; i < renders.Length; i++) {
          renders[i].material = unlocked ? this.cleanMaterial : this.greyMaterial;
        }

        var colliders = this.GetComponentsInChildren<UnityEngine.Collider2D>();
        for(var i = 0; i < colliders.Length; i++) {
          if (colliders[i].gameObject == this.unlockButton) {
            continue;
          }
          colliders[i].enabled = unlocked;
        }
      });

      var position    = this.greyZone.transform.localPosition;
      position.z      = unlocked ? 0 : -0.01F;
      this.greyZone.transform.localPosition = position;
    }
    
    // For the same hero and skin with a portrait already set, the texts and sprite stay as they
    // are.
    if (this.portrait.Collection != null && this.CurrentHero == hero && this.CurrentSkin == skin) {
      return;
    }

    this.CurrentHero = hero;
    this.CurrentSkin = skin;
    
    // Cards without an achievement zone use the hero's first name entry.
    LanguageManager.Instance.SetText(HeroData.HERO_NAMES[hero][(this.achievmentZone == null ? 0 : skin)], this.heroName);
    LanguageManager.Instance.SetText(HeroData.HERO_DESCRIPTIONS[hero], this.infoText);
    
    var collection 	= UnityEngine.Resources.Load<tk2dSpriteCollectionData>(HeroData.HERO_SKIN_COLLECTION[hero]);
    portrait.SetSprite(collection, HeroData.HERO_SKIN_TEXTURE[hero][skin]);
    // Started on the bundle loader, so the load continues if this card is deactivated.
    BundleLoader.Instance.StartCoroutine(BundleLoader.Instance.LoadHeroSkins(hero));
  }
}
