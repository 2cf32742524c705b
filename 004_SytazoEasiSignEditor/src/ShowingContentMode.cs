/*
 * Defines two modes, Cover and Content, with explicit values 0 and 1.
 */
namespace Sytazo.EasiSign.Editor
{
    public enum ShowingContentMode
    {
        Cover = 0,
        Content = 1,
    }
}
