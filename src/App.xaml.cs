using System.Windows;

namespace Model903.Diagnostics.Dynamic
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
