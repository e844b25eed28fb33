/*
 * Extension helpers for boards stored as one row-major list, where cell (x, y) sits at index x + y
 * * width. Each helper first checks both coordinates against width and height; reads outside the
 * board return null or type -1, and Swap returns false. Swap also refuses when either cell is
 * empty, so a successful swap always exchanges two items.
 */
using UnityEngine;
using System.Collections.Generic;

public static class M3Util
{
    public static bool Swap(this List<M3ItemBase> me, int nX1, int nY1, int nX2, int nY2, int width, int height)
    {
        if (nX1 < 0 || nX1 >= width)
            return false;

        if (nY1 < 0 || nY1 >= height)
            return false;

        if (nX2 < 0 || nX2 >= width)
            return false;

        if (nY2 < 0 || nY2 >= height)
            return false;

        // With width 8, cell (3, 2) is index 19.
        M3ItemBase item1 = me[nX1 + nY1 * width];
        M3ItemBase item2 = me[nX2 + nY2 * width];
        if (item1 == null || item2 == null)
            return false;

        me[nX2 + nY2 * width] = item1;
        me[nX1 + nY1 * width] = item2;

        return true;
    }

    public static M3ItemBase GetItemAt(this List<M3ItemBase> me, int nX, int nY, int width, int height)
    {
        if (nX < 0 || nX >= width)
            return null;

        if (nY < 0 || nY >= height)
            return null;

        return me[nX + nY * width];
    }

    public static M3Item GetItemAt(this List<M3Item> me, int nX, int nY, int width, int height)
    {
        if (nX < 0 || nX >= width)
            return null;

        if (nY < 0 || nY >= height)
            return null;

        return me[nX + nY * width];
    }

    /// <summary>
    /// Type -1 marks both an empty cell and a cell outside the board.
    /// </summary>
    public static int GetTypeAt(this List<M3ItemBase> me, int nX, int nY, int width, int height)
    {
        if (nX < 0 || nX >= width)
            return -1;

        if (nY < 0 || nY >= height)
            return -1;

        if (me[nX + nY * width] != null)
            return me[nX + nY * width].Type;
        else
            return -1;
    }

    public static int GetTypeAt(this List<M3Item> me, int nX, int nY, int width, int height)
    {
        if (nX < 0 || nX >= width)
            return -1;

        if (nY < 0 || nY >= height)
            return -1;

        if (me[nX + nY * width] != null)
            return me[nX + nY * width].Type;
        else
            return -1;
    }
}
