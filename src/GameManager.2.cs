/*
 * Shared enums for scenes and state types, a timestamped touch sample, and delegate signatures;
 * this PuzzleCompleted takes an int index, unlike Puzzle.PuzzleCompleted, which takes a LEVEL.
 */
using UnityEngine;
using Puzzle;

public enum GameScene { _MainScene, GigPoster, RockTag, CraterDash }
public enum StateType { NullState, IdleState, GameState, EndState}

[System.Serializable]
public struct TouchPoint
{
    public float x;
    public float y;
    public float timeStamp;
}

public delegate void OnStateChangeHandler();
public delegate void Puzzlecompleted();
public delegate void PuzzleSolved();
public delegate void PuzzleCreated();
public delegate void PuzzleCompleted(int puzzleIndex);
