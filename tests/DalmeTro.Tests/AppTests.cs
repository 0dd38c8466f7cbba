using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalmeTro.Tests
{
    // Joins the app as Program does, on a database file of the test's own, and plays it as a user would
    public abstract class AppTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts on a fresh database file
        /// of its own.
        /// </summary>
        readonly string strPath = Path.Combine(Path.GetTempPath(), "DalmeTro-" + Guid.NewGuid() + ".db3");
        protected readonly NavigationPage navigation;

        protected AppTests()
        {
            // Set before new App() so that the app's database opens in this test's file.
            SQLite_Console.strDatabasePath = strPath;
            DependencyService.Register<SQLite_Console>();
            // The flag is static and Job15 sets it, so it is reset here to keep one test's exit
            // out of the next.
            App.bCloseAll = false;
            navigation = (NavigationPage)new App().MainPage;
        }

        public void Dispose()
        {
            // The database is closed before its file is deleted.
            App.db.Close();
            File.Delete(strPath);
        }

        protected Page Current => navigation.CurrentPage;

        protected static void Tap(Page page, string strText) =>
            page.Descendants().OfType<Button>().Single(b => b.Text == strText).SendClicked();

        protected static string[] Rows(ListView list) =>
            list.Descendants().OfType<ViewCell>().Select(c => string.Join(" | ", c.Descendants().OfType<Label>().Select(l => l.Text))).ToArray();

        protected StartPage Enter(string strName)
        {
            Current.FindByName<Entry>("eName").Text = strName;
            Tap(Current, "Utiliza este nombre");
            return (StartPage)Current;
        }

        // From the area page: the mode button (none: the area's last mode), the area button, then "Ok, continuar jugando"
        protected QuestionPage Play(string strMode, string strArea)
        {
            if (strMode != null) Tap(Current, strMode);
            Tap(Current, strArea);
            Tap(Current, "Ok, continuar jugando");
            return (QuestionPage)Current;
        }

        protected static void Answer(QuestionPage page, bool bRight)
        {
            // Wrong answers take the option after the right one. For example, right "C" is index 2
            // and wrong is 3; wrong after "D" gives 4, and % 4 wraps it to A.
            int index = "ABCD".IndexOf(page.cur_question.Answer) + (bRight ? 0 : 1);
            page.FindByName<ListView>("questionListView").Descendants().OfType<Switch>().ElementAt(index % 4).IsToggled = true;
            Tap(page, "Enviar");
        }

        // Answers the three questions of a level, leaving each reaction page, and returns the summary
        protected SummaryPage PlayLevel(QuestionPage page, params bool[] bRights)
        {
            foreach (bool bRight in bRights)
            {
                Answer(page, bRight);
                // Only taps when a reaction page shows, so the loop also ends well if the last
                // answer goes straight to the summary.
                if (Current is ReactionPage) Tap(Current, "Ok, seguir jugando");
            }
            return (SummaryPage)Current;
        }

        protected StartPage OtherArea(SummaryPage summary)
        {
            Tap(summary, "Continuar con otra Área Tematica");
            return (StartPage)Current;
        }

        protected static string Status(string strArea, int iLevel) => App.db.GetLevels(strArea)[iLevel - 1].Status;

        // Runs the console host, as Program does, while a second and a half of timer ticks come due
        protected void Wait()
        {
            var input = Console.In;
            // Console input is swapped while the host runs and restored in finally, so later tests
            // keep the real console.
            Console.SetIn(new Pause());
            try
            {
                ConsoleHost.Run(navigation, () => false);
            }
            finally
            {
                Console.SetIn(input);
            }
        }

        class Pause : TextReader
        {
            public override string ReadLine()
            {
                // Each read blocks for 1.5 s and then reports end of input.
                System.Threading.Thread.Sleep(1500);
                return null;
            }
        }
    }
}
