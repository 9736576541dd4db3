/*
 * Base for game entities, holding the scene object and transform plus shared lifecycle hooks that
 * subclasses override. Show, Hide, SetPos and SetLookAt act on GameObject or Transform directly,
 * so they need a created model.
 */
using System;
using UnityEngine;

public class EntityParent
{
    public Action<bool> OnChangedShow;

    public Transform Transform
    {
        get;
        set;
    }
    public GameObject GameObject
    {
        get;
        set;
    }

    public Vector3 Position
    {
        get
        {
            // Before a model exists, or after Dispose, Position reads as the origin.
            if (Transform == null)
                return Vector3.zero;
            return Transform.position;
        }
    }

    public Vector3 HomePosition
    {
        get;
        protected set;
    }

    public int ID
    {
        get;
        set;
    }

    public string name
    {
        get;
        set;
    }

    public ActorParent actor
    {
        get;
        set;
    }

    public bool created
    {
        get;
        protected set;
    }

    public bool IsActive
    {
        get;
        protected set;
    }

    public EntityParent()
    {
    }

    public virtual void Dispose()
    {
        // OnLeaveWorld runs before the object is destroyed and the references are cleared, so
        // overrides can still reach them.
        OnLeaveWorld();
        if (GameObject != null)
            GameObject.Destroy(GameObject);
        GameObject = null;
        Transform = null;
    }

    public virtual void OnDestroyModel()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void CreateModel(Action finished = null)
    {
    }

    public virtual void CreateDeafaultModel()
    {
    }

    public virtual void OnEnterWorld()
    {
    }

    public virtual void OnLeaveWorld()
    {
    }

    public virtual void Show()
    {
        GameObject.SetActive(true);
        IsActive = true;
        // Listeners get true on Show and false on Hide, after IsActive is updated.
        if (OnChangedShow != null)
            OnChangedShow(true);
    }

    public virtual void Hide()
    {
        GameObject.SetActive(false);
        IsActive = false;
        if (OnChangedShow != null)
            OnChangedShow(false);
    }

    public virtual void SetPos(Vector3 pos)
    {
        GameObject.transform.position = pos;
    }

    public virtual void SetHomePos(Vector3 pos)
    {
        SetPos(pos);
        HomePosition = pos;
    }

    public virtual void SetLookAt(Vector3 pos)
    {
        // Flattening the target to the entity's own height keeps the turn horizontal.
        pos.y = Position.y;
        Transform.LookAt(pos);
    }

    protected virtual void OnFinishedCreateCharaterModel()
    {
        // OnEnterWorld runs before created is set, so created still reads false during it.
        OnEnterWorld();
        created = true;
    }
}
