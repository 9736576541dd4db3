/*
 * Base fruit component on an object with a CircleCollider2D: Start caches the transform and
 * SpriteRenderer, and Eated hides the object and sets Eating.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class ActorFruit : MonoBehaviour
{
    public bool Eating;
    public Transform myTransform { get; protected set; }
    public Cell cell;

    public bool hasBarrier;
    /// <summary>每个果实特有的标记.</summary>
    public FruitName fruitName;
    protected SpriteRenderer m_SpriteRenderer;
    /// <summary>特殊状态存储</summary>
    public FruitSpecial fruitSpecial;

    /// <summary>
    /// Subclasses call this first so m_SpriteRenderer is set.
    /// </summary>
    protected virtual void Start()
    {
        myTransform = transform;
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
    }

    protected virtual void OnDestroy()
    {

    }

    public virtual void Eated()
    {
		gameObject.SetActive(false);
		Eating = true;
    }
}
