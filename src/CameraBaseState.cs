/*
 * Base for camera states: Enter and Exit tie listener registration to the time the state is
 * active, and Update runs each frame. CheckCondition returns true by default, so a state that does
 * not override it is always eligible.
 */
using UnityEngine;
using Mogo.Util;

public class CameraBaseState : IEventManager
{
    protected PanCamera m_Camera;

    public CameraBaseState(PanCamera camera)
    {
        m_Camera = camera;
    }

    public virtual void Enter(params object[] args)
    {
        AddListeners();
    }

    public virtual void Exit()
    {
        RemoveListeners();
    }

    public virtual void Update()
    {
    }

    public virtual void AddListeners()
    {
    }

    public virtual void RemoveListeners()
    {
    }

    public virtual bool CheckCondition()
    {
        return true;
    }
}
