// Stand-in for the phone's screen and touch: shows the current page as text, numbering what takes input,
// and runs the typed commands and the timer ticks one at a time on the one UI loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Xamarin.Forms
{
    public static class ConsoleHost
    {
        const string Help = "Commands: tap N | doubletap N | pan N DX DY | type N TEXT | back | empty line: show the page";
        static Page shown;
        static bool refresh;

        // Runs until the input ends or bEnd() says so
        public static void Run(Page mainPage, Func<bool> bEnd)
        {
            bool ended = false;
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string command = line;
                    Device.loop.Add(() => Do(mainPage, command));
                }
                Device.loop.Add(() => ended = true);
            }) { IsBackground = true }.Start();

            Console.WriteLine(Help);
            Show(mainPage);
            while (!ended && !bEnd())
            {
                Device.loop.Take()();
                // A phone redraws as soon as a property changes. Here the page is printed again
                // only after a typed command, or when a tick has changed the top page. A tick that
                // only changes text on the same page therefore shows up at the next command or
                // empty line.
                if (!ended && !bEnd() && (refresh || Current(mainPage) != shown)) Show(mainPage);
            }
        }

        static Page Current(Page mainPage) => mainPage is NavigationPage navigation ? navigation.CurrentPage : mainPage;

        static void Do(Page mainPage, string command)
        {
            refresh = true;
            var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            var inputs = Inputs(Current(mainPage), false);
            object input = words.Length > 1 && int.TryParse(words[1], out int n) && n >= 1 && n <= inputs.Count ? inputs[n - 1] : null;
            var owner = input is Element element ? GestureOwner(element) : null;
            var pan = words.Length == 3 ? words[2].Split(' ') : new string[0];
            switch (words[0])
            {
                case "back":
                    (mainPage as NavigationPage)?.PopAsync(true);
                    break;
                case "tap" when input is Button button:
                    button.SendClicked();
                    break;
                case "tap" when input is Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case "tap" when input is ValueTuple<ListView, int> row:
                    row.Item1.NotifyRowTapped(row.Item2);
                    break;
                case "tap" when owner != null:
                case "doubletap" when owner != null:
                    int taps = words[0] == "tap" ? 1 : 2;
                    owner.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault(t => t.NumberOfTapsRequired == taps)?.SendTapped(owner);
                    break;
                case "pan" when owner != null && pan.Length == 2:
                    owner.GestureRecognizers.OfType<PanGestureRecognizer>().FirstOrDefault()?.SendPan(owner,
                        double.Parse(pan[0], CultureInfo.InvariantCulture), double.Parse(pan[1], CultureInfo.InvariantCulture));
                    break;
                case "type" when input is Entry entry:
                    entry.Text = words.Length == 3 ? words[2] : "";
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }

        // The view whose gestures a touch on this element reaches: itself or the nearest parent that has any
        static View GestureOwner(Element element)
        {
            for (; element != null; element = element.Parent)
                if (element is View view && view.GestureRecognizers.Count > 0) return view;
            return null;
        }

        static void Show(Page mainPage)
        {
            shown = Current(mainPage);
            refresh = false;
            Console.WriteLine();
            Console.WriteLine("=== " + shown.Title + " ===");
            Inputs(shown, true);
        }

        // Walks the page in the order of its XAML; prints each visible element when asked, numbering the inputs
        static List<object> Inputs(Page page, bool print)
        {
            var inputs = new List<object>();
            void Line(string text, object input = null)
            {
                if (input != null) inputs.Add(input);
                if (print) Console.WriteLine((input != null ? "[" + inputs.Count + "] " : "    ") + text);
            }
            void Walk(object item)
            {
                if (item is VisualElement visual && !visual.IsVisible) return;
                switch (item)
                {
                    case Label label when !string.IsNullOrEmpty(label.Text):
                        Line(label.Text);
                        break;
                    case Button button:
                        Line("(" + button.Text + ")" + (button.FontSize > 0 ? " " + button.FontSize + " " + button.FontAttributes : "")
                            + (button.IsEnabled ? "" : " disabled"), button);
                        break;
                    case Entry entry:
                        Line("entry: " + entry.Text, entry);
                        break;
                    case Switch toggle:
                        Line("  switch: " + (toggle.IsToggled ? "on" : "off"), toggle);
                        break;
                    case Image image when image.Source != null:
                        Line("image: " + image.Source.File + (image.Scale != 1 ? " x" + image.Scale : "")
                            + (image.TranslationX != 0 || image.TranslationY != 0 ? " moved " + image.TranslationX + "," + image.TranslationY : ""),
                            GestureOwner(image) != null ? image : null);
                        break;
                    case ProgressBar bar:
                        Line("progress: " + Math.Round(bar.Progress * 100) + "% " + bar.BackgroundColor);
                        break;
                    case ListView list:
                        for (int i = 0; i < list.cells.Count; i++)
                        {
                            var cell = list.cells[i];
                            Line("row: " + string.Join(" | ", cell.Descendants().OfType<Label>().Select(l => l.Text)), (list, i));
                            foreach (var toggle in cell.Descendants().OfType<Switch>()) Walk(toggle);
                        }
                        return;
                }
                foreach (var child in Element.Contents(item)) Walk(child);
            }
            Walk(page);
            return inputs;
        }
    }
}
