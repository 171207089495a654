/*
 * Play-mode smoke test that additively loads the gym scene, waits two seconds, and asserts that
 * the VisitDirector object has at least one child.
 */
using System.Collections;
using MEC;
using NUnit.Framework;
using UniRx;
using UnityEngine;
using UnityEngine.TestTools;
using UnityEngine.SceneManagement;

public partial class SmokeTests
{
    const string GAME_SCENE = "_Gym";

	[UnityTest]
	public IEnumerator ACustomerIsSpawnedAfter2Seconds()
	{
		// Remembers the test runner's scene so it can be made active again before unloading.
		var testScene = SceneManager.GetActiveScene();
		yield return SceneManager.LoadSceneAsync(GAME_SCENE, LoadSceneMode.Additive);
		SceneManager.SetActiveScene(SceneManager.GetSceneByName(GAME_SCENE));
		yield return new WaitForSeconds(2f);
		var visitDirector = GameObject.Find("VisitDirector");
		// At least one child after two seconds counts as a spawned customer.
		Assert.GreaterOrEqual(visitDirector.transform.childCount, 1);
		SceneManager.SetActiveScene(testScene);
		yield return SceneManager.UnloadSceneAsync(GAME_SCENE);
		// Kills all MEC coroutines so none keep running into later tests.
		Timing.KillCoroutines();
	}
}
