/*
 * Enums for button and character animation states, plus a descriptor pairing an animator override
 * with integer width and height.
 */
using UnityEngine;

public enum ButtonState { BTN_IDLE, BTN_HIT }

namespace EvviRen
{
    public enum CharState { IDLE, POPOUT, POPIN, HIT }
    [System.Serializable]
    public struct CharDescriptor
    {
        public AnimatorOverrideController overrideController;
        public int width;
        public int height;
    }
}
