/*
 * A target-selection overlay for the barrier jelly item. Show collects targets that have no
 * barrier: active fruits, the mouse fruit actor, and wrapping fruits. It raises their sprites to
 * sorting order 1006 and puts an arrow above each. Hide puts the sorting orders back to 6 and
 * destroys the arrows. Hide depends on map and on the lists that Show creates, so Show must run
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

public class UseBarrierJellyItemUI : UIBase
{
		public GameObject arrowTemplate;
		MapManager map;
		List<GameObject> listObject;
		List<GameObject> listArrow;
		public Vector3 offsetArrow = new Vector3 (0.4f, 0.4f, 0);

		public override void Show ()
		{
				base.Show ();
				map = GameManager.Instance.battleManager.mapManager;
				listObject = new List<GameObject> ();
				listArrow = new List<GameObject> ();
				foreach (var fruit in map.fruitObjects) {
						// Fruits keyed by cell. Those already holding a barrier are not offered as
						// targets.
						if (fruit.Value.activeInHierarchy && !map.IsCellContantBarrierJelly (fruit.Key)) {
								listObject.Add (fruit.Value);
						}
				}

				foreach (var go in listObject) {
						go.GetComponent<SpriteRenderer> ().sortingOrder = 1006;
						GameObject arrow = GameObject.Instantiate (arrowTemplate);
						arrow.transform.SetParent (map.root, false);
						// The arrow sits at a fixed world offset from its target.
						arrow.transform.position = go.transform.position + offsetArrow;
						listArrow.Add (arrow);
				}

				if (map.actorMouseFruit != null && map.actorMouseFruit.gameObject.activeInHierarchy && !map.actorMouseFruit.hasBarrier) {
						map.actorMouseFruit.gameObject.GetComponent<SpriteRenderer> ().sortingOrder = 1006;
						GameObject arrow = GameObject.Instantiate (arrowTemplate);
						arrow.transform.SetParent (map.root, false);
						arrow.transform.position = map.actorMouseFruit.gameObject.transform.position + offsetArrow;
						listArrow.Add (arrow);
				}

				var wrappings = FindObjectsOfType<ActorWrappingFruit> ();
				if (wrappings != null && wrappings.Length > 0) {
						foreach (var wrap in wrappings) {
								if (wrap.gameObject.activeInHierarchy && !wrap.hasBarrier) {
										wrap.gameObject.GetComponent<SpriteRenderer> ().sortingOrder = 1006;
										GameObject arrow = GameObject.Instantiate (arrowTemplate);
										arrow.transform.SetParent (map.root, false);
										arrow.transform.position = wrap.transform.position + offsetArrow;
										listArrow.Add (arrow);
								}
						}
				}

		}


		public override void Hide ()
		{
				base.Hide ();

				foreach (var go in listObject) {
						// Only the fruits raised in Show are reset here. Each of them returns to
						// 6.
						go.GetComponent<SpriteRenderer> ().sortingOrder = 6;
				}

				foreach (var go in listArrow) {
						GameObject.Destroy (go);
				}

				if (map.actorMouseFruit != null && map.actorMouseFruit.gameObject.activeInHierarchy) {
						map.actorMouseFruit.gameObject.GetComponent<SpriteRenderer> ().sortingOrder = 6;
				}

				// Rescans the scene instead of reusing what Show found. By default this finds only
				// active objects, and every wrapping fruit found is reset, including those that
				// already had a barrier.
				var wrappings = FindObjectsOfType<ActorWrappingFruit> ();
				if (wrappings != null && wrappings.Length > 0) {
						foreach (var wrap in wrappings) {
								wrap.gameObject.GetComponent<SpriteRenderer> ().sortingOrder = 6;
						}
				}
		}

}
