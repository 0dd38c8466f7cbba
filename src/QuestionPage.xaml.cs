/*
 * Runs one quiz round: the constructor loads the questions for an area and level from App.db, and
 * Disp_question shows them one at a time with a countdown that ticks once per second. Each answer
 * goes through submit_question, whether the player submits or the countdown runs out. It scores
 * the answer with a time bonus, stores the result, and pushes a ReactionPage. After the last
 * question it records a pass or fail status, may reset stored answers depending on the mode, and
 * opens a SummaryPage. The fields timer_cnt, timer_remaining and bSameQuestion are shared by the
 * timer code and OnDisappearing/OnAppearing, so that the countdown pauses while another page
 * covers this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace DalmeTro
{
	public partial class QuestionPage : ContentPage
	{
		public List<QuestionItem> question_list = new List<QuestionItem>();
		public QuestionItem cur_question;
		public int cur_question_ID;
		public AreaItem _area;
		public LevelItem _level;
		/// <summary>
		/// Seconds left for the current question. Timer_Callback shows this value and then
		/// decrements it.
		/// </summary>
		int timer_cnt;
        MyTimer htimer;
		int _score;
		string _status;
		int iCorrectAnswers;
		int _iMode;
		Color _cBkColor, _cAreaColor, _cTxtColor;
		/// <summary>
		/// The countdown saved by OnDisappearing (or preset after a submit), so that OnAppearing
		/// can resume the timer.
		/// </summary>
		int timer_remaining;
		/// <summary>
		/// Set when this page is expected to reappear on the same question. OnAppearing restarts
		/// the timer only while this flag is set.
		/// </summary>
		Boolean bSameQuestion;
		/// <summary>
		/// Text of the correct option, passed to ReactionPage. It is empty when the answer has no
		/// single letter A–D, or when the reply was wrong or late.
		/// </summary>
		string _correctAnswer;
		int iImageScale;
		string _strImageSource;
		/// <summary>
		/// Pan offset of gImage kept from the last completed gesture; the next drag adds to it.
		/// </summary>
		double x;
		double y;
		int iImageInitialWidth;
		int iImageInitialHeight;
		double iImageInitialX;
		double iImageInitialY;
		string _strName;

		public QuestionPage (AreaItem area, LevelItem level, int score, int mode, string strName)
		{
			InitializeComponent ();
			_area = area;
			_level = level;
			_score = score;
			iCorrectAnswers = 0;
			_iMode = mode;
			_strName = strName;
			bSameQuestion = false;
			iImageScale = 1;
			_strImageSource = "";
			iImageInitialWidth = 200;
			iImageInitialHeight = 200;
			iImageInitialX = image.X;
			iImageInitialY = image.Y;
			// Each stored question is copied into a QuestionItem. The title is numbered in load
			// order ("Q1. ", "Q2. ", …) and the four options get the prefixes "A. " to "D. ".
			var qbs = App.db.GetQuestionItems_AreasLevels(_area.ID, _level.ID, App.iAllDisplayedQuestions);
			int idx = 1;
			foreach (var qb in qbs) {
				var qd = new QuestionItem {
					ID = qb.ID,
					Title = "Q" + idx++.ToString() + ". " + qb.Title,
					Options = new List<OptionItem> {
						new OptionItem { Content = "A. " + qb.Option1, IsSelected =false},
						new OptionItem { Content = "B. " + qb.Option2, IsSelected =false},
						new OptionItem { Content = "C. " + qb.Option3, IsSelected =false},
						new OptionItem { Content = "D. " + qb.Option4, IsSelected =false}
					},
					Answer = qb.Answer,
					Area = qb.Area,
					Level = qb.Level,
					AnswerTime = 0,
					ImageFile = qb.ImageFile,
					Score = 0,
					Answered = qb.Answered

				};
				question_list.Add (qd);
			}
			_cBkColor = Color.Beige;
			_cAreaColor = _cBkColor;
			// The area colour comes from App.areas indexed by Area-1, so Area is treated as
			// 1-based. With an empty list, the page keeps the beige default.
			if (question_list.Count > 0)
                _cAreaColor = App.areas[question_list[0].Area-1].Bkcolor;
			lTitle.BackgroundColor = _cAreaColor;
			gTop.BackgroundColor = _cAreaColor;
			text_score.BackgroundColor = _cAreaColor;
			base.BackgroundColor = _cBkColor;
			pBar.BackgroundColor = _cBkColor;
			pBar.ProgressTo (0, 1, Easing.CubicIn);
			_cTxtColor = Color.Black;
			text_score.TextColor = _cTxtColor;
			text_time.TextColor = _cTxtColor;
			lTitle.TextColor = _cTxtColor;
			cur_question_ID = 0;
			Disp_question();
		}
        
		public void Timer_Callback()
		{
			text_score.Text = string.Format("Puntuación: {0}", _score);
			text_time.Text = string.Format("Tiempo restante: {0} s", timer_cnt);
			timer_cnt--;
			// The ratio is computed after the decrement. With iBaseDuration 30, the first tick
			// shows 30 s, leaves timer_cnt at 29 and fills the bar to 1-29/30 ≈ 0.033.
			double percent = 1 - (double)timer_cnt / App.iBaseDuration;
			pBar.ProgressTo(percent, 1000, Easing.Linear);

			if (timer_cnt >= App.iBaseHighBonusDuration)  {
				text_time.BackgroundColor = Color.FromHex("92D050");
				pBar.BackgroundColor = Color.FromHex("92D050");
			}
			else if (timer_cnt >= App.iBaseLowBonusDuration)  {
				text_time.BackgroundColor = Color.FromHex("FFC000");
				pBar.BackgroundColor = Color.FromHex("FFC000");
			}
			else if (timer_cnt >= 0) {
				text_time.BackgroundColor = Color.FromHex("FF0000");
				pBar.BackgroundColor = Color.FromHex("FF0000");
			}
			else  {
				timer_cnt = 0;
				btn_submit.IsEnabled = false;
				submit_question();  //Take it as the answer is not correct
			}
		}

        


        public void Disp_question()
		{
			if (question_list.Count == 0) {
				btn_submit.IsEnabled = false;
				return;
			}
			// The index is clamped into [0, Count-1]. An index past the end therefore shows the
			// last question again instead of throwing.
			if (cur_question_ID < 0)
				cur_question_ID = 0;
			else if (cur_question_ID >= question_list.Count - 1)
				cur_question_ID = question_list.Count - 1;
			string file_correct = "123456cut.bmp";
			string file_wrong = "123456cutGray.bmp";
			// Only the first three questions have indicator images (q1–q3). Each shows the
			// coloured image when the question was answered correctly, and the grey one otherwise.
			if (question_list.Count > 0) {
				if (question_list [0].Answered)
					q1.Source = ImageSource.FromFile (file_correct);
				else
					q1.Source = ImageSource.FromFile (file_wrong);
			}
			if (question_list.Count > 1) {
				if (question_list [1].Answered)
					q2.Source = ImageSource.FromFile (file_correct);
				else
					q2.Source = ImageSource.FromFile (file_wrong);
			}
			if (question_list.Count > 2) {
				if (question_list [2].Answered)
					q3.Source = ImageSource.FromFile (file_correct);
				else
					q3.Source = ImageSource.FromFile (file_wrong);
			}            
			cur_question = question_list [cur_question_ID];
			titleLabel.Text = cur_question.Title;
			questionListView.ItemsSource = cur_question.Options;
			// Only a single-letter answer maps to an option text. A multi-letter answer such as
			// "A, D" falls to the default and gives an empty string.
			switch (cur_question.Answer) {
			case "A":
				_correctAnswer = cur_question.Options [0].Content;
				break;
			case "B":
				_correctAnswer = cur_question.Options [1].Content;
				break;
			case "C":
				_correctAnswer = cur_question.Options [2].Content;
				break;
			case "D":
				_correctAnswer = cur_question.Options [3].Content;
				break;
			default:
				_correctAnswer = "";
				break;
			}
			// A question with an image resets its size, scale and position, so that zoom or pan
			// from the previous question does not carry over.
			if (cur_question.ImageFile != null) {
				image.HeightRequest = iImageInitialHeight;
				image.WidthRequest = iImageInitialWidth;
				image.IsVisible = true;
				iImageScale = 1;
				image.ScaleTo(iImageScale, 250);
				image.TranslateTo(iImageInitialX, iImageInitialY, 250);
				_strImageSource = cur_question.ImageFile;
				image.Source = ImageSource.FromFile (_strImageSource);
			} else {
				image.HeightRequest = 0;
				image.WidthRequest = 0;
				image.Source = null;
				image.IsVisible = false;
			}
			btn_submit.IsEnabled = true;
			lTitle.Text = string.Format ("{0}, {1} (Q{2}/{3})", _area.Name, _level.Name, cur_question_ID + 1, question_list.Count);
			// A new MyTimer is created for each question and the count restarts at iBaseDuration.
			htimer = new MyTimer(new TimeSpan (0,0,1), Timer_Callback);
			timer_cnt = App.iBaseDuration;
            htimer.Start();
        }

		/// <summary>
		/// Builds a fixed sample question with a two-letter answer and long texts.
		/// </summary>
		private QuestionItem Create_demo_Question()
		{
			QuestionItem qd = new QuestionItem
			{
				ID = 1,
				Title = "Question 1. This is a long option for testing the multiple lines in the label",
				Options = new List<OptionItem>
				{
					new OptionItem { Content = "A. First choice", IsSelected = false },
					new OptionItem { Content = "B. Second choice. This is a long option for testing the unequal height of the listview", IsSelected = false },
					new OptionItem { Content = "C. Third choice", IsSelected = false },
					new OptionItem { Content = "D. Fourth choice", IsSelected = false },
				},
				Answer = "A, D"
			};
			return qd;
		}
		/// <summary>
		/// Replaces the page Content with an AbsoluteLayout. It holds the question title and
		/// options filling the page, and two half-width buttons, 50 units high, in the bottom-left
		/// and bottom-right corners.
		/// </summary>
		private Layout Create_layout_code(QuestionItem question)
		{
			StackLayout stackLayout = new StackLayout { Spacing = 40, Padding = new Thickness(0, 20, 0, 0), Orientation = StackOrientation.Vertical };
			stackLayout.Children.Add(new Label { Text = question.Title });
			stackLayout.Children.Add(new ListView { ItemsSource = question.Options, HasUnevenRows = true });
			AbsoluteLayout mainLayout = new AbsoluteLayout();
			Content = mainLayout;
			mainLayout.Children.Add(stackLayout);
			AbsoluteLayout.SetLayoutBounds(stackLayout, new Rectangle(0,0,1,1));
			AbsoluteLayout.SetLayoutFlags(stackLayout, AbsoluteLayoutFlags.SizeProportional);

			Button btnPrevious = new Button{Text="<< Anterior"};
			Button btnNext = new Button{Text="Siguiente >>"};
			mainLayout.Children.Add(btnPrevious);
			mainLayout.Children.Add(btnNext);
			AbsoluteLayout.SetLayoutBounds(btnPrevious, new Rectangle(0,1,0.5,50));
			AbsoluteLayout.SetLayoutFlags(btnPrevious, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
			AbsoluteLayout.SetLayoutBounds(btnNext, new Rectangle(1,1,0.5,50));
			AbsoluteLayout.SetLayoutFlags(btnNext, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
			return mainLayout;
		}

		private void btn_submit_Clicked(object sender, EventArgs e)
		{
			submit_question();            
		}

		private async void submit_question()
		{
			int score = 0;
			// Stopping is wrapped in try/catch, because this path runs both from the button and
			// from the timer's own callback.
			try
			{
                htimer.Stop();
			}
			catch {}
			btn_submit.IsEnabled = false;
			var iscorrect = false;
			var strText1 = "¡Respuesta Incorrecta!";
			var strText2 = "Prueba mejor la próxima vez.";
			var strResult = "2";
			var tmpAnswer = "Por favor, ve a la página web de Dalmetro y comprueba los contenidos";
			// An answer is only checked while time remains. Example: with timer_cnt 25,
			// iBaseHighBonusDuration 20 and a correct reply, the score is iBaseTopScore plus
			// iBaseHighBonus.
			if (timer_cnt > 0) {
				iscorrect = CheckAnswer(question_list[cur_question_ID]);
				if (iscorrect) {
					iCorrectAnswers += 1;
					strText1 = "¡Respuesta Correcta!";
					strText2 = "¡Bien Hecho!";
					strResult = "1";
					tmpAnswer = question_list[cur_question_ID].Title;
					score = App.iBaseTopScore;
					if (timer_cnt >= App.iBaseHighBonusDuration)
						score += App.iBaseHighBonus;
					else if (timer_cnt >= App.iBaseLowBonusDuration)
						score += App.iBaseLowBonus;
				} else {
					_correctAnswer = "";
				}
			} else {
				strText1 = "¡Demasiado Tarde!";
				strText2 = "No conseguirás ninguna puntuación de esta pregunta.";
				_correctAnswer = "";
				strResult = "3";
				iscorrect = false;
			}
			// The result is saved in memory and in App.db. This covers the outcome, the seconds
			// left and the points, and the running total _score is updated.
			question_list[cur_question_ID].Answered = iscorrect;
			App.db.UpdateAnswered(question_list[cur_question_ID].ID, iscorrect, timer_cnt, score);
			_score += score;
			question_list[cur_question_ID].Score = score;
			question_list[cur_question_ID].AnswerTime = timer_cnt;
			bSameQuestion = false;
			await Navigation.PushAsync(new ReactionPage(strText1, strText2, strResult, _score, timer_cnt, _cBkColor, tmpAnswer, _correctAnswer, _cAreaColor));
			cur_question_ID++;
			if (cur_question_ID < question_list.Count) {
				Disp_question();
				htimer.Stop();	// the reaction page is on top: the next countdown starts when it closes
				// Disp_question has just reset timer_cnt to the full duration. Saving it here and
				// setting bSameQuestion makes OnAppearing start the next countdown from the start.
				timer_remaining = timer_cnt;
				bSameQuestion = true;
			} else {
				// The round passes only when the number of correct replies equals
				// App.iAllDisplayedQuestions. Otherwise _iMode chooses what to reset: 1 clears
				// this round's questions, 2 the area's results, 3 all questions, and any other
				// value nothing.
				if (App.iAllDisplayedQuestions == iCorrectAnswers )
					_status = "Superado";
				else {
					_status = "Fallado";
					switch (_iMode) {
						case 1:
							foreach (var qn in question_list)
								App.db.UpdateAnswered(qn.ID, false, -1, 0 );
							break;
						case 2:
							App.db.ResetAreaResults(App.areas[question_list[0].Area-1]);
							break;
						case 3:
							App.db.ResetAllQuestions();
							break;
						default:
							break;
					}
				}
				App.db.UpdateAreaLevel(_area.Name, _level.Name, _status);
				// Moves the index back to the last question, so that it stays a valid index into
				// question_list.
				cur_question_ID--;
				bSameQuestion = false;
				await Navigation.PushAsync(new SummaryPage(question_list, _status, _iMode, _cBkColor, _cAreaColor, _strName));
			}
		}
        
		/// <summary>
		/// Clearing the selection keeps a tapped row from staying highlighted. CheckAnswer uses
		/// each option's IsSelected instead.
		/// </summary>
		private void questionListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}

		private void questionListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}

		/// <summary>
		/// Selected options become letters by position (index 0 is "A"), and the letters in the
		/// stored Answer are taken out with a regex. Example: Answer "A, D" gives ["A","D"], which
		/// matches when only options 0 and 3 are selected.
		/// </summary>
		public bool CheckAnswer(QuestionItem question)
		{
			var ta = new List<string>();
			for (int i = 0; i < question.Options.Count; i++)
				if (question.Options[i].IsSelected)
					ta.Add("ABCDEFGH"[i].ToString());
			var rgx = new Regex(@"[ABCDEFGH]", RegexOptions.IgnoreCase);
			var mOptions = rgx.Matches(question.Answer);
			var tsoln = new List<string>();
			foreach (Match match in mOptions)
				tsoln.Add(match.Value);
			return (VerifyAnswer(ta, tsoln));
		}

		/// <summary>
		/// The answer is correct when both lists have the same length and every chosen letter is in
		/// the solution. A missing or extra selection changes the count and fails.
		/// </summary>
		public bool VerifyAnswer(List<string> answer, List<string> solution)
		{
			if (answer.Count != solution.Count) {
				return false;
			}
			foreach (var item in answer) {
				if (!solution.Contains(item)) {
					return false;
				}
			}
			return true;
		}

		async void imageTapped(object sender, EventArgs e)
		{
			// The flag makes OnAppearing resume the countdown from the value OnDisappearing saves
			// while ImagePage is open.
			bSameQuestion = true;
			var ipage = new ImagePage(cur_question.ImageFile, cur_question.Title, 0, 0, _cBkColor);
			await Navigation.PushAsync(ipage);
		}
		public void ChangeImageSize()
		{
			// The comparison uses the value before the increment, so the scale steps 2, 3, 4, 5.
			// The call after scale 5 resets it to 1 and moves the image back to its initial
			// position.
			if (iImageScale++ > 4)
			{
				iImageScale = 1;
				image.TranslateTo(iImageInitialX, iImageInitialY);
			}
			image.ScaleTo(iImageScale);
		}
        
		void OnPanUpdated(object sender, PanUpdatedEventArgs e)
		{
			switch (e.StatusType)
			{
				case GestureStatus.Running:
					// The drag distance is multiplied by the current scale and added to the offset
					// saved when the last pan completed.
					gImage.TranslateTo(x+e.TotalX*iImageScale, y+e.TotalY*iImageScale);
					break;
				case GestureStatus.Completed:
					x = gImage.TranslationX;
					y = gImage.TranslationY;
					break;
			}
		}
		protected override void OnDisappearing()
		{
			// Saves the seconds left and stops the timer whenever another page covers this one.
			timer_remaining = timer_cnt;
            try
            {
                htimer.Stop();
            }
            catch { }
		}
		protected override void OnAppearing()
		{
			// Resumes only when a return to the same question was flagged and time remains. The
			// flag is then cleared, so later appearances do not restart the timer.
			if (bSameQuestion && timer_remaining > 0)
			{
				timer_cnt = timer_remaining;
                htimer.Start();
                bSameQuestion = false;
			}
		}
	}
}
