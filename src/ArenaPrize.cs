/*
 * Fills one prize row: the rank text, with or without a localized prefix, and a visual chosen by
 * reward type. The coin and crystal animations show amounts, and the hero sprite shows hero or
 * skin rewards.
 */
using UnityEngine;

public class ArenaPrize : MonoBehaviour
{
	public tk2dTextMesh rankText;
	public tk2dTextMesh quantityText;
	public GameObject coinAnimation;
	public GameObject crystalAnimation;
	public tk2dBaseSprite heroContainer;

	public void SetInfo(string rankRange, int quantity, EREWARD_TYPE prizeType, bool usePrefix = true)
	{
		if(usePrefix)
		{
			LanguageManager.Instance.SetText(10022,rankText);
			rankText.text += " " + rankRange;
		}
		else
		{
			rankText.text = rankRange;
		}

		crystalAnimation.SetActive(prizeType == EREWARD_TYPE.CRYSTAL);
		coinAnimation.SetActive(prizeType == EREWARD_TYPE.COIN);
		heroContainer.gameObject.SetActive(prizeType == EREWARD_TYPE.HERO || prizeType == EREWARD_TYPE.SKIN);

		// For hero and skin rewards, quantity holds an id instead of an amount.
		switch(prizeType)
		{
			case EREWARD_TYPE.HERO:
				heroContainer.gameObject.SetActive(true);
				tk2dSpriteCollectionData collectionHero = Resources.Load(HeroData.HERO_SKIN_COLLECTION[(EHERO_TYPE) quantity], typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
				// A hero reward shows that hero's first skin texture and first name entry.
				heroContainer.SetSprite(collectionHero, HeroData.HERO_SKIN_TEXTURE[(EHERO_TYPE)quantity][0]);
				LanguageManager.Instance.SetText(HeroData.HERO_NAMES[(EHERO_TYPE) quantity][0], quantityText);
				break;
			case EREWARD_TYPE.SKIN:
				heroContainer.gameObject.SetActive(true);
				// A skin reward packs hero and skin as hero*100+skin, for example 304 gives hero 3
				// and skin 4.
				int hero = Mathf.FloorToInt(quantity/100.0f);
				int skin = quantity%100;
				tk2dSpriteCollectionData collectionSkin = Resources.Load(HeroData.HERO_SKIN_COLLECTION[(EHERO_TYPE) hero], typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
				heroContainer.SetSprite(collectionSkin, HeroData.HERO_SKIN_TEXTURE[(EHERO_TYPE)hero][skin]);
				LanguageManager.Instance.SetText(30012, quantityText);
				break;
			case EREWARD_TYPE.CRYSTAL:
				// "#,0" groups thousands with the culture's separator; where that separator is a
				// comma, 1234567 shows as "1 234 567".
				quantityText.text = quantity.ToString("#,0").Replace(',', ' ');
				break;
			case EREWARD_TYPE.COIN:
				quantityText.text = quantity.ToString("#,0").Replace(',', ' ');
				break;
		}
	}
}
