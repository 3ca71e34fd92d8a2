// Stand-in for UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJNI and jvalue (Unity
// engine): the bridge to Java on the device. No Java runs here: calls do nothing and return the
// type's default (false, 0, null), except that a Java object result is an inert AndroidJavaObject
// of its own, as a device would hand one back, so call chains go on doing nothing.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		static T Default<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object") : default;

		public void Call(string methodName, params object[] args) { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) => Default<ReturnType>();
		public void CallStatic(string methodName, params object[] args) { }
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
		public static IntPtr GetMethodID(IntPtr clazz, string name, string sig) => IntPtr.Zero;
		public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { }
	}
}
