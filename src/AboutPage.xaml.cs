/*
 * A page with no code of its own beyond loading its XAML.
 */
using Xamarin.Forms;

namespace DalmeTro
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
