/*
 * A fruit that, once eaten, waits for the pacman to finish two moves, then enables its animator,
 * and after one second hides itself and releases its contents. SetContainID decides those
 * contents: an id above -1 names a fruit and loads that fruit's open-gift object, and any other id
 * spawns a ghost instead. A contained fruit is revealed by briefly showing the open-gift object
 * and is then eaten. A spawned ghost is frozen through a drop animation and then returned to its
 * idle or IJIKE animation. m_Count is the state shared between Start and the move callback.
 */
using System.Collections;
using Mogo.Util;
using UnityEngine;

public class ActorWrappingFruit : ActorFruit
{
    /// <summary>
    /// Holds the contained FruitName as an int, and any value above -1 means a fruit. It stays 0
    /// when SetContainID is never called, and 0 still counts as a fruit.
    /// </summary>
    private int m_ContainID;
    /// <summary>
    /// Set by the load callback in SetContainID and kept inactive beside this fruit until EatFruit
    /// shows it.
    /// </summary>
    private GameObject m_FruitOpen;
    private int m_Count = 2;

    protected override void Start()
    {
        base.Start();
        // Resetting here gives every instance two pacman moves to wait after Eated.
        m_Count = 2;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void Eated()
    {
        Eating = true;
        // Removal is deferred: the fruit only marks itself as eating and counts the pacman's
        // finished moves from here on.
        GameManager.Instance.playerManager.pacman.OnFinishedMove += OnPacmanFinishedMove;
    }

    void OnPacmanFinishedMove(EntityCharacter character)
    {
        // The first callback ends the move that reached this fruit, and the second one, on
        // reaching zero, starts the reveal.
        m_Count--;

        if (m_Count == 0)
        {
            GetComponent<Animator>().enabled = true;
            // Unsubscribing keeps later moves from decrementing the count past zero and calling
            // this handler again.
            GameManager.Instance.playerManager.pacman.OnFinishedMove -= OnPacmanFinishedMove;
            StartCoroutine(EatedDelay());
        }
    }

    IEnumerator EatedDelay()
    {
        // The one-second wait lets the just-enabled animator play before the object is hidden.
        yield return new WaitForSeconds(1f);

        gameObject.SetActive(false);
        // 创造一个礼物宝箱
        // 然后播放开启动画
        // spawn礼物，销毁宝箱 
        if (m_ContainID > -1)
        {
            EventDispatcher.TriggerEvent("EatFruit", FruitName.Gift, FruitSpecial.Wrapping);
            // This object is inactive by now, so the reveal coroutine is started on GameManager,
            // because Unity cannot start a coroutine on an inactive object.
            GameManager.Instance.battleManager.mapManager.CreateFruit((FruitName)m_ContainID, cell, (ActorFruit fruit) =>
            {
                //打开礼物动画 Open
                GameManager.Instance.StartCoroutine(EatFruit(fruit));
            });
        }
        else // 创造一个恶魔
        {
            GameManager.Instance.battleManager.enemyManager.CreateGhost(cell, (ghost) =>
            {
                // skipUpdate makes EntityCharacter.Update return early, so the ghost's FSM stays
                // still while the drop animation plays.
                ghost.skipUpdate = true;
                ghost.PlayAction(ActionName.Drop);
                GameManager.Instance.StartCoroutine(ResetAnim(ghost));
            });
        }
    }

    IEnumerator ResetAnim(EntityGhost ghost)
    {
        // After 0.7 s, updates resume and the animation follows the ghost's current motion state:
        // IJIKE keeps the Ijike action, and any other state goes through Idle.
        yield return new WaitForSeconds(0.7f);
        ghost.skipUpdate = false;
        ghost.PlayAction(ActionName.Idle);
        if (ghost.currentMotionState != MidaNex.FSM.MotionState.IJIKE)
        {
            ghost.Idle();
        }
        else
        {
            ghost.PlayAction(ActionName.Ijike);
        }

        yield break;
    }

    IEnumerator EatFruit(ActorFruit fruit)
    {
        // The new fruit is hidden while the open-gift object shows for 0.75 s, then they swap
        // back, and 0.5 s later the fruit is eaten with its effect and a Normal EatFruit event.
        fruit.gameObject.SetActive(false);
        m_FruitOpen.SetActive(true);
        yield return new WaitForSeconds(0.75f);
        fruit.gameObject.SetActive(true);
        m_FruitOpen.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        fruit.Eated();
        EffectManager.Play("Prefabs/Effect/FX_EatFruit", this.transform.parent, fruit.transform.position);
        EventDispatcher.TriggerEvent("EatFruit", fruit.fruitName, FruitSpecial.Normal);
    }

    public void SetContainID(int id)
    {
        m_ContainID = id;
        if (m_ContainID > -1)
        {
            string path = string.Empty;
            // Chooses the open-gift prefab from the contained fruit kind.
            switch ((FruitName)m_ContainID)
            {
                case FruitName.Banana:
                    path = "Prefabs/Gift_Animation/Gift_Banana";
                    break;
                case FruitName.Cherry:
                    path = "Prefabs/Gift_Animation/Gift_Cherry";
                    break;
                case FruitName.Melon:
                    path = "Prefabs/Gift_Animation/Gift_Mellon";
                    break;
                case FruitName.Orange:
                    path = "Prefabs/Gift_Animation/Gift_Organe";
                    break;
                case FruitName.Strawberry:
                    path = "Prefabs/Gift_Animation/Gift_Strawberry";
                    break;
                default:
                    break;
            }

            // The load is asynchronous. The callback hides the object, puts it under this fruit's
            // parent and copies this fruit's local position so it appears in the same spot.
            LoaderHelper.CreateObject(path, (go) =>
            {
                m_FruitOpen = go;
                m_FruitOpen.SetActive(false);
                m_FruitOpen.transform.SetParent(transform.parent);
                m_FruitOpen.transform.localPosition = transform.localPosition;
            });
        }
    }
}
