using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class ArenaTests : GameTest
{
	readonly ITestOutputHelper _out;
	public ArenaTests(ITestOutputHelper o) { _out = o; }

	static ArenaManager Game => ArenaManager.GetInstance();

	[Fact]
	public void Scratch()
	{
		PlayerData.MaxLevel = 5;
		var sw = new System.IO.StringWriter();
		Console.SetOut(sw);
		try {
		Boot(700);
		Do("send MenuManager ActivateArenaListMenu");
		Do("frames 60");
		Do("click Arena");
		Do("frames 60");
		Do("click Play");
		Do("frames 330");
		sw.WriteLine("STATE " + Game.CurrentState?.StateType + " timer " + Game.TimeOutTimer);
		for (int i = 0; i < 2400; i++)
		{
			EngineHost.Frame();
			if (i % 10 == 0) foreach (var e in Game.ActiveEnemies.ToArray()) e.GetComponent<tk2dUIItem>()?.SimulateClick();
			if (i % 300 == 0) sw.WriteLine("STATE " + Game.CurrentState?.StateType + " timer " + Game.TimeOutTimer + " score " + Game.CurrentScore + " enemies " + Game.ActiveEnemies.Count);
		}
		Do("frames 600");
		Do("print ArenaEndMenu");
		Do("data");
		} finally {
		_out.WriteLine("scene " + SceneManager.GetActiveScene().name);
		foreach (var e in EngineHost.Exceptions) _out.WriteLine("EXC " + e);
		_out.WriteLine(sw.ToString());
		}
	}
}
