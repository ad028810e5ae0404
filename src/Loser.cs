/*
 * Calls the GameManager's Lose when an object named ParkourMan enters this object's trigger
 * collider; also declares two serializable type-to-value pairs.
 */
using UnityEngine;

[System.Serializable]
public class Possibility
{
    public PossibilityType type;
    public float value;
}

public class Loser : MonoBehaviour
{
    public GameManager gm;

    private void OnTriggerEnter(Collider col)
    {
        // The match is on the exact GameObject name, so an instantiated copy named
        // "ParkourMan(Clone)" does not count.
        if(col.gameObject.name == "ParkourMan")
        {
            // gm must be assigned beforehand, for example in the Inspector, or this line throws a
            // NullReferenceException.
            gm.Lose();
        }
    }
}

[System.Serializable]
public class AnimationOffset
{
	public ActionType type;
	public Vector3 offset;
}
