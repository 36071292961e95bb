/*
 * Option enums for image effect settings: lens flare style, tweak level, HDR bloom, blend mode,
 * and a list of anti-aliasing algorithms.
 */
namespace UnityStandardAssets.ImageEffects
{
    public enum LensflareStyle34 { Ghosting, Anamorphic, Combined }
    public enum TweakMode34 { Basic, Complex }
    public enum HDRBloomMode { Auto, On, Off }
    public enum BloomScreenBlendMode { Screen, Add }

    public enum AAMode
    {
        FXAA2,
        FXAA3Console,
        FXAA1PresetA,
        FXAA1PresetB,
        NFAA,
        SSAA,
        DLAA,
    }
}
