// Example: does the editor's part of the per-store build set-up and no more. The editor window that calls
// SetupObject is not in the project; this runs SetupObject.Setup() on the project folder and for the store that
// the command line names (GOOGLE_PLAY, APTOIDE, AMAZON, PLAYPHONE, iOS, WP or WEB):
//   dotnet run --project examples/SetupProject -- PROJECT_FOLDER [STORE]
using System;

static class Program
{
	static void Main(string[] args)
	{
		SetupObject.SETUP_PLATFORM platform = args.Length > 1 ? Enum.Parse<SetupObject.SETUP_PLATFORM>(args[1]) : SetupObject.SETUP_PLATFORM.GOOGLE_PLAY;
		new SetupObject(args[0]) { platform = platform }.Setup();
	}
}
