/*
 * Defines two modes, Single and Double, with explicit values 0 and 1.
 */
namespace Sytazo.EasiSign.Editor
{
    public enum ShowingMode
    {
        Single = 0,
        Double = 1,
    }
}
