/*
 * Plain holder pairing a grid cell (nX, nY) with a direction code and a score.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;

public class M3Index
{
    public int       nX;
    public int       nY;
    public int       nDir;
    public int       nScore;

    public M3Index(int x, int y, int dir, int score)
    {
        nX = x;
        nY = y;
        nDir = dir;
        nScore = score;
    }
}
