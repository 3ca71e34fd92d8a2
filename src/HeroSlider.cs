/*
 * Slides between the heroes the player has unlocked, in enum order, keeping the skin bundle loaded
 * only for the hero on screen. Each move unloads the bundle of the hero being left and lets the
 * base class shift the index and animate. It then starts loading the new hero when that slot is
 * empty and raises EventChangedHero through SetInfo.
 */
using System;

public class HeroSlider : IndexSlider {

  public static event Action<EHERO_TYPE> EventChangedHero;

  public UnityEngine.GameObject loadingIcon;
  public HeroSlot heroSlot;
  
  private System.Collections.Generic.List<EHERO_TYPE> _fullHeroList;
  private System.Collections.Generic.List<EHERO_TYPE> _bundleLoadedList;
  private System.Int32 _heroListSize;
  
  // Lifecycle methods ---------------------------------------------------------
  // ---------------------------------------------------------------------------
  
  new private void Awake() {
    
    // Base Awake resets the index and size, so the list setup below has to come after it.
    base.Awake();

    _bundleLoadedList = new System.Collections.Generic.List<EHERO_TYPE>();

    this._fullHeroList = new System.Collections.Generic.List<EHERO_TYPE>();
    var heroValues     = (EHERO_TYPE[]) System.Enum.GetValues(typeof(EHERO_TYPE));
    for (var i = 0; i < heroValues.Length; i++) {
      if (PlayerData.HeroUnlocked(heroValues[i])) {
        this._fullHeroList.Add(heroValues[i]);
      }
    }

    this._size             = this._fullHeroList.Count;
    // Filled with nulls so every hero index is valid in _activeContent before anything loads.
    this._activeContent    = new System.Collections.Generic.List<UnityEngine.GameObject>(new UnityEngine.GameObject[this._size]);
    // IndexOf gives -1 when the current hero is not in the unlocked list.
    this.CurrentIndex      = this._fullHeroList.IndexOf (PlayerData.CurrentHero);
  }
  
  private void Start() {

  }
  

  // Public methods ------------------------------------------------------------
  // ---------------------------------------------------------------------------
  public EHERO_TYPE GetCurrentHero() {
    return this._fullHeroList[CurrentIndex];
  }
  
  public void UpdateCurrentIndex() {
    this.CurrentIndex = this._fullHeroList.IndexOf(PlayerData.CurrentHero);
  }


  // Protected methods ---------------------------------------------------------
  // ---------------------------------------------------------------------------
  protected override void StartProcessing() {

    base.StartProcessing();
  }

  protected override void MoveLeft() {
    
    this.UnloadContent();
    // Runs before base.MoveLeft so it unloads the hero being left, not the one arriving.
    StartCoroutine(BundleLoader.Instance.UnloadHeroSkins(_fullHeroList[this.CurrentIndex]));
    base.MoveLeft();
    if(this._activeContent[this.CurrentIndex] == null) {
      StartCoroutine(this.LoadContent(this.CurrentIndex, this.itemOffset));
    }
    this.SetInfo();
  }

  protected override void MoveRight() {

    this.UnloadContent();
    StartCoroutine(BundleLoader.Instance.UnloadHeroSkins(_fullHeroList[this.CurrentIndex]));
    base.MoveRight();
    if(this._activeContent[this.CurrentIndex] == null) {
      StartCoroutine(this.LoadContent(this.CurrentIndex, -this.itemOffset));
    }
    this.SetInfo();
  }
  
  protected override void MovingComplete() {
    
    this.UnloadContent();
  }
  
  protected override void SetInfo() {
    
    base.SetInfo();
    
    if (EventChangedHero != null) {
      // Subscribers receive the hero now shown after each move.
      EventChangedHero(this.GetCurrentHero());
    }
  }


  // Private methods -----------------------------------------------------------
  // ---------------------------------------------------------------------------
  private void UnloadContent() {
    
    // Clears every loaded entry except the current one; the objects themselves are not destroyed
    // here.
    for(var i = 0; i < this._activeContent.Count; i++) {
      
      if (this._activeContent[i] == null || i == this.CurrentIndex) {
        continue;
      }
      this._activeContent[i] = null;
    }
  }

  private System.Collections.IEnumerator LoadContent(System.Int32 index, UnityEngine.Vector3 centerOffset) {

    this.loadingIcon.SetActive(true);

    // Previously loaded bundles are unloaded one after another, each one awaited, before the new
    // hero's bundle is requested.
    for (int i = 0; i < _bundleLoadedList.Count; i++) {
      if (_bundleLoadedList.Count > 0) {
        yield return StartCoroutine(BundleLoader.Instance.UnloadHeroSkins(_bundleLoadedList[i]));
      }
    }
    _bundleLoadedList.Clear();
    yield return StartCoroutine(BundleLoader.Instance.LoadHeroSkins(_fullHeroList[index]));
    yield return null;

    _bundleLoadedList.Add(_fullHeroList[index]);

    // If the slider was hidden or the index moved on during loading, this stops here and forces a
    // garbage collection and an unused-asset sweep instead of finishing.
    if (!gameObject.activeSelf || index != this.CurrentIndex) {
      System.GC.Collect();
      UnityEngine.Resources.UnloadUnusedAssets();
      yield break;
    }

    if (this._activeContent[index] != null) {
      UnityEngine.Object.Destroy(this._activeContent[index]);
    }

    this.loadingIcon.SetActive(false);
  }
}
