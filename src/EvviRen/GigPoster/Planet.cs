/*
 * Drives a planet's lock overlay and animations from two flags. Setting Locked shows or hides the
 * lock image and fires the planet animator's lock or unlock trigger. Setting Conqured to true
 * fires the explosion animator's explode trigger. Each setter stores the field before running the
 * animation, so the getter already reports the new state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvviRen.GigPoster
{
    [System.Serializable]
    public class Planet : MonoBehaviour
    {
        public Image lockImage;

        public Animator planetAnimator;
        public Animator explosionanimator;

        public Vector3 rocketPark;

        [ExecuteInEditMode]
        [SerializeField]
        private bool locked;

        [ExecuteInEditMode]
        [SerializeField]
        private bool conqured;

        public bool Locked
        {
            get
            {
                return locked;
            }
            set
            {
                locked = value;
                // Each assignment fires a trigger again, even when the value has not changed.
                if (locked)
                {
                    LockPlanet();
                }
                else
                {
                    UnlockPlanet();
                }
            }
        }

        public bool Conqured
        {
            get
            {
                return conqured;
            }
            set
            {
                conqured = value;

                // Setting false only stores the flag, and no animation reverses an earlier
                // explosion.
                if (conqured)
                {
                    planetConquered();
                }
            }
        }

        private void planetConquered()
        {
            explosionanimator.SetTrigger("explode");
        }

        private void LockPlanet()
        {
            lockImage.enabled = true;
            planetAnimator.SetTrigger("lock");
            explosionanimator.SetTrigger("idle");
        }

        private void UnlockPlanet()
        {
            lockImage.enabled = false;
            planetAnimator.SetTrigger("unlock");
        }
    }
}
