/*
 * Splits an object's setup into three coroutine phases, each with a read-only flag reporting
 * completion.
 */
using System.Collections;

public interface ILoadable
{
	bool AwakeLoaded{ get;}
	bool OnEnableLoaded { get;}
	bool StartLoaded { get;}

	IEnumerator Awake_Coroutine ();
	IEnumerator OnEnable_Coroutine ();
	IEnumerator Start_Coroutine ();
}
