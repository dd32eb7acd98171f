/*
 * Code-behind for a Shell whose constructor only builds the navigation layout declared in its
 * XAML.
 */
using MyStock.Pages;

namespace MyStock.Shells
{
    
    public partial class LoginShell : Shell
    {
        public LoginShell()
        {
            InitializeComponent();
        }
    }
}
