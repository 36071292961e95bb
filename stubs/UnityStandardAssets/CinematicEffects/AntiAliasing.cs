// A plain stand-in of the cinematic effects asset's AntiAliasing: the type IAntiAliasing names.
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
    public class AntiAliasing : MonoBehaviour
    {
    }
}
