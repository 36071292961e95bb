using System;
using UnityEngine;
/// <summary>
/// Serializable two dimensional integer value.
/// </summary>

[System.Serializable]	// <– so I can see the fields in the inspector
public struct Int2
{
    /// <summary>
    /// Fields are public and mutable, and the default value is (0,0).
    /// </summary>
    public int x, y;

    //Constructor. The "this" keyword refers to a previously declared field inside the class.
    public Int2(int x, int y) { this.x = x; this.y = y; }
}
