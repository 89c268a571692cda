/*
 * Three line modes; SingleLine is declared first, so it is the default value 0.
 */
namespace WebGLSupport
{
    public enum LineType
    {
        SingleLine, MultiLineSubmit, MultiLineNewline
    }
}
