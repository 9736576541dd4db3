/*
 * Hides the house's ghost objects one at a time, in array order, on each OnEatCookie event. The
 * listener is added in Start and removed in OnDestroy.
 */
using UnityEngine;

public class GhostHouse : MonoBehaviour
{
    public GameObject[] ghosts;
    private int m_Index;

	// Use this for initialization
	void Start ()
	{
        m_Index = 0;
        Mogo.Util.EventDispatcher.AddEventListener("OnEatCookie", OnPacmanEatCookie);
	}

    void OnDestroy()
    {
        Mogo.Util.EventDispatcher.RemoveEventListener("OnEatCookie", OnPacmanEatCookie);
    }

    void OnPacmanEatCookie()
    {
        // m_Index counts the cookies eaten so far, so the n-th event hides ghosts[n-1]. For
        // example, the third cookie hides ghosts[2].
        ghosts[m_Index].SetActive(false);
        m_Index++;
    }
}
