/*
 * Declares the handler signature for events that carry TextEditArgs.
 */
namespace Sytazo.EasiSign.Editor
{
    public delegate void TextEditEventHandler(object sender, TextEditArgs e);
}
