/*
 * The result of checking a promo code: errorCode 0 and the reward (type, quantity: coins or crystals,
 * the hero, or hero * 100 + skin) with an optional image, or the server's error code (801 unknown,
 * 802 already used, 803 expired; BResponse.GENERAL_ERROR without a reply).
 */
using System.Collections;

public class BCode {

	public int errorCode;
	public EREWARD_TYPE rewardType;
	public int rewardQuantity;
	public string imgUrl;

	public BCode() {

	}

	public BCode(IDictionary data) {
		BDictionary values = new BDictionary(data);
		errorCode = values.GetInt("errorCode");
		rewardType = values.Get<EREWARD_TYPE>("rewardType");
		rewardQuantity = values.GetInt("rewardQuantity");
		imgUrl = values.GetString("imgUrl");
	}
}
