/*
 * Delegate signatures for starting a journey between two LEVEL values and arriving.
 */
using UnityEngine;

namespace Puzzle
{
    public delegate void BeginJourney(LEVEL from, LEVEL to);
    public delegate void ReachedPlanet();
}
