using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests : GameTest {
	[Fact]
	public void BootLoadsIntroAndKeepsOneGlobalManagersWithItsPrefabs() {
		GlobalManagers managers = Make<GlobalManagers>("Global Managers", g => {
			g.general = new[] { Engine.Prefab("Music Manager") };
			g.android = new[] { Engine.Prefab("Billing") };
			g.iOS = new[] { Engine.Prefab("Game Center") };
		});
		managers.gameObject.AddComponent<LoadGame>();

		Engine.Run(0.1f);
		Make<GlobalManagers>("Second Global Managers");
		Engine.Run(0.1f);

		Assert.Equal("Intro", Application.loadedLevelName);
		Assert.True(managers);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<GlobalManagers>());
		string[] children = managers.transform.Cast<Transform>().Select(t => t.name).ToArray();
		Assert.Equal(new[] { "Music Manager", "Billing" }, children);
	}

	[Fact]
	public void PauseAndQuitWriteTheLaunchKeysOnceTheTutorialIsDone() {
		GlobalManagers managers = Make<GlobalManagers>("Global Managers");
		DateTime today = DateTime.Today;

		managers.SendMessage("OnApplicationPause", true);
		Assert.Equal(int.Parse(today.ToString("yyyyMMdd")), PlayerPrefs.GetInt("LastLaunchDate"));
		Application.Quit();
		Assert.False(PlayerPrefs.HasKey("FirstLaunch"));

		PlayerPrefsx.SetInt("CompletedTutorial", 1);
		managers.SendMessage("OnApplicationPause", false);
		Assert.False(PlayerPrefs.HasKey("FirstLaunch"));
		Application.Quit();
		Assert.Equal(1, PlayerPrefs.GetInt("FirstLaunch"));
		PlayerPrefs.DeleteKey("FirstLaunch");
		managers.SendMessage("OnApplicationPause", true);
		Assert.Equal(1, PlayerPrefs.GetInt("FirstLaunch"));
	}
}
