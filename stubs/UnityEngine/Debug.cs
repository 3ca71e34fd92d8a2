// Stand-in for UnityEngine.Debug (Unity engine): the log goes to standard output; warnings and errors carry a
// prefix. Exceptions that the engine catches (in messages, coroutines, invokes) are logged here and kept in
// EngineHost.Exceptions.
using System;

namespace UnityEngine
{
	public class Debug
	{
		public static void Log(object message) => Write("", message);

		public static void LogWarning(object message) => Write("Warning: ", message);

		public static void LogError(object message) => Write("Error: ", message);

		public static void LogException(Exception exception)
		{
			lock (EngineHost.Exceptions) EngineHost.Exceptions.Add(exception);
			Write("Exception: ", exception);
		}

		static void Write(string prefix, object message) => Console.WriteLine(prefix + (message ?? "Null"));
	}
}
