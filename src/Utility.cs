/*
 * Static helpers for grid cells, paths and UI positions. CheckCellConnect accepts cells whose row
 * and column each differ by at most 1, so (2,3) to (3,4) passes, and so does a cell with itself.
 * WorldPosToPosOfRect projects through Camera.main but maps into the rect with the given camera.
 */
using System.IO;
using UnityEngine;

public class Utility
{
    public static bool CheckCellConnect(Cell from, Cell to)
    {
        if (Mathf.Abs(to.r - from.r) > 1 || Mathf.Abs(to.c - from.c) > 1)
        {
            return false;
        }
        return true;
    }

    public static string GetFileNameWithoutExtension(string s)
    {
        return Path.GetDirectoryName(s) + "/" + Path.GetFileNameWithoutExtension(s);
    }

    public static Vector2 WorldPosToPosOfRect(Camera camera, RectTransform rect, Vector3 worldPos)
    {
        Vector2 localPos;
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPos);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPos, camera, out localPos);

        return localPos;
    }
}
