/*
 * Delegates for generated or completed levels, and LEVEL, where SPACE is -1, so Count equals 3.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Puzzle
{
    public delegate void PuzzleGenerated(LEVEL level);
    public delegate void PuzzleCompleted(LEVEL level);
    [Serializable]
    public enum LEVEL { SPACE = -1, VENUS = 0, MARS, GALACTA, Count }
}
