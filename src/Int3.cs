using UnityEngine;
/// <summary>
/// Serializable three dimensional integer value.
/// </summary>

[System.Serializable]	// <– so I can see the fields in the inspector
public struct Int3
{
    /// <summary>
    /// Fields are public and mutable, and the default value is (0,0,0).
    /// </summary>
    public int x, y, z;

    //Constructor. The "this" keyword refers to a previously declared field inside the class.
    public Int3(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
}
