/*
 * Enums for UI fade, move and scale animations and a material rendering mode; each animation enum
 * starts at None, so None is its default.
 */
namespace MS
{
    public enum AnimFadeType
    {
        None,
        FadeHigh,
    }

    public enum AnimMoveType
    {
        None,
        FromLeft,
        FromRight,
        FromTop,
        FromBottom,
    }

    public enum AnimScalType
    {
        None,
        ToBig,
        ToSmall,
    }

    public enum RenderingMode
    {
        Opaque,
        Cutout,
        Fade,
        Transparent,
    }
}
