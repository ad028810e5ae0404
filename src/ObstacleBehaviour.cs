/*
 * Gives an obstacle random capsules on start and removes the obstacle when it overlaps an
 * ObstacleBounding collider.
 */
using UnityEngine;

public class ObstacleBehaviour : MonoBehaviour {

    public Transform[] capsulePositions;

    /// <summary>
    /// Prevents a second destroy and log, since Destroy takes effect only at the end of the frame
    /// and several callbacks can fire before then.
    /// </summary>
    [HideInInspector]
    public bool deleted = false;

	void Start ()
    {
        // Each capsule point rolls separately against the Capsule odds, and capsules are parented
        // so they go with the obstacle.
        float capsulePossibility = LocationGenerator.instance.possibilities.Find(o => o.type == PossibilityType.Capsule).value;
        foreach (var pos in capsulePositions)
        {               
            if (UnityEngine.Random.value < capsulePossibility)
            {
                GameObject capsule = Instantiate(LocationGenerator.instance.capsule, pos.position, Quaternion.identity);
                capsule.transform.parent = this.transform;                
            }
        }
	}

    private void OnCollisionEnter(Collision col)
    {
        if (col.collider.CompareTag("ObstacleBounding") && !deleted)
        {
            Debug.Log("Obstacles " + this.name + " and " + col.collider.name + " collided");

            deleted = true;
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("ObstacleBounding") && !deleted)
        {
            Debug.Log("Obstacles " + this.name + " and " + col.name + " collided");

            deleted = true;
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Repeats the check on every physics step while the overlap lasts.
    /// </summary>
    void OnTriggerStay(Collider col)
    {
        OnTriggerEnter(col);
    }

}
