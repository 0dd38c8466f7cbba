/*
 * Lets the user confirm or cancel a reset of all questions in App.db; confirming opens a new
 * StartPage with the stored name, cancelling pops this page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalmeTro
{
    public partial class ResetPage : ContentPage
    {
        /// <summary>
        /// Name from the constructor, passed on to the StartPage opened after a reset.
        /// </summary>
        private string _strName;
        public ResetPage(string strName)
        {

            InitializeComponent();
            _strName = strName;
	        BackgroundColor = Color.LightYellow;
	        iReset.Source = ImageSource.FromFile("Reset.png");
        }

        async void Reset_Clicked(object sender, EventArgs e)
        {
            // Runs before navigation, so the reset stands even if pushing StartPage throws.
            App.db.ResetAllQuestions();
            try
            {
                await Navigation.PushAsync(new StartPage(_strName));
            }
            catch (Exception)
            {
            }
        }

        async void Cancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync(true);
        }

        protected override void OnAppearing()
        {
        }


    }
}
