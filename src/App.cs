/*
 * Holds the app-wide state as statics: the data access object, a close flag, fixed lists of areas
 * and levels, and base numbers for displayed questions, durations, scores and bonuses. The
 * constructor fills App.db first and then opens EntryPage inside a NavigationPage, so pages reach
 * the data through App.db.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace DalmeTro
{
    public class App : Application
    {
        public static DataAccess db;
        /// <summary>
        /// Polled by the check that Program.Main hands to ConsoleHost.
        /// </summary>
        public static bool bCloseAll;

        /// <summary>
        /// IDs run from 1 to 6, and each colour is a hex RGB string without '#', which
        /// Color.FromHex accepts.
        /// </summary>
        public static List<AreaItem> areas = new List<AreaItem>
        {
            new AreaItem(){ID=1,Name="Conceptos Basicos", Bkcolor = Color.FromHex("FFFF00") },
            new AreaItem(){ID=2,Name="EPC", Bkcolor = Color.FromHex("92D050") },
            new AreaItem(){ID=3,Name="Mantenimiento Predictivo", Bkcolor = Color.FromHex("C00000") },
            new AreaItem(){ID=4,Name="Mantenimiento Preventivo", Bkcolor = Color.FromHex("D0D8E8") },
            new AreaItem(){ID=5,Name="Mantenimiento Correctivo", Bkcolor = Color.FromHex("FFC000") },
            new AreaItem(){ID=6,Name="Salud y Seguridad", Bkcolor = Color.FromHex("FBBDDC") }
        };

        public static List<LevelItem> levels = new List<LevelItem>
        {
            new LevelItem(){ID=1,Name="Nivel 1"},
            new LevelItem(){ID=2,Name="Nivel 2"},
            new LevelItem(){ID=3,Name="Nivel 3"}
        };

        public static int iAllDisplayedQuestions = 3;
        public static int iBaseDuration = 30;
        public static int iBaseHighBonusDuration = 20;
        public static int iBaseLowBonusDuration = 10;
        public static int iBaseTopScore = 100;
        public static int iBaseHighBonus = 50;
        public static int iBaseLowBonus = 25;
        public static int iNumberOfLevelsPerArea = 3;

        public App()
        {
            // Assigned before EntryPage is created, so any page constructor that reads App.db
            // finds it already set.
            db = new DataAccess();
            MainPage = new NavigationPage(new EntryPage());
        }
    }
}
