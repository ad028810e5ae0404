/*
 * Turns trigger contacts into player failures, depending on the player's current action.
 */
using UnityEngine;

public class FailProvider : MonoBehaviour {

    public Player player;

	void Start () {
		
	}
	
	void Update () {
		
	}

    void OnTriggerEnter(Collider col)
    {
        // Jump triggers and stars never cause a failure, and nothing happens once the player is
        // dead.
        if (col.CompareTag("UniqJumpTrigger") || col.CompareTag("Star") || Player.Instance.IsDead)
            return;
        // During a free roll only layer 8 colliders cause a failure; action types other than
        // FreeRoll and None ignore all contacts.
        if (player.currentActionType == ActionType.FreeRoll)
        {
            if(col.gameObject.layer == 8)
            {
                Debug.Log("Freeroll fail on " + col.name);
                player.Fail();
            }
        }
        else if(player.currentActionType == ActionType.None)
        {
            Debug.Log("Fail on " + col.name);
            player.Fail();
        }
    }
}
