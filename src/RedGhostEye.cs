/*
 * Moves a ghost's eye between look positions each time the linked MovementObject reaches its
 * target: first pos[0], then pos[1] one second later, then back to the starting local position one
 * second after that.
 */
using UnityEngine;

public class RedGhostEye : MonoBehaviour {

    public MovementObject ghostMove;

    /// <summary>
    /// Needs at least two entries, because indexes 0 and 1 are read.
    /// </summary>
    public Vector3[] pos;

    public Vector3 startPos;

	void Start () {
        ghostMove.OnMoveTargetComplete += OnMoveComplete;
        startPos = this.transform.localPosition;
	}

    void OnDestroy()
    {
        ghostMove.OnMoveTargetComplete -= OnMoveComplete;
    }

    void OnMoveComplete()
    {        
        this.transform.localPosition = pos[0];
        // Invoke looks the method up by its name string, so renaming Look2 or Reset breaks the
        // sequence without a compile error.
        this.Invoke("Look2", 1f);
    }

    void Look2()
    {
        this.transform.localPosition = pos[1];
        this.Invoke("Reset", 1f);
    }


    void Reset()
    {
        this.transform.localPosition = startPos;
    }
}
