/// <summary>
/// A grid position (row r, column c). Equal cells share r and c, so a second dictionary entry on
/// the same cell replaces the first.
/// </summary>
public class Cell
{
    public int r;
    public int c;

    /// <summary>
    /// The cell this one was entered from, written by EntityCharacter.Travel; null for the first.
    /// </summary>
    public Cell fromCell;

    public Cell(int r, int c)
    {
        this.r = r;
        this.c = c;
    }

    public bool IsSame(Cell other)
    {
        return other != null && other.r == r && other.c == c;
    }

    public override bool Equals(object obj)
    {
        return IsSame(obj as Cell);
    }

    public override int GetHashCode()
    {
        return r * 1000 + c;
    }
}
