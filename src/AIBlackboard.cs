/// <summary>
/// Empty class with only a parameterless constructor; it holds no state.
/// </summary>
public class AIBlackboard
{
	public AIBlackboard()
	{
	}
}
