/*
 * Fetches overall records from the app database, copies each into an OverallItem and binds that
 * list to a list view; the button then pushes a StartPage carrying the name given to the
 * constructor.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace DalmeTro
{
	public partial class OverallPage : ContentPage
	{

		string _strName;

		public List<OverallItem> overall_list = new List<OverallItem>();

		public OverallPage(string strName)
		{
			InitializeComponent();

			// Kept only so Button_Clicked can pass it on to StartPage.
			_strName = strName;

			//Prepare overall list to list it out to the view.
			foreach (var item in App.db.GetOverall())
			{
				OverallItem overall = new OverallItem
				{
					Area = item.Area,
					Level = item.Level,
					Status = item.Status
				};

				overall_list.Add(overall);

			}

			// Set after the list is filled, because a plain List raises no change notifications
			// and later additions would not appear.
			overallListView.ItemsSource = overall_list;

			this.overall.Text = "Has logrado:";
		}

		async void Button_Clicked(object sender, EventArgs e)
		{
			StartPage startPage = new StartPage(_strName);
			await Navigation.PushAsync(startPage);
		}

		protected override void OnAppearing()
		{
		}
	}
}
