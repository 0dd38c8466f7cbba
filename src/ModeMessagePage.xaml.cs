/*
 * Shows the mode choice for a thematic area before its questions start. The constructor picks the
 * first level whose status is not "Superado" and shows that mode's image and text, or disables the
 * start button if every level is passed. Clicking start resets stored results only when the mode
 * differs from the previous one, then pushes a QuestionPage for that level.
 */
using Xamarin.Forms;

namespace DalmeTro
{
	public partial class ModeMessagePage : ContentPage
	{
        AreaItem _itemArea;
        /// <summary>
        /// Stays null when all levels are passed, but then the start button is disabled and cannot
        /// open a QuestionPage.
        /// </summary>
        LevelItem _itemLevel;
        int _iMode;
        int _iPrevMode;
        string _strName;

        public ModeMessagePage (AreaItem itemArea, string strMessage, string strDesc, int iMode, int iPreviousMode, string strName)
		{
			InitializeComponent ();

            _itemArea = itemArea;
            _iMode = iMode;
            _iPrevMode = iPreviousMode;
            _strName = strName;
            string preImage = "background";

            BackgroundColor = _itemArea.Bkcolor;

            var levels = App.db.GetLevels(_itemArea.Name);
            bool bAnyLevel = false;

            foreach (OverallItem itemLevel in levels)
            {
                if (itemLevel.Status != "Superado")
                {
                    bAnyLevel = true;
                    _itemLevel = new LevelItem();
                    // The last character of the level name is the ID, so a level named "Nivel3"
                    // gets ID 3.
                    _itemLevel.ID = System.Convert.ToInt32(itemLevel.Level.Substring(itemLevel.Level.Length - 1));
                    _itemLevel.Name = itemLevel.Level;
                    _itemLevel.Bkcolor = Color.FromHex("000000");
                    // Stopping here keeps the first unpassed level in the order GetLevels returns
                    // them.
                    break;
                }
            }

            if(!bAnyLevel)
            {
                lModeMessage.Text = "¡No disponible! Ya has superado todos los niveles de esta área temática. Por favor seleccione otra área.";
                bGoToQuestions.IsEnabled = false;
                // Returning early skips the mode title and description, so the unavailable message
                // stays shown.
                return;
            }
            else
            {
                // For mode 2 this loads "background2.jpg".
                iModeMessage.Source = ImageSource.FromFile(preImage + _iMode.ToString() + ".jpg");
                bGoToQuestions.IsEnabled = true;
            }

            lSelectedMode.Text = strMessage;
            lModeMessage.Text = strDesc;
        }

        async void GoToQuestions_Clicked(object sender, System.EventArgs e)
        {
            switch(_iMode)
            {
                case 1:
                    // Re-entering the same mode keeps the area's stored results; only a change of
                    // mode clears them.
                    if (_iPrevMode != 1)
                    {
                        App.db.ResetAreaResults(_itemArea);
                        App.db.SetAreaMode(_itemArea, 1);   // Mode practice
                    }
                    break;  // Practice
                case 2:
                    if (_iPrevMode != 2)
                    {
                        App.db.ResetAreaResults(_itemArea);
                        App.db.SetAreaMode(_itemArea, 2);   // Mode play
                    }
                    break;  // Play
                case 3:
                    if (_iPrevMode != 3)
                    {
                        // Review clears every question and sets all areas to mode 3, not just this
                        // one.
                        App.db.ResetAllQuestions();
                        App.db.SetAllModes(3);  // Mode review
                    }
                    break;  // Review
                default:
                    // An unknown mode falls back to the previous one without resetting anything.
                    _iMode = _iPrevMode;
                    break;  // No Selection
            }

            QuestionPage page = new QuestionPage(_itemArea, _itemLevel, 0, _iMode, _strName);
            await Navigation.PushAsync(page);
        }

        async void BackToSelect_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PopAsync(true);
        }

        protected override void OnAppearing()
        {
        }
    }
}
