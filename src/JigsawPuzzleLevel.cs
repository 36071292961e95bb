/*
 * One puzzle level: its picture, its column count and its row count.
 */
using UnityEngine;

[System.Serializable]
public class JigsawPuzzleLevel
{
    public Texture2D texture;
    public int x; // columns
    public int y; // rows
}
