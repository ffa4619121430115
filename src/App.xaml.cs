using System.Windows;

namespace CssSpriter
{
    public partial class App : Application
    {
    }
}
