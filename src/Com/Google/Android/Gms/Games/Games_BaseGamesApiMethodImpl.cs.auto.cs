/*
 * Wraps a Java object of the class named in CLASS_NAME through JavaObjWrapper, either adopting an
 * existing native pointer or creating a new Java instance from a GoogleApiClient.
 */
using Google.Developers;
using System;

namespace Com.Google.Android.Gms.Games
{
  public class Games_BaseGamesApiMethodImpl<R> : global::Google.Developers.JavaObjWrapper where R : Com.Google.Android.Gms.Common.Api.Result
  {
    private const string CLASS_NAME = "com/google/android/gms/games/Games$BaseGamesApiMethodImpl";

    public Games_BaseGamesApiMethodImpl (System.IntPtr ptr) : base (ptr)
    {
    }

    public Games_BaseGamesApiMethodImpl (Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1) 
	: base()
     {
        CreateInstance(CLASS_NAME, new object[] { arg_GoogleApiClient_1 });
     }
  }
}
