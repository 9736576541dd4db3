/*
 * Base for battle states: Enter registers listeners and Exit removes them, and Update and both
 * listener hooks are empty, left for subclasses to override.
 */
using UnityEngine;

public class BaseBattleState : IEventManager
{
	public BaseBattleState ()
	{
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
}
