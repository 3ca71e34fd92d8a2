/*
 * A slot of the store's pay panel, the counterpart of FreeSlot: it shows the store plugin's pack whose ID it
 * holds, with its value and price (the store's price once the plugin has it). Tapped, a coin pack (INGAME, paid
 * in crystals) opens the buy popup and a crystal pack is bought through the store; coins bought from the popup
 * fly from the slot to the HUD.
 */
public class PaySlot : UnityEngine.MonoBehaviour {

  private const float _PRIZE_COPY_TIME = 1.4F;
  private const float _ANIMATION_TIME = 1.2F;

  public string packID;
  public tk2dTextMesh packValue;
  public tk2dTextMesh price;
  public tk2dSprite image;

  private GameItem _pack;


  private void OnEnable() {

    StorePlugin.PricePacksUpdated += SetInfo;
    MainNotification.PackBought   += Animation;
    SetInfo();
  }

  private void OnDisable() {

    StorePlugin.PricePacksUpdated -= SetInfo;
    MainNotification.PackBought   -= Animation;
  }

  private void SetInfo() {

    _pack          = System.Array.Find(StorePlugin.Instance.StorePacks, pack => pack.ID == packID);
    packValue.text = _pack.PackValue + " " + LanguageManager.Instance.GetText(_pack.Name).Text;
    price.text     = _pack.Price;
    image.SetSprite(_pack.SpriteID);
  }

  public void BuyPack() {

    if (_pack.StoreID.Equals(StorePlugin.INGAME_TAG)) {
      MainNotification.Instance.ActivateBuyNotification(_pack);
    } else {
      StorePlugin.Instance.BuyItem(_pack);
    }
  }

  private void Animation(GameItem pack) {

    if (pack.ID == packID) {
      MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.COINS, this.transform.position, pack.PackValue, _PRIZE_COPY_TIME, _ANIMATION_TIME);
    }
  }
}
