/*
 * Adds animated press feedback to a UI button at startup: the Button's transition is switched to
 * animation, and an Animator using a controller loaded from Resources is attached to the same
 * object.
 */
using UnityEngine;

public class CommonButton : MonoBehaviour {

    private const string animatorPath = "Animator/ButtonCommon/ButtonAnimation";

    private UnityEngine.UI.Button button;

    private void Start()
    {
        button = this.GetComponent<UnityEngine.UI.Button>();
        button.transition = UnityEngine.UI.Selectable.Transition.Animation;

        // The Animator is added in Start, so it happens once per object, and the object must
        // already carry a Button or the line above throws.
        Animator animator = this.gameObject.AddComponent<Animator>();
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(animatorPath);
    }
}
