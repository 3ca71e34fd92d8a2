// Stand-in for the Google Play Games plugin's JNI helper (Google.Developers.JavaObjWrapper) and the
// generated Java wrapper types it is used with (Com.Google.Android.Gms.Common.Api). There is no Java
// side here (as with UnityEngine.AndroidJavaObject): a wrapper keeps the class it stands for and no
// Java object.
using System;

namespace Google.Developers
{
	public class JavaObjWrapper
	{
		IntPtr _rawObject;
		string _className;

		protected JavaObjWrapper()
		{
		}

		public JavaObjWrapper(IntPtr rawObject)
		{
			_rawObject = rawObject;
		}

		public void CreateInstance(string clazzName, params object[] args)
		{
			_className = clazzName;
		}
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result
	{
	}

	public class GoogleApiClient : global::Google.Developers.JavaObjWrapper
	{
	}
}
