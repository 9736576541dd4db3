/*
 * Creates exactly one instance of each of the four battle states, all bound to the same battle
 * system, for the state manager to register.
 */
namespace Battle.TurnBase
{
    public class BattleStateSet
    {
        public BattleBeginState beginState;
        public BattlePlayingState playingState;
        public BattlePauseState pauseState;
        public BattleEndState endState;

        public BattleStateSet(TurnBaseBattleSystem turnbaseBattleSystem)
        {
            beginState = new BattleBeginState(turnbaseBattleSystem);
            playingState = new BattlePlayingState(turnbaseBattleSystem);
            pauseState = new BattlePauseState(turnbaseBattleSystem);
            endState = new BattleEndState(turnbaseBattleSystem);
        }
    }
}
