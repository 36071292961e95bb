/*
 * Tracks the current LEVEL and maps each level to its planet object, so that moving to a new level
 * marks the previous planet as conquered. Initialize must run before UnLockPlanet or StartJorney,
 * because both read planetDict.
 */
using Puzzle;
using System.Collections.Generic;
using UnityEngine;

namespace EvviRen.GigPoster
{
    public class PlanetController : MonoBehaviour
    {
        [SerializeField]
        public Dictionary<LEVEL, GameObject> planetDict;

        [SerializeField]
        public PlanetLevels[] levels;

        public LEVEL prevLevel;

        [SerializeField]
        private LEVEL currentLevel;

        public LEVEL CurrentLevel
        {
            get
            {
                return currentLevel;
            }

            set
            {
                StartJorney(value);
            }
        }

        public void Initialize()
        {
            planetDict = new Dictionary<LEVEL, GameObject>();

            foreach (var item in levels)
            {
                // If two entries share a level, the later one overwrites the earlier one instead
                // of throwing.
                planetDict[item.level] = item.planet;
            }
        }

        internal void UnLockPlanet()
        {
            planetDict[currentLevel].GetComponent<Planet>().Locked = false;
        }

        internal void StartJorney(LEVEL to)
        {
            // A move to the same level returns early, so prevLevel keeps its value and no planet
            // is conquered again.
            if (currentLevel == to)
            {
                return;
            }

            prevLevel = currentLevel;
            currentLevel = to;

            // SPACE is skipped, so it needs no entry in planetDict.
            if (prevLevel != LEVEL.SPACE)
            {
                planetDict[prevLevel].GetComponent<Planet>().Conqured = true;
            }
        }
    }
}
