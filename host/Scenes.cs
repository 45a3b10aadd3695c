// The levels, built in code as the engine would load them from scene files: 0 is the factory, 1-3 the stages.
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterLevel(0, BuildFactory);
		for (int level = 1; level <= 3; level++) {
			int stage = level;
			Engine.RegisterLevel(stage, delegate { BuildStage(stage); });
		}
	}

	private static void BuildFactory()
	{
		BuildMain(new GameObject("IronSlaysMain"));
		BuildCatalog(new GameObject("RobotSelection"));
	}

	/// The progress object: IronSlaysMain with its DisplayBoard prefab.
	public static IronSlaysMain BuildMain(GameObject go)
	{
		go.tag = "IronSlaysMain";
		IronSlaysMain main = go.AddComponent<IronSlaysMain>();
		main.loadData = true;
		main.saveData = true;
		return main;
	}

	/// The part catalog: RobotSelection with every part, achievement and mall product.
	public static RobotSelection BuildCatalog(GameObject go)
	{
		go.tag = "RobotSelection";
		return go.AddComponent<RobotSelection>();
	}
}
