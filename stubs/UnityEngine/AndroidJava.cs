// Stand-in for UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJNI and jvalue (Unity
// engine): the bridge to Java on the device. No Java runs here: calls do nothing and return the
// type's default (false, 0, null), except that a Java object result is an inert AndroidJavaObject
// of its own, as a device would hand one back, so call chains go on doing nothing.
// One plugin answers, as the device would: the carrier-name class replies to "FetchCarrierName" by a
// message to the object that "start" registered, with the emulator's operator name, "Android".
// The notifications class keeps the local notifications it is asked to show (EngineHost.Notifications), prints a
// line when one is scheduled or cancelled or the shown ones are cleared, and answers a push registration by
// calling PushNotificationRegistered on the object that InitializeGoogle named.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_className;
		static string s_carrierObject;
		internal static string s_pushObject;

		public AndroidJavaObject(string className, params object[] args) { m_className = className; }

		bool IsCarrier => m_className.EndsWith(".CarrierName");
		bool IsNotifications => m_className.EndsWith(".DorraviaNotifications");

		T Default<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(IsCarrier || IsNotifications ? m_className : "java.lang.Object") : default;

		public void Call(string methodName, params object[] args)
		{
			string target = s_carrierObject;
			if (IsCarrier && methodName == "FetchCarrierName")
				EngineHost.NextFrame(() => EngineHost.FindObjectByName(target)?.SendMessage((string)args[0], "Android"));
			if (IsNotifications && methodName == "InitializeGoogle") s_pushObject = (string)args[0];
		}
		public ReturnType Call<ReturnType>(string methodName, params object[] args) => Default<ReturnType>();
		public void CallStatic(string methodName, params object[] args)
		{
			if (IsCarrier && methodName == "start") s_carrierObject = (string)args[0];
			if (!IsNotifications) return;
			if (methodName == "ShowNotification") EngineHost.Notifications[(int)args[6]] = (string)args[1];
			if (methodName == "CancelNotification") EngineHost.Notifications.Remove((int)args[0]);
			if (methodName == "CancelAllNotifications") EngineHost.Notifications.Clear();
			Debug.Log("[Notifications] " + methodName switch
			{
				"ShowNotification" => "scheduled " + args[6] + ": " + args[1],
				"CancelNotification" => "cancelled " + args[0],
				"CancelAllNotifications" => "all cancelled",
				_ => "shown ones cleared"
			});
		}
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Default<ReturnType>();
		public FieldType GetStatic<FieldType>(string fieldName) => Default<FieldType>();
		public IntPtr GetRawClass() => IntPtr.Zero;
		public IntPtr GetRawObject() => IntPtr.Zero;
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public struct jvalue
	{
		public IntPtr l;
	}

	public class AndroidJNI
	{
		public static IntPtr FindClass(string name) => IntPtr.Zero;
		public static IntPtr NewStringUTF(string bytes) => IntPtr.Zero;
		public static IntPtr NewObjectArray(int size, IntPtr clazz, IntPtr obj) => IntPtr.Zero;
		public static void SetObjectArrayElement(IntPtr array, int index, IntPtr obj) { }
		public static void DeleteLocalRef(IntPtr obj) { }
		public static IntPtr GetMethodID(IntPtr clazz, string name, string sig) => name == "RegisterPushNotifications" ? (IntPtr)1 : IntPtr.Zero;
		public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			if (methodID != (IntPtr)1) return;
			EngineHost.PushRegistrations++;
			string target = AndroidJavaObject.s_pushObject;
			EngineHost.NextFrame(() => EngineHost.FindObjectByName(target)?.SendMessage("PushNotificationRegistered", "registration-id"));
		}
	}
}
