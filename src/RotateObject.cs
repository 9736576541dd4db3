/*
 * Spins a UI element around its z axis every frame when Open is set. If Open is not set, the
 * object is deactivated in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotateObject : MonoBehaviour {

    public float speed = 5f;
    public bool Open;

    private RectTransform rect;

    void Start()
    {

        if (Open == false)
        {
            this.gameObject.SetActive(false);
        }

        rect = this.GetComponent<RectTransform>();
    }

    void Update()
    {
        // The negative sign turns it clockwise, and scaling by deltaTime makes speed degrees per
        // second. For example, 5 gives a full turn in 72 s.
        rect.Rotate(0, 0, -speed * Time.deltaTime);
    }
}
