/*
 * Serializable pair linking a puzzle LEVEL to a planet GameObject, editable in the Inspector.
 */
using System;
using UnityEngine;

namespace EvviRen.GigPoster
{
    [Serializable]
    public struct PlanetLevels
    {
        [SerializeField] public Puzzle.LEVEL level;
        [SerializeField] public GameObject planet;
    }
}
