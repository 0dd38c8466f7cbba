/*
 * Shows the outcome of a finished quiz round: it totals the scores of the answered questions,
 * lists each answer, and reports a pass only when the status string is "Superado". The question
 * list is kept so that a tapped row can open its question, and so that the continue button can
 * reuse the first question's area and level. The constructor reads element 0 of the list, so an
 * empty list throws.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SQLite.Net;
using Xamarin.Forms.Xaml;

namespace DalmeTro
{
	public partial class SummaryPage : ContentPage
	{
		int _iMode;
		string _strName;

		public List<SummaryItem> sum_list = new List<SummaryItem> ();
		public List<QuestionItem> _question_list  = new List<QuestionItem>();
		string _status = "Fallado";

		public SummaryPage (List<QuestionItem> question_list, string strStatus, int iMode, Color cBkColor, Color cAreaColor, string strName)
		{
			this._question_list = question_list;
			int iScore = 0;
			int i = 1;
			_status = strStatus;
			_iMode = iMode;
			_strName = strName;

			InitializeComponent ();

		    BackgroundColor = cBkColor;
			result.BackgroundColor = cAreaColor;

			foreach (QuestionItem q in question_list) //Calculate the total score
			{
				iScore += q.Score;
			}

			// IDs start at 1 and follow the list order, so the tap handler maps a row back to its
			// question with ID - 1.
			foreach (QuestionItem r in question_list) {
				SummaryItem item = new SummaryItem {

					ID = i,
					Answer = r.Answer,
					Score = r.Score,
					AnswerTime = r.AnswerTime
				};
				sum_list.Add (item);
				i++;
			}

			summaryListView.ItemsSource = sum_list;

			result.Text = String.Format ("Has logrado: {0}", iScore);

			string strProfile = "background";

			// On a failure the shown level is one lower, e.g. failing level 3 reports level 2.
			int iSubjectAreaLevels = question_list [0].Level;
			App.db.GetLevels (App.areas [question_list [0].Area - 1].Name);
			if (_status != "Superado") {
				iSubjectAreaLevels -= 1;

				lSummary.Text = "Desafortunadamente, has fallado este nivel. Tu nivel actual es " + iSubjectAreaLevels.ToString () + ".";

				if (iMode > 1)
					iMode--;

				iSummary.Source = ImageSource.FromFile (strProfile + _iMode.ToString() + ".jpg");
			} else {
				lSummary.Text = "¡Enhorabuena! Has pasado este nivel. Tu nivel actual es " + iSubjectAreaLevels.ToString ();

				iSummary.Source = ImageSource.FromFile (strProfile + _iMode.ToString() + ".jpg");
			}
		}

		private async void summaryListView_ItemTapped (object sender, ItemTappedEventArgs e)
		{
			// Taps with no item are ignored.
			if (e.Item == null)
				return;

			SummaryItem item = e.Item as SummaryItem;

			ViewQuestionPage view_question_page = new ViewQuestionPage (_question_list [item.ID - 1]);
			await Navigation.PushAsync (view_question_page);

			//Deselect item
			((ListView)sender).SelectedItem = null;
		}

		/// <summary>
		/// Clears the selection at once so no row stays highlighted; taps are handled in
		/// ItemTapped.
		/// </summary>
		private void summaryListView_ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			//Deselect item
			((ListView)sender).SelectedItem = null;
		}

		async void ContSameSubjectArea_Clicked (object sender, EventArgs e)
		{
			// App.levels is indexed from 0 while Level starts at 1, so Level - 1 repeats the same
			// level; after a pass, Level picks the next one, e.g. passing level 2 opens
			// App.levels[2].
			if (_status != "Superado") {
				QuestionPage question_page = new QuestionPage (App.areas [_question_list [0].Area - 1], App.levels [(_question_list [0].Level)-1], 0, _iMode, _strName);
				await Navigation.PushAsync (question_page);
			} else {
				// Past the area's last level there is nothing to open, so an alert is shown
				// instead.
				if (_question_list [0].Level < App.iNumberOfLevelsPerArea) {
					QuestionPage question_page = new QuestionPage (App.areas [_question_list [0].Area - 1], App.levels [(_question_list [0].Level)], 0, _iMode, _strName);
					await Navigation.PushAsync (question_page);
				} else {
					await DisplayAlert ("¡No hay más preguntas disponibles!", "Ya has superado todos los niveles esta área temática. Por favor selecciona otra área.", "OK");
				}
			}
		}

		async void ContSelectSubjectArea_Clicked (object sender, EventArgs e)
		{
			// Any navigation error is swallowed and this page stays shown.
			try{
				await Navigation.PushAsync (new StartPage (_strName));
			}catch(Exception){
			}
		}

        protected override void OnAppearing()
        {
        }
	}
}
