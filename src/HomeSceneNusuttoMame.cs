/*
 * MonoBehaviour whose Start and Update bodies are empty, so attaching it adds no runtime behavior.
 */
using UnityEngine;

public class HomeSceneNusuttoMame : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
