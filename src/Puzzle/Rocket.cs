/*
 * Plays the rocket's travel animation toward a level and reports arrival. MoveRocket clears
 * reacehdPlanet and fires that level's trigger, and PlanetReached sets the flag, returns the
 * animator to idle and raises OnPlanetReached.
 */
using UnityEngine;

namespace Puzzle
{
    public class Rocket : MonoBehaviour
    {
        public LEVEL currentLevel;

        public Animator rocketAnimator;

        public bool reacehdPlanet;

        public event ReachedPlanet OnPlanetReached;

        public void PlanetReached()
        {
            reacehdPlanet = true;
            rocketAnimator.SetTrigger("idle");
            OnPlanetReached();
        }

        internal void MoveRocket(Vector3 to, LEVEL currLevel)
        {
            reacehdPlanet = false;
            switch (currLevel)
            {
                case LEVEL.VENUS:
                    rocketAnimator.SetTrigger("venus");
                    break;
                case LEVEL.MARS:
                    rocketAnimator.SetTrigger("mars");
                    break;
                case LEVEL.GALACTA:
                    rocketAnimator.SetTrigger("galacta");
                    break;
                // SPACE fires no trigger, so the animator stays in its current state.
                case LEVEL.SPACE:
                    break;
            }
        }
    }
}
