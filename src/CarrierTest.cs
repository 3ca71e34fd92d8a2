/*
 * Requests the carrier name from the linked CarrierGet at startup and shows the returned string in
 * the linked UI text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarrierTest : MonoBehaviour {

    public Text carrierName;
    public CarrierGet carrierGet;

	// Use this for initialization
	void Start () {
        carrierGet.FetchCarrierName(OnCarrierNameReturned);
    }

    private void OnCarrierNameReturned(string carrier)
    {
        carrierName.text = carrier;
    }

}
