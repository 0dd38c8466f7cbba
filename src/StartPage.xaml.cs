/*
 * Builds the quiz start screen: it shows the player's total score and, for each of six areas, the
 * last passed level and a background image picked by that level's mode. The mode buttons store a
 * choice in iMode, and an area button or the random pick reads it when it opens ModeMessagePage.
 * The player's name goes to every page that needs it. The score labels are filled only in the
 * constructor.
 */
using System;

using Xamarin.Forms;

namespace DalmeTro
{
	public partial class StartPage : ContentPage
	{
		public int level;
		public int iMode; // Last used (0) Novice (1) Expert (2) Master (3)
		/// <summary>
		/// The player's name, shown in the total-score label and passed to ModeMessagePage,
		/// OverallPage and ResetPage.
		/// </summary>
		string _strName;
		public StartPage (string strName)
		{
			
			InitializeComponent ();

			// No mode selected yet: the last mode used per area applies
			iMode = 0;
			_strName = strName;

			int total = App.db.GetTotalScore ();
			AllLevels.Text = "Puntuación Total de " + _strName + ": " + total.ToString ();

			string imageName = "background";
			int _level = 0;
			int _mode = 1;

			// For each area, the last row with Status "Superado" in the order GetLevels returns
			// wins; it is not a maximum. An area with no passed row keeps level 0 and mode 1.
			var _getLevels = App.db.GetLevels ("Conceptos Basicos");
			foreach (var l in _getLevels)
			{
				if (l.Status == "Superado") { 

				// Only the final character of the level string is read, so "Nivel3" gives 3.
				// Convert.ToInt32 throws a FormatException if that character is not a digit.
				_level = Convert.ToInt32 (l.Level.Substring (l.Level.Length - 1));
 				_mode = l.Mode; 
				}
			}

			lA1.Text = _level.ToString ();
			// The file name is built from the mode, so mode 2 gives "background2.jpg" and an area
			// with no passed level shows "background1.jpg".
			iA1.Source = ImageSource.FromFile (imageName + _mode.ToString() + ".jpg");

			// Both values must be reset before each area, or an area with no passed rows would
			// show the previous area's level and image.
			_level = 0;
			_mode = 1;

			_getLevels = App.db.GetLevels ("EPC");

			foreach (var l in _getLevels)
			{
				if (l.Status == "Superado") { 
					
					_level = Convert.ToInt32 (l.Level.Substring (l.Level.Length - 1));
					_mode = l.Mode; 
				}
			}

			lA2.Text = _level.ToString ();
			iA2.Source = ImageSource.FromFile (imageName + _mode.ToString() + ".jpg");

			_level = 0;
			_mode = 1;

			_getLevels = App.db.GetLevels ("Mantenimiento Predictivo");
			
			foreach (var l in _getLevels)
			{
				if (l.Status == "Superado") { 
					
					_level = Convert.ToInt32 (l.Level.Substring (l.Level.Length - 1));
					_mode = l.Mode; 
				}
			}

			lA3.Text = _level.ToString ();
			iA3.Source = ImageSource.FromFile (imageName + _mode.ToString() + ".jpg");

			_level = 0;
			_mode = 1;

			_getLevels = App.db.GetLevels ("Mantenimiento Preventivo");
			
			foreach (var l in _getLevels)
			{
				if (l.Status == "Superado") { 
					
					_level = Convert.ToInt32 (l.Level.Substring (l.Level.Length - 1));
					_mode = l.Mode; 
				}
			}

			lA4.Text = _level.ToString ();
			iA4.Source = ImageSource.FromFile (imageName + _mode.ToString() + ".jpg");

			_level = 0;
			_mode = 1;

			_getLevels = App.db.GetLevels ("Mantenimiento Correctivo");
			
			foreach (var l in _getLevels)
			{
				if (l.Status == "Superado") { 
					
					_level = Convert.ToInt32 (l.Level.Substring (l.Level.Length - 1));
					_mode = l.Mode; 
				}
			}

			lA5.Text = _level.ToString ();
			iA5.Source = ImageSource.FromFile (imageName + _mode.ToString() + ".jpg");

			_level = 0;
			_mode = 1;

			_getLevels = App.db.GetLevels ("Salud y Seguridad");
			
			foreach (var l in _getLevels)
			{
				if (l.Status == "Superado") { 
					
					_level = Convert.ToInt32 (l.Level.Substring (l.Level.Length - 1));
					_mode = l.Mode; 
				}
			}

			lA6.Text = _level.ToString ();
			iA6.Source = ImageSource.FromFile (imageName + _mode.ToString() + ".jpg");
		}

		/// <summary>
		/// Works out the mode name and its rule text for an area, then pushes ModeMessagePage. Both
		/// the chosen iMode and the area's stored mode are passed on.
		/// </summary>
		async void AreaItemTapped(AreaItem itemArea)
		{
			int _modearea = App.db.GetMode (itemArea.Name);

			String _myMode = "", _Imode1 = "Has seleccionado jugar como ";
			String _mode1 = "";
			// A mode picked on this page takes precedence. With iMode 0, the area's stored mode is
			// used and the message prefix changes to mention the last used mode.
			switch (iMode)
			{
			case 1 :
				_myMode = "Principiante";
				_mode1 = "Al menos una respuesta incorrecta falla en todo el nivel.";
				break;
			case 2 :
				_myMode = "Experto";
				_mode1 = "¡Al menos una respuesta incorrecta falla en toda el Área!";
				break;
			case 3 :
				_myMode = "Maestro";
				_mode1 = "¡¡Al menos una respuesta incorrecta falla en Todas las Áreas!!";
				break;
			default :
				_Imode1 = "El Modo seleccionado de la última vez es ";
				// Any stored mode other than 1 to 3, such as 0 for an area never played, falls
				// back to the Principiante text.
				switch (_modearea)
					{
				case 1:
					_myMode = "Principiante";
					_mode1 = "Al menos una respuesta incorrecta falla en todo el nivel.";
					break;
				case 2 :
					_myMode = "Experto";
					_mode1 = "¡Al menos una respuesta incorrecta falla en toda el Área!";
					break;
				case 3 :
					_myMode = "Maestro";
					_mode1 = "¡¡Al menos una respuesta incorrecta falla en Todas las Áreas!!";
					break;
				default :
					_myMode = "Principiante";
					_mode1 = "Al menos una respuesta incorrecta falla en todo el nivel.";
					break;
				}
			break;
			}

			// Example: iMode 0 with a stored mode of 2 gives the title " Modo Experto" and a
			// message starting "El Modo seleccionado de la última vez es Experto. ".
			var page = new ModeMessagePage(itemArea," Modo " + _myMode,_Imode1 + _myMode + ". " + _mode1,iMode, _modearea, _strName);
			await Navigation.PushAsync (page);
		}

		async void SeeAllAchievements_Clicked(object sender, EventArgs e)
		{
			var page = new OverallPage (_strName);
			await Navigation.PushAsync (page);
		}

		/// <summary>
		/// The six area buttons map to fixed indexes 0 to 5 of App.areas.
		/// </summary>
		void BC_Clicked(object sender, EventArgs e)
		{
			AreaItemTapped (App.areas [0]);
		}

		void EPC_Clicked(object sender, EventArgs e)
		{
			AreaItemTapped (App.areas [1]);
		}		

		void PrM_Clicked(object sender, EventArgs e)
		{
			AreaItemTapped (App.areas [2]);
		}		

		void PvM_Clicked(object sender, EventArgs e)
		{
			AreaItemTapped (App.areas [3]);
		}		

		void CM_Clicked(object sender, EventArgs e)
		{
			AreaItemTapped (App.areas [4]);
		}		

		void HS_Clicked(object sender, EventArgs e)
		{
			AreaItemTapped (App.areas [5]);
		}

		/// <summary>
		/// Each mode button sets iMode and enlarges and bolds only its own button. Nothing on this
		/// page sets iMode back to 0, so the choice applies to every later area tap.
		/// </summary>
		void Novice_Clicked(object sender, EventArgs e)
		{
			iMode = 1;
			bNovice.FontSize = Device.GetNamedSize (NamedSize.Large, typeof(Label));
			bNovice.FontAttributes = FontAttributes.Bold;

			bExpert.FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label));
			bExpert.FontAttributes = FontAttributes.None;

			bMaster.FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label));
			bMaster.FontAttributes = FontAttributes.None;
		}

		void Expert_Clicked(object sender, EventArgs e)
		{
			iMode = 2;
			bNovice.FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label));
			bNovice.FontAttributes = FontAttributes.None;

			bExpert.FontSize = Device.GetNamedSize (NamedSize.Large, typeof(Label));
			bExpert.FontAttributes = FontAttributes.Bold;

			bMaster.FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label));
			bMaster.FontAttributes = FontAttributes.None;
		}

		void Master_Clicked(object sender, EventArgs e)
		{
			iMode = 3;
			bNovice.FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label));
			bNovice.FontAttributes = FontAttributes.None;
			bExpert.FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label));
			bExpert.FontAttributes = FontAttributes.None;
			bMaster.FontSize = Device.GetNamedSize (NamedSize.Large, typeof(Label));
			bMaster.FontAttributes = FontAttributes.Bold;
		}

		void PlayTrivial_Clicked(object sender, EventArgs e)
		{
// Choose a random area
		     // Generate a random number between 0 and 6
		     Random _rand = new Random ();
		     // Rounding maps [0, 0.5) to 0 and [5.5, 6) to 6, so the two ends get half weight.
		     // Since 5 and 6 both reach the default case, Salud y Seguridad is picked about one
		     // time in four, Conceptos Basicos one in twelve, and the other areas one in six each.
		     int _dice = (int)Math.Round(_rand.NextDouble() * 6);

			switch (_dice) 
			{
			case 0 : 
				var area0 = new AreaItem(){ID=1,Name="Conceptos Basicos", Bkcolor = Color.FromHex("FFFF00") } ;		
				AreaItemTapped (area0);
				break;
			case 1 :
				var area1 = new AreaItem(){ID=2,Name="EPC", Bkcolor = Color.FromHex("92D050") } ;		
				AreaItemTapped (area1);
				break;
			case 2 :
				var area2 = new AreaItem(){ID=3,Name="Mantenimiento Predictivo", Bkcolor = Color.FromHex("C00000") } ;		
				AreaItemTapped (area2);
				break;
			case 3 :
				var area3 = new AreaItem(){ID=4,Name="Mantenimiento Preventivo", Bkcolor = Color.FromHex("D0D8E8") } ;		
				AreaItemTapped (area3);
				break;
			case 4 :
					var area4 = new AreaItem(){ID=5,Name="Mantenimiento Correctivo", Bkcolor = Color.FromHex("FFC000") } ;		
				AreaItemTapped (area4);
				break;
			default :
				var area5 = new AreaItem(){ID=6,Name="Salud y Seguridad", Bkcolor = Color.FromHex("FBBDDC") } ;		
				AreaItemTapped (area5);
				break;

			}
		}

		async void ResetButton_Clicked(object sender, EventArgs e)
		{

			var page = new ResetPage (_strName);
			await Navigation.PushAsync (page);


		}

		async void AboutButton_Clicked(object sender, EventArgs e)
		{

			var page = new AboutPage ();
			await Navigation.PushAsync (page);


		}

		/// <summary>
		/// This handler only closes the data store and sets App.bCloseAll; it does not pop or close
		/// any page itself.
		/// </summary>
		void Exit_Clicked(object sender, EventArgs e)
		{
			App.db.Close();
			App.bCloseAll = true;
		}

		/// <summary>
		/// Nothing is refreshed here, so the score and level labels keep their constructor values
		/// when the player returns to this page.
		/// </summary>
		protected override void OnAppearing()
		{
		}

	}
}
