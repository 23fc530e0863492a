// A map scene (data.json's mapname): InGameManager, the players and the stage.
using UnityEngine;

public static partial class Scenes
{
	static void Map(string scene)
	{
		Debug.LogError("the host has no scene " + scene);
	}
}
