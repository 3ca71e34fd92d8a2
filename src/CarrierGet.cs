/*
 * Wraps a native Android class. Awake registers this GameObject's name with it, FetchCarrierName
 * stores the caller's delegate and asks for the name, and the native reply arrives by method name
 * at CarrierNameReturned.
 */
using UnityEngine;

public class CarrierGet : MonoBehaviour {

    public delegate void OnCarrierNameReturned(string message);
    OnCarrierNameReturned delegateMethod;

    AndroidJavaClass _class;
    AndroidJavaObject instance { get { return _class.GetStatic<AndroidJavaObject>("instance"); } }

    // Use this for initialization
    void Awake () {

        _class = new AndroidJavaClass("briravan.carriername.CarrierName");
        _class.CallStatic("start", name);
    }

    public void FetchCarrierName(OnCarrierNameReturned del)
    {
        // Only one delegate is kept, so a second request made before the reply replaces the first
        // caller.
        delegateMethod = del;
        instance.Call("FetchCarrierName", "CarrierNameReturned");
    }

    protected void CarrierNameReturned(string carrier)
    {
        delegateMethod(carrier);
    }

}
