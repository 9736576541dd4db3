/*
 * Marker component that only requires a CircleCollider2D; it holds no logic.
 */
using UnityEngine;

[RequireComponent(typeof (CircleCollider2D))]
public class ActorItemBarrierJelly : MonoBehaviour{
	public ActorItemBarrierJelly(){
	}
}
