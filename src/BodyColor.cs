/*
 * A singleton that maps an index to a body colour, falling back to red.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BodyColor
{
    private static BodyColor _Instance = null;
    private List<Color> mColorList = new List<Color>();
    public BodyColor()
    {
    }
    public static BodyColor GetInstance()
    {
        if (_Instance == null)
        {
            _Instance = new BodyColor();
        }
        return _Instance;
    }
    /// <summary>
    /// Indexes outside 0 to Count-1, such as -1, return Color.red.
    /// </summary>
    public Color getColor(int n)
    {
        if (n >= 0 && n < mColorList.Count)
        {
            return mColorList[n];
        }

        return Color.red;
    }
}
