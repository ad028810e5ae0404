/*
 * Disables this object's MeshRenderer on wake; the object itself stays active.
 */
using UnityEngine;

public class HiderMeshRenderer : MonoBehaviour {

    void Awake () {
        GetComponent<MeshRenderer>().enabled = false;
	}
	
}
