/*
 * Registers the console SQLite provider, then gives ConsoleHost the new app's main page and a
 * check that reads App.bCloseAll.
 */
using Xamarin.Forms;

namespace DalmeTro
{
    class Program
    {
        static void Main()
        {
            DependencyService.Register<SQLite_Console>();
            var app = new App();
            ConsoleHost.Run(app.MainPage, () => App.bCloseAll);
        }
    }
}
