/*
 * Reads a name from the eName entry, trims it, cuts it to at most 15 characters and pushes a new
 * StartPage built from it onto the navigation stack.
 */
using System;
using SQLite.Net.Attributes;
using Xamarin.Forms;

namespace DalmeTro
{
    public partial class EntryPage : ContentPage
    {
        public EntryPage()
        {
            InitializeComponent();
        }



        private async void TakeName_Clicked(object sender, EventArgs e)
        {
            String sNewText = "";
            // A blank or whitespace-only entry does nothing; a 20-character name such as
            // "abcdefghijklmnopqrst" is passed on as "abcdefghijklmno".
            if (string.IsNullOrWhiteSpace(eName.Text)) return;
            if (eName.Text.Trim().Length  >15) sNewText = eName.Text.Trim().Substring(0, 15); else sNewText = eName.Text.Trim();

            StartPage thisStartPage = new StartPage(sNewText);
            await Navigation.PushAsync(thisStartPage);

        }
    }
}
