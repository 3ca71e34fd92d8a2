/*
 * Writes two small settings files into a ProjectSettings folder under the test's save folder,
 * points the Google Play set-up at that folder, then reads both files back. The checks cover the
 * define symbols, the splash flag and which service sections the set-up switches on.
 */
using System.IO;
using Xunit;

// The store set-up rewrites the settings files of the project it is pointed at.
public class SetupObjectTests : GameTest
{
	[Fact]
	public void GooglePlaySetupRewritesSymbolsSplashAndServices()
	{
		string settings = Directory.CreateDirectory(Path.Combine(DataDir, "ProjectSettings")).FullName;
		// The old symbol under key 7 and the splash flag at 1 are the values the set-up has to
		// drop or switch off.
		File.WriteAllLines(Path.Combine(settings, "ProjectSettings.asset"), new[] {
			"PlayerSettings:", "  scriptingDefineSymbols:", "    7: OLD", "  m_ShowUnitySplashScreen: 1" });
		File.WriteAllLines(Path.Combine(settings, "UnityConnectSettings.asset"), new[] {
			"  UnityPurchasingSettings:", "    m_Enabled: 0", "  UnityAnalyticsSettings:", "    m_Enabled: 0", "  Other:", "    m_Enabled: 0" });

		new SetupObject(DataDir) { platform = SetupObject.SETUP_PLATFORM.GOOGLE_PLAY }.Setup();

		string project = File.ReadAllText(Path.Combine(settings, "ProjectSettings.asset"));
		Assert.DoesNotContain("OLD", project);
		Assert.Contains("m_ShowUnitySplashScreen: 0", project);
		string[] services = File.ReadAllLines(Path.Combine(settings, "UnityConnectSettings.asset"));
		// Indexes 1, 3 and 5 are the three m_Enabled lines, in the order written above. Purchasing
		// and analytics must turn on while the third section stays 0, so enabling every m_Enabled
		// line would fail.
		Assert.Equal(new[] { "    m_Enabled: 1", "    m_Enabled: 1", "    m_Enabled: 0" }, new[] { services[1], services[3], services[5] });
	}
}
