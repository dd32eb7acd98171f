/*
 * Code-behind for a Shell whose constructor only loads the layout declared in its XAML.
 */
using MyStock.Pages;

namespace MyStock.Shells
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
