using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene on fresh PlayerPrefs and types commands into it.</summary>
static class Scene
{
	public static Game Fresh()
	{
		PlayerPrefs.DeleteAll();
		return new Game();
	}

	public static void Run(this Game game, params string[] commands)
	{
		foreach (string command in commands)
		{
			Assert.True(game.Command(command), command);
		}
	}

	/// <summary>Sets the level's chances, in PossibilityType order, and fixes the random sequence.</summary>
	public static void Chances(this Game game, float gap, float height, float obstacles, float capsule)
	{
		float[] values = { gap, height, obstacles, capsule };
		game.generator.possibilities.ForEach(p => p.value = values[(int)p.type]);
		UnityEngine.Random.seed = 7;
	}

	public static Vector3 Velocity(this Game game)
	{
		return game.Runner.GetComponent<Rigidbody>().velocity;
	}
}
