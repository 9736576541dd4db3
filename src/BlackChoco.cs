using UnityEngine;

/// <summary>
/// A black chocolate wall lying across the road between two cells.
/// </summary>
public class BlackChoco : MonoBehaviour
{
    public MapData.Road road;

    public void SetPos(MapData.Road road, Vector3 worldPos)
    {
        this.road = road;
        transform.position = worldPos;
        // Rows grow downward, so the row difference is negated to get the road's direction on
        // screen; the wall is turned a further 90 degrees to lie across it.
        float angle = Mathf.Atan2(road.cells[0].r - road.cells[1].r, road.cells[1].c - road.cells[0].c) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle + 90f, Vector3.forward);
    }
}
