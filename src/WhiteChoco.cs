using UnityEngine;

/// <summary>
/// A white chocolate block filling one cell.
/// </summary>
public class WhiteChoco : MonoBehaviour
{
    public Cell cell;

    public void SetPos(Cell cell, Vector3 worldPos)
    {
        this.cell = cell;
        transform.position = worldPos;
    }
}
