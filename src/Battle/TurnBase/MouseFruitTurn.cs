/*
 * Moves every mouse fruit in the scene one step, one fruit after another. Enter queues each object
 * tagged MouseFruit. Process starts the next fruit's move and waits for its finish callback before
 * dequeuing another. When the queue runs dry, play passes to the enemy turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Battle.TurnBase
{
    /// <summary>
    /// 老鼠果实回合
    /// </summary>
    public class MouseFruitTurn : BaseTurn
    {
        private Queue<ActorMouseFruit> m_MouseFruits;
        private ActorMouseFruit m_CurMouseFruitHandle;
        

        public MouseFruitTurn(TurnBaseBattleSystem turnBaseBattleSystem)
            : base(turnBaseBattleSystem)
        {
            m_MouseFruits = new Queue<ActorMouseFruit>();
        }

        public override void AddListeners()
        {
        }

        public override void RemoveListeners()
        {
        }

        public override void Enter(params object[] args)
        {
            base.Enter(args);
            // The queue is rebuilt on every Enter, so it reflects the fruits present in the scene
            // at the start of this turn.
            m_MouseFruits.Clear();
            GameObject[] gos = GameObject.FindGameObjectsWithTag("MouseFruit");
            foreach (var go in gos)
            {
                m_MouseFruits.Enqueue(go.GetComponent<ActorMouseFruit>());
            }
            Process();
        }

        private void Process()
        {
            // An empty queue ends the chain and hands the turn to the enemies, including on a level
            // with no mouse fruit.
            if (m_MouseFruits.Count == 0) { m_PlayingState.ChangeTurnType(TurnType.Enemy); return; }
            m_CurMouseFruitHandle = m_MouseFruits.Dequeue();
            // The next cell is chosen from the fruit's lastCell and previousCell.
            var nextCell = StrategyHandler.GetRandomNexCellForMouseFruit(m_CurMouseFruitHandle.GetEntity().lastCell, m_CurMouseFruitHandle.GetEntity().previousCell, m_CurMouseFruitHandle.GetEntity());
            m_CurMouseFruitHandle.GetEntity().OnFinishedMove += OnFruitFinishedMove;
            m_CurMouseFruitHandle.GetEntity().MoveToCell(nextCell);
        }

        private void OnFruitFinishedMove(EntityCharacter character)
        {
            // Unsubscribing before Process stops a later move of this same fruit from calling
            // Process again.
            m_CurMouseFruitHandle.GetEntity().OnFinishedMove -= OnFruitFinishedMove;
            Process();
        }
    }
}
