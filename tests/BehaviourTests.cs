/*
 * Checks single game scripts by resetting Engine, or by loading the scene with Scene.Fresh, then
 * stepping Engine.Frame with fixed lengths so that timers land on exact sums. Assertions look at
 * activeSelf, localScale, rotation components and == null, which turns true once an object is
 * destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class BehaviourTests
{
	[Fact]
	public void AHiderHidesItsObjectTimerSecondsAfterEachEnableUnlessTheTimerIsNotPositive()
	{
		Engine.Clear();
		GameObject hint = new GameObject("Hint", typeof(Hider));
		GameObject kept = new GameObject("Kept");
		// The Hider is added while the object is inactive, so Timer is already 0 when the
		// following SetActive(true) enables it.
		kept.SetActive(false);
		kept.AddComponent<Hider>().Timer = 0f;
		kept.SetActive(true);
		// 3 × 0.25 s = 0.75 s is short of the hint's default timer, so it still shows; the fourth
		// frame, reaching 1.0 s, must hide it.
		for (int i = 0; i < 3; i++)
		{
			Engine.Frame(0.25f);
		}
		Assert.True(hint.activeSelf);
		Engine.Frame(0.25f);
		Assert.False(hint.activeSelf);
		// Re-enabling restarts the count, so one more 0.25 s frame leaves the hint visible.
		hint.SetActive(true);
		Engine.Frame(0.25f);
		Assert.True(hint.activeSelf);
		// With Timer 0 the object is still shown after a full second.
		Assert.True(kept.activeSelf);
	}

	[Fact]
	public void AScalerEffectColoursItsTextGrowsAndGoesWhenItsTimeIsUp()
	{
		Engine.Clear();
		ScalerEffect effect = new GameObject("Message", typeof(Text)).AddComponent<ScalerEffect>();
		effect.ColorText = new Color(1f, 0f, 0f);
		effect.Timer = 0.5f;
		effect.Speed = 2f;
		effect.SetOn();
		Assert.Equal(effect.ColorText, effect.GetComponent<Text>().color);
		// One 0.25 s frame at Speed 2 must take localScale.x from 1 to 1.5, that is 2 × 0.25
		// added.
		Engine.Frame(0.25f);
		Assert.Equal(1.5f, effect.transform.localScale.x);
		// At exactly Timer, 0.5 s, the effect still exists; only the frame that passes it, at 0.75
		// s, destroys it.
		Engine.Frame(0.25f);
		Assert.True(effect != null);
		Engine.Frame(0.25f);
		Assert.True(effect == null);
	}

	[Fact]
	public void RotationTurnsSpeedDegreesASecondAroundItsVector()
	{
		Engine.Clear();
		Rotation rotation = new GameObject("Star", typeof(Rotation)).GetComponent<Rotation>();
		rotation.Speed = 90f;
		// Two half-second frames at 90 degrees a second give a quarter turn about y, which is sin
		// 45° and cos 45°, about 0.7071, in y and w.
		Engine.Frame(0.5f);
		Engine.Frame(0.5f);
		Quaternion turned = rotation.transform.rotation;
		Assert.Equal(new[] { 0f, 0.7071f, 0f, 0.7071f }, new[] { turned.x, turned.y, turned.z, turned.w }.Select(v => (float)Math.Round(v, 4)));
	}

	[Fact]
	public void AHiderMeshRendererHidesTheMeshOfTheWallRunTriggerButNotTheObject()
	{
		Game game = Scene.Fresh();
		MeshRenderer mesh = Object.Instantiate(game.generator.wallRunObstacle, Vector3.zero, Quaternion.identity).GetComponentInChildren<MeshRenderer>();
		Assert.False(mesh.enabled);
		Assert.True(mesh.gameObject.activeInHierarchy);
	}

	[Fact]
	public void AnObstacleInAnObstacleBoundingAreaRemovesItselfOnceByAnyContact()
	{
		Game game = Scene.Fresh();
		Collider bounding = new GameObject("Bounding", typeof(BoxCollider)).GetComponent<Collider>();
		bounding.tag = "ObstacleBounding";
		Collider other = new GameObject("Other", typeof(BoxCollider)).GetComponent<Collider>();
		// Each message gets a fresh obstacle; OnCollisionEnter takes a Collision wrapping the
		// collider, while the trigger messages take the collider itself.
		foreach (string message in new[] { "OnCollisionEnter", "OnTriggerEnter", "OnTriggerStay" })
		{
			ObstacleBehaviour obstacle = Object.Instantiate(game.generator.obstacles[0], Vector3.zero, Quaternion.identity).GetComponent<ObstacleBehaviour>();
			Func<Collider, object> contact = c => message == "OnCollisionEnter" ? new Collision(c) : c;
			Engine.Frame(0.02f, () =>
			{
				obstacle.gameObject.SendMessage(message, contact(other));
				Assert.False(obstacle.deleted);
				obstacle.gameObject.SendMessage(message, contact(bounding));
				Assert.True(obstacle.deleted);
				// A second contact with the bounding area while the removal is still pending must
				// not throw.
				obstacle.gameObject.SendMessage(message, contact(bounding));
			});
			// The removal runs inside Frame, so it takes effect when the frame ends.
			Assert.True(obstacle == null);
		}
	}

	[Fact]
	public void ASerializableDictionaryKeepsItsPairsAndRefusesUnequalCounts()
	{
		SerializableDictionary<string, int> dictionary = new SerializableDictionary<string, int> { ["a"] = 1, ["b"] = 2 };
		// Clear empties the dictionary but not the serialized lists, so OnAfterDeserialize can
		// rebuild both pairs from them.
		dictionary.OnBeforeSerialize();
		dictionary.Clear();
		dictionary.OnAfterDeserialize();
		Assert.Equal(new Dictionary<string, int> { ["a"] = 1, ["b"] = 2 }, dictionary);
		List<string> keys = (List<string>)typeof(SerializableDictionary<string, int>).GetField("keys", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dictionary);
		keys.Add("c");
		// With three keys and two values, rebuilding must throw.
		Assert.Throws<Exception>(() => dictionary.OnAfterDeserialize());
	}

	[Fact]
	public void FlushDropsTheOldestTrackAndTheOldestBackgroundOnly()
	{
		Game game = Scene.Fresh();
		game.Run("play", "wait 3");
		TrackBehaviour[] tracks = Object.FindObjectsOfType<TrackBehaviour>();
		Transform[] backgrounds = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Background(Clone)").ToArray();
		game.generator.Flush();
		// Comparing with Skip(1) assumes FindObjectsOfType returns objects in creation order, so
		// the first entry is the oldest.
		Assert.Equal(tracks.Skip(1), Object.FindObjectsOfType<TrackBehaviour>());
		Assert.Equal(backgrounds.Skip(1), Object.FindObjectsOfType<Transform>().Where(t => t.name == "Background(Clone)"));
	}
}
