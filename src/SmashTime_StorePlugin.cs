/*
 * The game's store: the crystal packs sold through the store and the coin packs bought with
 * crystals (INGAME, Price in crystals). A bought store pack credits its crystals. When a balance
 * would go negative, BuyCoins/BuyCrystals offer the smallest pack that covers the shortfall.
 */
public class SmashTime_StorePlugin : StorePlugin
{
	public static SmashTime_StorePlugin GetInstance()
	{
		return (SmashTime_StorePlugin)Instance;
	}

	protected override void Awake()
	{
		base.Awake();

		_googlePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		// Smallest first in each currency.
		_storePacks.Add(new GameItem("crystals_1", 90, 102, "0.99", "store_crystals_1", 10, "crystals_pack_1"));
		_storePacks.Add(new GameItem("crystals_2", 90, 102, "4.99", "store_crystals_2", 60, "crystals_pack_2"));
		_storePacks.Add(new GameItem("crystals_3", 90, 102, "9.99", "store_crystals_3", 130, "crystals_pack_3"));
		_storePacks.Add(new GameItem("crystals_4", 90, 102, "19.99", "store_crystals_4", 280, "crystals_pack_4"));
		_storePacks.Add(new GameItem("coins_1", 60, 30030, "5", "store_coins_1", 4000, INGAME_TAG));
		_storePacks.Add(new GameItem("coins_2", 60, 30030, "10", "store_coins_2", 9000, INGAME_TAG));
		_storePacks.Add(new GameItem("coins_3", 60, 30030, "25", "store_coins_3", 25000, INGAME_TAG));
	}

	public void BuyCoins(int amount)
	{
		PlayerData.CurrentPack = PackFor(amount, true);
		MainNotification.Instance.ActivateStoreNotification(true);
	}

	public void BuyCrystals(int amount)
	{
		PlayerData.CurrentPack = PackFor(amount, false);
		MainNotification.Instance.ActivateStoreNotification(false);
	}

	protected override void ItemBought(GameItem item)
	{
		// Coin packs are paid and credited by MainNotification.BuyItem.
		if (!item.StoreID.Equals(INGAME_TAG))
			PlayerData.Crystals += item.PackValue;

		base.ItemBought(item);
	}

	// The smallest pack of that currency worth at least amount, else the biggest.
	private GameItem PackFor(int amount, bool coins)
	{
		GameItem pack = null;
		for (int i = 0; i < _storePacks.Count; i++)
		{
			if (_storePacks[i].StoreID.Equals(INGAME_TAG) != coins)
				continue;

			pack = _storePacks[i];
			if (pack.PackValue >= amount)
				break;
		}
		return pack;
	}
}
