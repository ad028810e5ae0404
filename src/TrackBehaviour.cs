/*
 * On start, randomly places obstacles at a track segment's marked points and parents them to the
 * segment. The chance per point is capped by the level's Obstacles setting from LocationGenerator.
 */
using System;
using UnityEngine;

public class TrackBehaviour : MonoBehaviour
{
	private void Start()
	{
		float levelChance = LocationGenerator.instance.possibilities.Find((Possibility o) => o.type == PossibilityType.Obstacles).value;
		// The minimum lets a segment only lower the level chance: level 0.6 and segment 0.3 give
		// 0.3.
		this.obstaclePossibility = Mathf.Min(levelChance, this.obstaclePossibility);
		int obstacleCount = LocationGenerator.instance.obstacles.Length;
		// Starting at 1 skips index 0, so the first marked point never gets an obstacle.
		for (int i = 1; i < this.obstacleTransforms.Length; i++)
		{
			if (UnityEngine.Random.value < this.obstaclePossibility)
			{
				int obstacleIndex = UnityEngine.Random.Range(0, obstacleCount);
				GameObject obstacle = Instantiate(LocationGenerator.instance.obstacles[obstacleIndex], this.obstacleTransforms[i].position, Quaternion.identity);
				obstacle.transform.parent = base.transform;
			}
		}
	}

	private void Update()
	{
	}

	public Transform startPos;

	public Transform endPos;

	public Transform playerStartPos;

	public Transform[] obstacleTransforms;

	public bool rotated;

	[Range(0f, 1f)]
	public float obstaclePossibility = 1f;
}
