/*
 * Drives one free-reward slot where a social follow pays crystals and a watched video ad pays
 * coins. OnEnable shows the slot as usable or locked, based on saved player flags or ad
 * availability. UsePack starts the action, and Animation grants the reward, plays the copy
 * animation and locks the slot once it is spent. Ad rewards arrive through the VideoCompleted
 * event, which is attached only while the slot is enabled.
 */
using System;

public class FreeSlot : UnityEngine.MonoBehaviour {
  
  public enum EFREE_TYPE {

    FACEBOOK,
    TWITTER,
    AD
  }
  
  private const float _PRIZE_COPY_TIME = 1.4F;
  private const float _ANIMATION_TIME = 1.2F;

  public System.Int32 quantity;
  public EFREE_TYPE pack;
  public tk2dTextMesh packValue;
  public UnityEngine.MeshRenderer render;
  public UnityEngine.Material cleanMaterial;
  public UnityEngine.Material lockedMaterial;
  public UnityEngine.GameObject button;

  
  private void Start() {

    // Social slots append text entry 90 after the quantity, and ad slots append entry 60.
    packValue.text = quantity + " " + LanguageManager.Instance.GetText(pack == EFREE_TYPE.FACEBOOK || pack == EFREE_TYPE.TWITTER ? 90 : 60).Text;
  }
  
  private void OnEnable() {

    switch(pack) {
      case EFREE_TYPE.FACEBOOK:
        if (PlayerData.FacebookLike) {
          
          render.material                       = this.lockedMaterial;
          this.GetComponent<UnityEngine.Collider2D>().enabled = false;
          button.SetActive(false);
          return;
        }
        break;
      case EFREE_TYPE.TWITTER:
        if (PlayerData.TwitterFollow) {
          
          render.material                       = this.lockedMaterial;
          this.GetComponent<UnityEngine.Collider2D>().enabled = false;
          button.SetActive(false);
          return;
        }
        break;
      case EFREE_TYPE.AD:
        // Subscribed before the availability check, so the handler is attached whether or not the
        // slot ends up locked; OnDisable removes it, keeping one handler per enable cycle.
        AdvertisingPlugin.VideoCompleted += Animation;
        if (!AdvertisingPlugin.Instance.VideoAvailable()) {

          render.material                                     = this.lockedMaterial;
          this.GetComponent<UnityEngine.Collider2D>().enabled = false;
          button.SetActive(false);
          return;
        }
        break;
    }
    
    // Reached only when nothing locked the slot: it gets the usable material, a clickable collider
    // and a visible button.
    render.material                       = this.cleanMaterial;
    this.GetComponent<UnityEngine.Collider2D>().enabled = true;
    button.SetActive(true);
  }
  
  private void OnDisable() {
    
    AdvertisingPlugin.VideoCompleted -= Animation;
  }
  
  public void UsePack() {
    
    switch(pack) {

      case EFREE_TYPE.FACEBOOK:
        UnityEngine.Application.OpenURL("https://www.facebook.com/example-game-page/");
        // Social rewards are granted right after the page is opened.
        Animation();
        break;
      case EFREE_TYPE.TWITTER:
        UnityEngine.Application.OpenURL("https://twitter.com/example_studio");
        Animation();
        break;
    case EFREE_TYPE.AD:
        // No reward is given here; Animation runs from VideoCompleted once the video finishes.
        AdvertisingPlugin.Instance.DisplayVideo();
        break;
    }
  }
  
  private void Animation() {
    
    MainHUD.Instance.CopiesAnimation(pack == EFREE_TYPE.FACEBOOK || pack == EFREE_TYPE.TWITTER ? EPRIZE_TYPE.CRYSTALS : EPRIZE_TYPE.COINS, this.transform.position, this.quantity, _PRIZE_COPY_TIME, _ANIMATION_TIME);
    switch (pack) {
      case EFREE_TYPE.FACEBOOK:
        PlayerData.Crystals    += this.quantity;
        PlayerData.FacebookLike = true;
        break;
      case EFREE_TYPE.TWITTER:
        PlayerData.Crystals     += this.quantity;
        PlayerData.TwitterFollow = true;
        break;
      case EFREE_TYPE.AD:
        PlayerData.Coins += this.quantity;
        // An ad slot stays usable while another video is available, while social slots lock after
        // one use.
        if (AdvertisingPlugin.Instance.VideoAvailable()) {
          return;
        }
        break;
    }
    
    render.material                 = this.lockedMaterial;
    this.GetComponent<UnityEngine.Collider2D>().enabled = false;
    button.SetActive(false);
  }
}
