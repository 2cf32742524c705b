using System.Windows;

namespace Sytazo.Examples.Wpf
{
    public partial class App : Application
    {
    }
}
