/*
 * Player character that reacts to what it touches and decides win or loss after each move.
 * Collisions with fruits, mouse fruits and ghosts raise events through EventDispatcher and play
 * effects. A power cookie gives three turns in which touching a ghost kills the ghost instead of
 * the pacman. After every finished move it checks the goal cell against the clear condition, then
 * whether any neighbouring cell is still reachable, and otherwise ends the game. The power and
 * gummy-candy state read here is shared with the player manager and the enemy manager.
 */
using System;
using Mogo.Util;
using UnityEngine;

public class EntityPacman : EntityCharacter
{
    /// <summary>
    /// Turns of power cookie left; it is set to 3 on eating one, and OnColliderGhost treats 0 as
    /// unpowered.
    /// </summary>
    private int _powerCookieTurnLeft;

    public int powerCookieTurnLeft
    {
        get { return _powerCookieTurnLeft; }
        set
        {
            _powerCookieTurnLeft = value;
        }
    }

    public EntityPacman() : base(CharacterType.Pacman)
    {
    }

    public override void CreateModel(Action finished)
    {
        base.CreateModel(finished);
        string path = "Prefabs/Pacman";
        LoaderHelper.CreateObject(path, go =>
        {
            ActorPacman actorPacman = go.AddComponent<ActorPacman>();
            actorPacman.SetEntity(this);
            actor = actorPacman;
            GameObject = go;
            Transform = go.transform;
            go.tag = "Pacman";
            animator = go.GetComponent<Animator>();
            finished();
            // Each eat effect is played once at the spawn point right after the model is ready,
            // using the same paths the eat handlers play later.
            EffectManager.Play("Prefabs/Effect/FX_EatCookie", null, go.transform.position, false, true);
            EffectManager.Play("Prefabs/Effect/FX_EatPowerCookie", null, go.transform.position, false, true);
            EffectManager.Play("Prefabs/Effect/FX_EatFruit", null, go.transform.position, false, true);
            EffectManager.Play("Prefabs/Effect/FX_EatGhost", null, go.transform.position, false, true);
        });
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    public virtual void OnColliderFruit(GameObject go)
    {
        ActorFruit actorFruit = go.GetComponent<ActorFruit>();
        if (actorFruit != null)
        {
            switch (actorFruit.fruitName)
            {
                case FruitName.Cookie:
                    EntityNusuttoMame ghost = GameManager.Instance.battleManager.enemyManager.nusuttoMame;
                    Cell cell;
                    // A cookie on the cell the NusuttoMame is acting on, or will act on at the
                    // next step, is left uneaten and uncounted, since the return also skips Eated.
                    if (ghost != null && ghost.IsStepWillProcess(out cell) && cell.IsSame(actorFruit.cell))
                        return;
                    GameManager.Instance.playerManager.IncreaseMaxProcess();
                    EventDispatcher.TriggerEvent("OnEatCookie");
                    EffectManager.Play("Prefabs/Effect/FX_EatCookie", null, go.transform.position);
                    break;
                case FruitName.PowerCookie:
                    OnPacmanEatPowerCookie();
                    EventDispatcher.TriggerEvent("OnEatPowerCookie");
                    EffectManager.Play("Prefabs/Effect/FX_EatPowerCookie", null, go.transform.position);
                    break;
                // A gift raises no event or effect, but it is still marked eaten below.
                case FruitName.Gift:
                    break;
                default:
                    // Other fruits pass their name and special to the EatFruit listeners.
                    EventDispatcher.TriggerEvent("EatFruit", actorFruit.fruitName, actorFruit.fruitSpecial);
                    EffectManager.Play("Prefabs/Effect/FX_EatFruit", null, go.transform.position);
                    break;
            }
            actorFruit.Eated();
        }
    }

    public virtual void OnColliderMouseFruit(GameObject go)
    {
        ActorMouseFruit actorFruit = go.GetComponent<ActorMouseFruit>();
        // Mouse fruits report FruitSpecial.Mouse as their special.
        EventDispatcher.TriggerEvent("EatFruit", actorFruit.fruitName, FruitSpecial.Mouse);
        actorFruit.Eated();
    }

    public virtual void OnColliderGhost(GameObject go)
    {
        if (powerCookieTurnLeft == 0)
        {
            // Without power, a selected gummy candy absorbs the hit through DeGummyCandy; only
            // without it does the game end with ColliderGhost.
            if (GameManager.Instance.playerManager.GetItemSelected() == BattleItem.GummyCandy)
            {
                GameManager.Instance.playerManager.DeGummyCandy();
            }
            else
            {
                //Game over
                EventDispatcher.TriggerEvent("OnGameOver", GameOverStatus.ColliderGhost);
                Die();
            }
        }
        else
        {
            go.GetComponent<ActorGhost>().GetEntity().Die();
            EventDispatcher.TriggerEvent("OnEatGhost");
            EffectManager.Play("Prefabs/Effect/FX_EatGhost", null, go.transform.position);
        }
    }

    public override void Travel(Cell cell)
    {
        base.Travel(cell);
    }

    public override void FinishedMove()
    {
        // The event fires before the base handling and before the goal and dead-end checks below.
        EventDispatcher.TriggerEvent("PacmanFinishedMove");
        base.FinishedMove();
        // Reaching the goal ends the game either way: a win if the clear condition holds,
        // otherwise death with GameOverStatus.Condition.
        if (lastCell.IsSame(GameManager.Instance.battleManager.mapManager.GetGoal()))
        {
            if (!GameManager.Instance.playerManager.IsGameClear())
            {
                Die();
                EventDispatcher.TriggerEvent("OnGameOver", GameOverStatus.Condition);
            }
            else
            {
                //Win
                EventDispatcher.TriggerEvent("OnWin");
                Transform.rotation = Quaternion.identity;
                PlayAction((int)MotionTypeBaseEntityCharacter.Win);
                EffectManager.Play("Prefabs/Effect/FX_GoalGlow", null, Transform.position);
            }
        }
        else if (!HasNextRoad())
        {
            //Game over
            Die();
            EventDispatcher.TriggerEvent("OnGameOver", GameOverStatus.NoWay);
        }
        // The camera pans after every move, including moves that end the game.
        PanCamera.Instance.AutoPan();
    }

    public bool HasNextRoad()
    {
        MapManager map = GameManager.Instance.battleManager.mapManager;
        Cell cellA = lastCell;
        // Scans the eight cells around lastCell; from (2, 3) that is rows 1 to 3 and columns 2 to
        // 4, minus (2, 3) itself.
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                if (i == 0 && j == 0)
                    continue;
                int r = cellA.r + i;
                int c = cellA.c + j;
                if (map.IsInMap(r, c))
                {
                    Cell cellB = new Cell(r, c);
                    if (map.IsCellCanMove(cellA, cellB))
                    {
                        // Ghost cells count as blocked only when the pacman has no power turns and
                        // no gummy candy selected.
                        if (powerCookieTurnLeft <= 0 && GameManager.Instance.playerManager.GetItemSelected() != BattleItem.GummyCandy &&
                            map.IsCellContantGhost(cellB))
                            continue;
                        // The first movable, allowed and untraveled neighbour returns true. If
                        // there is none the result is false, which FinishedMove turns into a NoWay
                        // game over.
                        if (IsCellTraveled(cellB, cellA) == false)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public virtual void PowerCookie()
    {
        if (currentMotionState == MidaNex.FSM.MotionState.DEAD)
            return;
        PlayAction((int)MotionTypeBaseEntityCharacter.Power);
        EventDispatcher.TriggerEvent("GummyCandy_Disable");
    }

    public virtual void DePowerCookie()
    {
        if (currentMotionState == MidaNex.FSM.MotionState.DEAD)
            return;
        // When power runs out, the eat-ghost condition is checked. Failing it ends the game with
        // Condition; passing it restores the normal or gummy animation and re-enables the gummy
        // candy.
        if (!GameManager.Instance.playerManager.CheckConditionEatGhost())
        {
            //Die
            Die();
            EventDispatcher.TriggerEvent("OnGameOver", GameOverStatus.Condition);
        }
        else
        {
            if (GameManager.Instance.playerManager.GetItemSelected() == BattleItem.GummyCandy)
                PlayAction((int)MotionTypeBaseEntityCharacter.UnPower);
            else
                PlayAction((int)MotionTypeBaseEntityCharacter.DEFAULT);
            EventDispatcher.TriggerEvent("GummyCandy_Enable");
        }
    }

    void OnPacmanEatPowerCookie()
    {
        // Eating another power cookie resets the count to 3 rather than adding to it.
        powerCookieTurnLeft = 3;
        GameManager.Instance.battleManager.enemyManager.IjikeAllGhost();
        PowerCookie();
        GameManager.Instance.uiManager.ShowPowerCookieTime(GamePlayUI.Instance.transform.GetChild(0), null);
    }

    public void StopAnimation()
    {
        // Freezes the pacman on a still sprite by disabling the animator, using the gummy sprite
        // when gummy candy is selected. ReplayAnimation turns the animator back on.
        if (GameObject!=null)
        {
            animator.enabled = false;
            Sprite sprite = SpriteConstant.Instance.DefaultPacman;
            if (GameManager.Instance.playerManager.GetItemSelected() == BattleItem.GummyCandy)
                sprite = SpriteConstant.Instance.DefaultPacmanGummy;
            GameObject.GetComponent<SpriteRenderer>().sprite = sprite;
        }
    }

    public void ReplayAnimation()
    {
        if (GameObject != null && animator.enabled==false)
        {
            animator.enabled = true;
        }
    }

    public override void Die()
    {
        base.Die();
    }
}
