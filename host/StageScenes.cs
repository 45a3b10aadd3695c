using UnityEngine;

public static partial class Scenes
{
	private static void BuildStage(int level)
	{
	}

	/// The robot body: with stage true the playable prefab (Player and its controls), else the factory's display model.
	public static GameObject BodyPrefab(string name, bool stage)
	{
		return Engine.Prefab(name);
	}

	public static GameObject BoosterPrefab(string name)
	{
		return Engine.Prefab(name);
	}

	/// A main gun (child "Fire") or, with shoulder true, a shoulder gun (child "GunFire").
	public static GameObject GunPrefab(string name, bool shoulder)
	{
		return Engine.Prefab(name);
	}

	public static GameObject SwordPrefab(string name)
	{
		return Engine.Prefab(name);
	}
}
