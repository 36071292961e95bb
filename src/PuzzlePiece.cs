/*
 * Types for puzzle pieces: edge names, drag phases, and a neighbour pairing an Edge with a piece
 * GameObject.
 */
using System;
using UnityEngine;

public delegate void PieceAtTarget();
[Serializable]
public enum Edge { NORTH, SOUTH, EAST, WEST }

[Serializable]
public enum DragState
{
    Untouched,
    DragStart,
    Dragging,
    DragRelease
}
[Serializable]
public struct PieceNeighbour
{
    public Edge edgeName;
    public GameObject puzzlePeice;
}
