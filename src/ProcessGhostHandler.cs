/// <summary>
/// One ghost and the cell it moves to this enemy turn.
/// </summary>
public class ProcessGhostHandler
{
    public EntityGhost ghost;
    public Cell nextCell;

    public ProcessGhostHandler(EntityGhost ghost, Cell nextCell)
    {
        this.ghost = ghost;
        this.nextCell = nextCell;
    }
}
