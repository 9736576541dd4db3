using UnityEngine;

public class ParticleManager : MonoBehaviour {

	void Start () {
	
	}
}
