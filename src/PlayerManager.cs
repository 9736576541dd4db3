/*
 * Tracks the player's Pacman for one battle: its step budget per turn, selected items, and what
 * was eaten, checked against the current stage's mission conditions. OnJoinBattle resets the
 * counters, and CreatePacman builds and places the model. Each turn runs BeginTurn, then Process
 * for each step until FinishedTurn, then EndTurn. Steps left are m_MaxProcess minus m_CurProcess;
 * CalculatorStepLeft recomputes this and fires OnPacmanStepUpdate. Cookie and fruit counts share
 * the otherEated dictionary, while special fruits are kept as flags.
 */
using System;
using System.Collections.Generic;
using Mogo.Util;
using UnityEngine;

public class PlayerManager : BasePlayerManager
{
    /// <summary>
    /// Raised after every recompute of stepLeft; it passes no arguments, so listeners read stepLeft
    /// themselves.
    /// </summary>
    public System.Action OnPacmanStepUpdate;

    public EntityPacman pacman { get; protected set; }

    public int stepLeft { get; protected set; }
    public int curMission { get; protected set; }
    public int ghostEated { get; set; }
    /// <summary>
    /// Counts keyed by FruitName, including Cookie and PowerCookie; a missing key reads as zero
    /// everywhere below.
    /// </summary>
    public Dictionary<FruitName, int> otherEated { get; set; }
    /// <summary>
    /// One-time flags; IsGameClear counts each as 1 when set and 0 otherwise.
    /// </summary>
    public bool eatWrappingFruit;
    public bool eatMouseFruit;
    public bool eatCounttingFruit;
    public bool eatInvisibleFruit;

    /// <summary>
    /// Created lazily by ShowNextStepAllEnemy and dropped by ExitBattle.
    /// </summary>
    private EnenyMarkReview m_EnenyMarkReview;
    private int m_CurProcess;
    private int m_MaxProcess;
    /// <summary>
    /// Extra steps granted this turn by MeringueCookie, taken back out of m_MaxProcess at EndTurn.
    /// </summary>
    private int m_MeringueCookieCount;
    /// <summary>
    /// Item waiting to take effect; BattleItem.None when nothing is selected.
    /// </summary>
    private BattleItem m_ItemUse;

    /// <summary>
    /// Dispose removes both subscriptions made here.
    /// </summary>
    public PlayerManager()
    {
        otherEated = new Dictionary<FruitName, int>();
        InputManager.OnTouch += OnTouch;
        EventDispatcher.AddEventListener<BattleItem>("UseBattleItem", UseItem);
    }

    public override void Dispose()
    {
        base.Dispose();

        if (pacman != null)
        {
            pacman.Dispose();
        }

        InputManager.OnTouch -= OnTouch;
        EventDispatcher.RemoveEventListener<BattleItem>("UseBattleItem", UseItem);
    }

    /// <summary>
    /// Re-broadcasts only the hit point, as an OnTouch event carrying a Vector2.
    /// </summary>
    void OnTouch(RaycastHit2D hit)
    {
        EventDispatcher.TriggerEvent<Vector2>("OnTouch", hit.point);
    }

    void UseItem(BattleItem item)
    {
        // BarrierJelly and GummyCandy are only recorded as selected, with UI or animation, and
        // take effect later. MeringueCookie applies at once and gives three extra steps this turn.
        // Example: with max 1 and cur 0, stepLeft becomes 4.
        switch (item)
        {
            case BattleItem.BarrierJelly:

                m_ItemUse = item;
                GameManager.Instance.uiManager.ShowUseBarrierJellyItem(GamePlayUI.Instance.transform.root, null);
                break;
            case BattleItem.GummyCandy:

                m_ItemUse = item;
                pacman.PlayAction(PacmanAnim.GummyCandy);
                EventDispatcher.TriggerEvent("GummyCandy_Disable");
                break;
            case BattleItem.MeringueCookie:
                
                // Both counters rise by 3 so that EndTurn can subtract exactly what the cookies
                // added.
                m_MaxProcess += 3;
                m_MeringueCookieCount += 3;
                CalculatorStepLeft();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resets all per-battle state; stepLeft starts at 1, which matches max 1 and cur 0.
    /// </summary>
    public void OnJoinBattle(int level)
    {
        curMission = level;
        stepLeft = 1;
        m_CurProcess = 0;
        m_MaxProcess = 1;
        m_MeringueCookieCount = 0;

        eatWrappingFruit = false;
        eatMouseFruit = false;
        eatCounttingFruit = false;
        eatInvisibleFruit = false;
        ghostEated = 0;
        otherEated.Clear();
        m_ItemUse = BattleItem.None;
    }

    /// <summary>
    /// Unlike Dispose, this keeps the event subscriptions, so the manager can serve the next
    /// battle.
    /// </summary>
    public void ExitBattle()
    {
        if (pacman != null)
        {
            pacman.Dispose();
            pacman = null;
        }

        m_EnenyMarkReview = null;
    }

    /// <summary>
    /// Placement runs inside the CreateModel callback, after the model exists; finished is called
    /// before the step HUD is created.
    /// </summary>
    public void CreatePacman(Action finished)
    {
        pacman = new EntityPacman();
        pacman.CreateModel(() =>
        {
            pacman.Transform.SetParent(GameManager.Instance.battleManager.mapManager.root);
            Cell cell = GameManager.Instance.battleManager.mapManager.GetPacmanPos();
            pacman.SetPos(GameManager.Instance.battleManager.mapManager.GetPosByCell(cell));
            pacman.Travel(cell);
            finished();

            //Create Pacman Step
            HUDManagerUI.Instance.CreatePacmanStep(pacman);
        });
    }

    /// <summary>
    /// A lasting extra step; unlike a cookie step, EndTurn does not take it back.
    /// </summary>
    public void IncreaseMaxProcess()
    {
        HUDManagerUI.Instance.CreatePacmanStepUp(pacman, 1);
        m_MaxProcess++;
        CalculatorStepLeft();
    }

    /// <summary>
    /// Counts one step taken. FinishedTurn turns true once the steps reach the maximum.
    /// </summary>
    public void Process()
    {
        m_CurProcess++;
        CalculatorStepLeft();
    }

    /// <summary>
    /// The step count resets first, then power-cookie turns tick down, then cookie bonuses are
    /// removed before OnPlayerTurnEnd fires. stepLeft is not recomputed here; BeginTurn does that.
    /// Example: a maximum of 1 raised to 4 by one cookie goes back to 1.
    /// </summary>
    public override void EndTurn()
    {
        base.EndTurn();

        m_CurProcess = 0;

        CheckIjikeGhost();

        if (m_MeringueCookieCount > 0)
        {
            m_MaxProcess -= m_MeringueCookieCount;
            m_MeringueCookieCount = 0;
        }
        EventDispatcher.TriggerEvent("OnPlayerTurnEnd");
    }

    public override bool FinishedTurn()
    {
        // Uses >= so a count that passes the maximum still finishes the turn.
        if (m_CurProcess >= m_MaxProcess)
        {
            return true;
        }

        return false;
    }

    public void BeginTurn()
    {
        CalculatorStepLeft();
    }

    /// <summary>
    /// Counts the power-cookie effect down once per turn. On the step from 1 to 0 it reverts every
    /// ghost and the Pacman. At zero nothing happens. pacman must be non-null.
    /// </summary>
    public void CheckIjikeGhost()
    {
        if (pacman.powerCookieTurnLeft > 0)
        {
            pacman.powerCookieTurnLeft--;

            if (pacman.powerCookieTurnLeft == 0)
            {
                GameManager.Instance.battleManager.enemyManager.DeIjikeAllGhost();
                pacman.DePowerCookie();
            }
        }
    }

    /// <summary>
    /// Clears the selection; for BarrierJelly it also hides that item's UI if it is still present.
    /// </summary>
    public void UsedItem()
    {
        if (m_ItemUse == BattleItem.BarrierJelly)
        {
            if (GameManager.Instance.uiManager.container.useBarrierJellyItemUI != null)
            {
                GameManager.Instance.uiManager.container.useBarrierJellyItemUI.Hide();
            }
        }

        m_ItemUse = BattleItem.None;
    }

    public BattleItem GetItemSelected()
    {
        return m_ItemUse;
    }

    public void HideMarkEnemy()
    {
        if (m_EnenyMarkReview != null)
        {
            m_EnenyMarkReview.HideMark();
        }
    }

    /// <summary>
    /// A stage with no conditions passes. Otherwise this fails as soon as any Ghost condition asks
    /// for more than ghostEated.
    /// </summary>
    public bool CheckConditionEatGhost()
    {
        StageContainer stage = GetCurStagePlaying();
        if (stage.ConditionContainer == null)
        {
            return true;
        }

        for (int i = 0; i < stage.ConditionContainer.Length; i++)
        {
            MissionConditionContainer condition = stage.ConditionContainer[i];
            if (condition.GetMissionType() == MissionConditionType.Ghost)
            {
                if (ghostEated < condition.Amount)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Every condition must be met. Flag-based types count as 1 or 0. Fruit counts distinct fruit
    /// kinds eaten, not their totals. Example: 2 cherries and 1 orange give a Fruit amount of 2.
    /// </summary>
    public bool IsGameClear()
    {
        StageContainer stage = GetCurStagePlaying();
        if (stage.ConditionContainer == null)
        {
            return true;
        }
        int amount = 0;
        for (int i = 0; i < stage.ConditionContainer.Length; i++)
        {
            MissionConditionContainer condition = stage.ConditionContainer[i];
            switch (condition.GetMissionType())
            {
                case MissionConditionType.Banana:
                    amount = eatInvisibleFruit ? 1 : 0;
                    break;
                case MissionConditionType.Cookie:
                    // TryGetValue sets amount to 0 when no cookie was ever eaten.
                    otherEated.TryGetValue(FruitName.Cookie, out amount);
                    break;
                case MissionConditionType.Fruit:
                    amount = GetFruitEat().Count;
                    break;
                case MissionConditionType.Ghost:
                    amount = ghostEated;
                    break;
                case MissionConditionType.Gift:
                    amount = eatWrappingFruit ? 1 : 0;
                    break;
                case MissionConditionType.Melon:
                    amount = eatCounttingFruit ? 1 : 0;
                    break;
                case MissionConditionType.MouseFruit:
                    amount = eatMouseFruit ? 1 : 0;
                    break;
                case MissionConditionType.PowerCookie:
                    otherEated.TryGetValue(FruitName.PowerCookie, out amount);
                    break;
                default:
                    break;
            }
            if (amount < condition.Amount)
            {
                return false;
            }
        }
        return true;
    }

    public void DeGummyCandy()
    {
        m_ItemUse = BattleItem.None;
        pacman.PlayAction(PacmanAnim.DeGummyCandy);
        EventDispatcher.TriggerEvent("GummyCandy_Enable");
    }

    /// <summary>
    /// Adds to the running total and creates the entry on the first eat.
    /// </summary>
    public void AddCookieEat(int count)
    {
        int amount = 0;
        otherEated.TryGetValue(FruitName.Cookie, out amount);
        otherEated[FruitName.Cookie] = amount + count;
    }

    public void AddPowerCookieEat(int count)
    {
        int amount = 0;
        otherEated.TryGetValue(FruitName.PowerCookie, out amount);
        otherEated[FruitName.PowerCookie] = amount + count;
    }

    public void AddFruitEat(FruitName name, int count)
    {
        int amount = 0;
        otherEated.TryGetValue(name, out amount);
        otherEated[name] = amount + count;
    }

    public StageContainer GetCurStagePlaying()
    {
        return GameManager.Instance.dataInfoManager.gameConfigData.GetStage(curMission);
    }

    public int GetCookieEat()
    {
        int amount = 0;
        otherEated.TryGetValue(FruitName.Cookie, out amount);
        return amount;
    }

    public int GetPowerCookieEat()
    {
        int amount = 0;
        otherEated.TryGetValue(FruitName.PowerCookie, out amount);
        return amount;
    }

    public int GetFruitEat(FruitName name)
    {
        int amount = 0;
        otherEated.TryGetValue(name, out amount);
        return amount;
    }

    /// <summary>
    /// Lists each fruit kind that has an entry in GameManager.Instance.playerManager's otherEated,
    /// once per kind; Cookie and PowerCookie are left out.
    /// </summary>
    public List<FruitName> GetFruitEat()
    {
        List<FruitName> fruitEats = new List<FruitName>();
        foreach (var other in GameManager.Instance.playerManager.otherEated)
        {
            if (other.Key == FruitName.Banana
                || other.Key == FruitName.Cherry
                || other.Key == FruitName.Melon
                || other.Key == FruitName.Mouse
                || other.Key == FruitName.Orange
                || other.Key == FruitName.Strawberry)
            {
                fruitEats.Add(other.Key);
            }
        }

        return fruitEats;
    }

    /// <summary>
    /// Returns the fruits still needed to unlock the floor after floorUnlock, never below 0.
    /// Returns null when floorUnlock is at or past the last floor. Example: with 5 floors,
    /// floorUnlock 2, floor 3 requiring 30 and fruitCount 12, the result is 18.
    /// </summary>
    public int? GetFruitLeftOpenNextFloor()
    {
        DataInfoManager dataManager = GameManager.Instance.dataInfoManager;
        int currentFloor = dataManager.playerData.floorUnlock;
        FloorContainer[] floors = dataManager.gameConfigData.FloorContainer;
        if(currentFloor < floors.Length - 1)
        {
            int requireFruit = floors[currentFloor + 1].NumberOfRequiredFruits;

            int fruitLeft = requireFruit - dataManager.playerData.fruitCount;
            fruitLeft = Mathf.Max(fruitLeft, 0);

            return fruitLeft;
        }
        return null;
    }

    void CalculatorStepLeft()
    {
        stepLeft = m_MaxProcess - m_CurProcess;

        if (OnPacmanStepUpdate != null)
        {
            OnPacmanStepUpdate();
        }
    }

    /// <summary>
    /// Collects each ghost's next cell from the enemy manager's queue and marks all of them in one
    /// ShowMark call.
    /// </summary>
    void ShowNextStepAllEnemy()
    {
        Queue<ProcessGhostHandler> enemys = GameManager.Instance.battleManager.enemyManager.GetAllProcess();

        if (m_EnenyMarkReview == null)
        {
            m_EnenyMarkReview = new EnenyMarkReview();
        }

        List<Cell> cells = new List<Cell>();
        foreach (ProcessGhostHandler e in enemys)
        {
            cells.Add(e.nextCell);
        }
        m_EnenyMarkReview.ShowMark(cells);
    }
}
