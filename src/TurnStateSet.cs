/*
 * Builds one instance of each of the five turn kinds, all sharing the given battle system;
 * TurnManager puts them into its table.
 */
using System.Runtime.CompilerServices;
using Battle.TurnBase;

public class TurnStateSet
{
    public PlayerTurn playerTurn;
	public EnemyTurn enemyTurn;
    public MouseFruitTurn mouseFruitTurn;
    public MamezouTurn mamezouTurn;
    public NusuttoMameTurn nusuttoMameTurn;

    /// <summary>
    /// 构造方法
    /// </summary>
    public TurnStateSet(TurnBaseBattleSystem turnbaseBattleSystem)
	{
        playerTurn = new PlayerTurn(turnbaseBattleSystem);
		enemyTurn = new EnemyTurn(turnbaseBattleSystem);
        mouseFruitTurn = new MouseFruitTurn(turnbaseBattleSystem);
        mamezouTurn = new MamezouTurn(turnbaseBattleSystem);
        nusuttoMameTurn = new NusuttoMameTurn(turnbaseBattleSystem);
    }
}
