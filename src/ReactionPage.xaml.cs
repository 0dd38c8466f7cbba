/*
 * Fills a result screen entirely from constructor arguments (texts, image, colors), and its button
 * pops the page off the navigation stack with animation.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalmeTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReactionPage : ContentPage
    {
        public ReactionPage( string strTitle, string strMessage, string strReactImage,
                    int iScore, int iTime, Color cBKcolor, string strQuestion, String strAnswer,
                    Color cAreaColor)
        {
            InitializeComponent();

            BackgroundColor = cBKcolor;

            lReaction.Text = strTitle;
            lReactionMessage.Text = strMessage;
            // The file name is built by concatenation, so "3" loads reaction3.png.
            iReactionMessage.Source = ImageSource.FromFile("reaction" + strReactImage + ".png");
            lReactionQuestion.Text = strQuestion;
            lReactionAnswer.Text = strAnswer;

            // Only the title label gets the area color, which stands out against the page
            // background.
            this.lReaction.BackgroundColor = cAreaColor;
        }

        async void GoToNextQuestion_Clicked(object sender, EventArgs e)
        {
            // This returns to the page that pushed this one.
            await Navigation.PopAsync(true);
        }


        protected override void OnAppearing()
        {
           
        }
    }
}
