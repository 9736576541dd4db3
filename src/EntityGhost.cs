/*
 * A ghost character. CreateModel picks the prefab by colour, falling back to blue, and once it
 * loads sets the actor, GameObject, Transform, tag and animator before calling finished. It adds
 * entering and leaving IJIKE, a death that hides the ghost and sets a three-turn counter, and a
 * revival that restores it to idle.
 */
using System;
using AI.BehaviorTree;
using UnityEngine;
using MidaNex.FSM;

public class EntityGhost: EntityCharacter
{
    public int indexChaseFruit = -1;
    /// <summary>
    /// Set to 3 by Die and cleared to 0 by Revive.
    /// </summary>
    public int DieLeftTurn = 0;

    public EntityGhost(CharacterType type) : base(type)
    {
    }

    public override void CreateModel(Action finished)
    {
        base.CreateModel(finished);

        string path = "Prefabs/Ghosts/BlueGhost";
        if (characterType == CharacterType.GreenGhost)
        {
            path = "Prefabs/Ghosts/GreenGhost";
        }
        if (characterType == CharacterType.PinkGhost)
        {
            path = "Prefabs/Ghosts/PinkGhost";
        }
        if (characterType == CharacterType.PurpleGhost)
        {
            path = "Prefabs/Ghosts/PurpleGhost";
        }

        LoaderHelper.CreateObject(path, (go) =>
        {
            ActorGhost actorGhost = go.AddComponent<ActorGhost>();
            actorGhost.SetEntity(this);
            actor = actorGhost;
            GameObject = go;
            Transform = go.transform;
            go.tag = "Ghost";

            animator = go.GetComponent<Animator>();
            finished();
        });
    }

    public virtual void Ijike()
    {
        ChangeMotionState(MotionState.IJIKE);
    }

    public virtual void DeIjike()
    {
        ChangeMotionState(MotionState.IDLE);
    }

    public override void Die()
    {
        base.Die();
        DieLeftTurn = 3;
        HUDManagerUI.Instance.HideGhostIjikeStep(this);
    }

    public virtual void Revive()
    {
        DieLeftTurn = 0;
        // The object is reactivated first, because StateDie hid it and StateIdle.Enter skips its
        // setup on an inactive object. Child 0 is shown directly, since no Idle action is played
        // here.
        GameObject.SetActive(true);
        ChangeMotionState(MotionState.IDLE);
        actor.transform.GetChild(0).gameObject.SetActive(true);
    }
}
