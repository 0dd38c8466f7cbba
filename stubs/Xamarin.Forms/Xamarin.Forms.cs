// Stand-in for Xamarin.Forms (no registry here serves it): only the types and members that DalmeTro
// calls or its XAML sets, written from those callers. Plain: no drawing, no layout.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public struct Color
    {
        readonly uint argb;
        Color(uint argb) { this.argb = argb; }

        public static readonly Color Black = FromHex("000000");
        public static readonly Color Beige = FromHex("F5F5DC");
        public static readonly Color LightYellow = FromHex("FFFFE0");

        public static Color FromHex(string hex)
        {
            hex = hex.TrimStart('#');
            // This stub takes only 6 or 8 hex digits, with or without a leading #. Xamarin.Forms
            // also reads the 3- and 4-digit short forms.
            return new Color(Convert.ToUInt32(hex.Length == 6 ? "FF" + hex : hex, 16));
        }

        internal static Color FromName(string name) => new Color((uint)System.Drawing.Color.FromName(name).ToArgb());

        /// <summary>
        /// This stub gives #AARRGGBB, while Xamarin.Forms prints the components in brackets. The
        /// tests compare colours through this text.
        /// </summary>
        public override string ToString() => "#" + argb.ToString("X8");
    }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }
        public double Left, Top, Right, Bottom;
    }

    public struct Rectangle
    {
        public Rectangle(double x, double y, double width, double height)
        {
            X = x; Y = y; Width = width; Height = height;
        }
        public double X, Y, Width, Height;
    }

    [Flags]
    public enum FontAttributes { None = 0, Bold = 1 }
    public enum NamedSize { Micro, Small, Medium, Large }
    public enum StackOrientation { Vertical, Horizontal }
    [Flags]
    public enum AbsoluteLayoutFlags { XProportional = 1, YProportional = 2, WidthProportional = 4, SizeProportional = 12 }
    public enum GestureStatus { Running, Completed }

    public class Easing
    {
        public static readonly Easing Linear = new Easing();
        public static readonly Easing CubicIn = new Easing();
    }

    public class ImageSource
    {
        public string File { get; private set; }
        public static ImageSource FromFile(string file) => new ImageSource { File = file };
    }

    public class Element
    {
        internal Element Parent;
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        /// <summary>
        /// An unknown name throws KeyNotFoundException here; in Xamarin.Forms it gives null.
        /// </summary>
        public T FindByName<T>(string name) => (T)names[name];

        // Every element below this one, in the order of the XAML: content properties and ListView rows
        public IEnumerable<Element> Descendants() => Contents(this).SelectMany(Walk);

        static IEnumerable<Element> Walk(object item) =>
            (item is Element element ? new[] { element } : Enumerable.Empty<Element>()).Concat(Contents(item).SelectMany(Walk));

        internal static IEnumerable<object> Contents(object item)
        {
            if (item is ListView list) return list.cells;
            var content = item.GetType().GetCustomAttribute<ContentPropertyAttribute>();
            object value = content == null ? item : item.GetType().GetProperty(content.Name).GetValue(item);
            if (value is IEnumerable items) return items.Cast<object>();
            return value == null || value == item ? Enumerable.Empty<object>() : new[] { value };
        }
    }

    public class VisualElement : Element
    {
        public Color BackgroundColor { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public double Scale { get; set; } = 1;
        public double TranslationX { get; set; }
        public double TranslationY { get; set; }
        /// <summary>
        /// These are fixed values because nothing is laid out. Xamarin.Forms reports the laid-out
        /// position and size, and gives -1 only before layout.
        /// </summary>
        public double X => 0;
        public double Y => 0;
        public double Width => -1;
        public double Height => -1;
        public double WidthRequest { get; set; } = -1;
        public double HeightRequest { get; set; } = -1;

        /// <summary>
        /// This stub moves the view at once and ignores length and easing. Xamarin.Forms animates,
        /// and completes with false unless the animation is cancelled.
        /// </summary>
        public Task<bool> TranslateTo(double x, double y, uint length = 250, Easing easing = null)
        {
            TranslationX = x;
            TranslationY = y;
            return Task.FromResult(true);
        }

        /// <summary>
        /// As with TranslateTo, the scale is set at once and the call completes with true.
        /// </summary>
        public Task<bool> ScaleTo(double scale, uint length = 250, Easing easing = null)
        {
            Scale = scale;
            return Task.FromResult(true);
        }
    }

    public class View : VisualElement
    {
        public IList<GestureRecognizer> GestureRecognizers { get; } = new List<GestureRecognizer>();
    }

    public class Label : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
    }

    public class Button : View
    {
        public string Text { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public event EventHandler Clicked;

        public void SendClicked()
        {
            if (IsEnabled) Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Entry : View
    {
        public string Text { get; set; }
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
    }

    public class ProgressBar : View
    {
        public double Progress { get; set; }

        /// <summary>
        /// This stub sets the value at once and ignores length and easing, unlike the animated
        /// Xamarin.Forms method.
        /// </summary>
        public Task<bool> ProgressTo(double value, uint length, Easing easing)
        {
            Progress = value;
            return Task.FromResult(true);
        }
    }

    public class ToggledEventArgs : EventArgs
    {
        public ToggledEventArgs(bool value) { Value = value; }
        public bool Value { get; }
    }

    public class Switch : View
    {
        bool _isToggled;
        public event EventHandler<ToggledEventArgs> Toggled;

        public bool IsToggled
        {
            get => _isToggled;
            set
            {
                if (_isToggled == value) return;
                _isToggled = value;
                Toggled?.Invoke(this, new ToggledEventArgs(value));
            }
        }
    }

    public class Layout : View
    {
        public Thickness Padding { get; set; }
    }

    [ContentProperty("Children")]
    public class Layout<T> : Layout where T : View
    {
        public IList<T> Children { get; } = new List<T>();
    }

    public class StackLayout : Layout<View>
    {
        public StackOrientation Orientation { get; set; }
        public double Spacing { get; set; }
    }

    public class Grid : Layout<View> { }

    public class AbsoluteLayout : Layout<View>
    {
        /// <summary>
        /// Both do nothing in this stub; in Xamarin.Forms they store the child's bounds and flags
        /// for the layout.
        /// </summary>
        public static void SetLayoutBounds(View view, Rectangle bounds) { }
        public static void SetLayoutFlags(View view, AbsoluteLayoutFlags flags) { }
    }

    [ContentProperty("Content")]
    public class ScrollView : Layout
    {
        public View Content { get; set; }
    }

    [ContentProperty("Root")]
    public class TableView : View
    {
        public TableRoot Root { get; set; }
    }

    public class TableRoot : List<TableSection> { }
    public class TableSection : List<Cell> { }

    public class Cell : Element
    {
        internal object item;
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        public View View { get; set; }
    }

    public class DataTemplate
    {
        readonly XElement xml;
        readonly Element root;

        internal DataTemplate(XElement xml, Element root)
        {
            this.xml = xml;
            this.root = root;
        }

        internal Cell CreateCell(object item)
        {
            var cell = (Cell)Xaml.Extensions.Create(xml, root, item);
            cell.item = item;
            return cell;
        }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object item) { Item = item; }
        public object Item { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) { SelectedItem = selectedItem; }
        public object SelectedItem { get; }
    }

    public class ListView : View
    {
        internal readonly List<Cell> cells = new List<Cell>();
        IEnumerable _itemsSource;
        object _selectedItem;

        public bool HasUnevenRows { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                _itemsSource = value;
                cells.Clear();
                // Cells are made only here, so the template must be set before the source, and
                // later changes to an observable source are not followed. Xamarin.Forms handles
                // both.
                if (ItemTemplate != null)
                    foreach (var item in value)
                        cells.Add(ItemTemplate.CreateCell(item));
            }
        }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value)) return;
                _selectedItem = value;
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value));
            }
        }

        public void NotifyRowTapped(int index)
        {
            SelectedItem = cells[index].item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(cells[index].item));
        }
    }

    public class GestureRecognizer : Element { }

    public class TapGestureRecognizer : GestureRecognizer
    {
        public int NumberOfTapsRequired { get; set; } = 1;
        public event EventHandler Tapped;
        public void SendTapped(View sender) => Tapped?.Invoke(sender, EventArgs.Empty);
    }

    public class PanUpdatedEventArgs : EventArgs
    {
        public PanUpdatedEventArgs(GestureStatus type, double totalx, double totaly)
        {
            StatusType = type; TotalX = totalx; TotalY = totaly;
        }
        public GestureStatus StatusType { get; }
        public double TotalX { get; }
        public double TotalY { get; }
    }

    public class PanGestureRecognizer : GestureRecognizer
    {
        public event EventHandler<PanUpdatedEventArgs> PanUpdated;

        // A whole pan: the finger moves by (totalX, totalY), then lifts; as on the phone, Completed carries no totals
        public void SendPan(View sender, double totalX, double totalY)
        {
            PanUpdated?.Invoke(sender, new PanUpdatedEventArgs(GestureStatus.Running, totalX, totalY));
            PanUpdated?.Invoke(sender, new PanUpdatedEventArgs(GestureStatus.Completed, 0, 0));
        }
    }

    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync(bool animated);
        void RemovePage(Page page);
    }

    public class Page : VisualElement
    {
        public string Title { get; set; }
        public INavigation Navigation { get; internal set; }

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        internal void SendAppearing() => OnAppearing();
        internal void SendDisappearing() => OnDisappearing();

        /// <summary>
        /// This stub prints the alert and completes at once. Xamarin.Forms shows a dialog and
        /// completes when the user closes it.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            Console.WriteLine("!! " + title + " " + message + " [" + cancel + "]");
            return Task.CompletedTask;
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public View Content { get; set; }
    }

    public class NavigationPage : Page, INavigation
    {
        readonly List<Page> stack = new List<Page>();

        public NavigationPage(Page root)
        {
            Navigation = this;
            stack.Add(root);
            root.Navigation = this;
            root.SendAppearing();
        }

        public Page CurrentPage => stack[stack.Count - 1];

        public Task PushAsync(Page page)
        {
            CurrentPage.SendDisappearing();
            stack.Add(page);
            page.Navigation = this;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync(bool animated)
        {
            if (stack.Count == 1) return Task.FromResult<Page>(null);
            var page = CurrentPage;
            stack.Remove(page);
            page.SendDisappearing();
            CurrentPage.SendAppearing();
            return Task.FromResult(page);
        }

        public void RemovePage(Page page)
        {
            if (page == CurrentPage) PopAsync(false);
            else stack.Remove(page);
        }
    }

    public class Application
    {
        public Page MainPage { get; set; }
    }

    public static class Device
    {
        // The one UI loop: timer ticks wait here until the host runs them, one at a time
        internal static readonly BlockingCollection<Action> loop = new BlockingCollection<Action>();

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Task.Delay(interval).ContinueWith(_ => loop.Add(() =>
            {
                if (callback()) StartTimer(interval, callback);
            }));
        }

        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            // These sizes are fixed for every element type; Xamarin.Forms asks the platform, so
            // real sizes vary by device.
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }
    }

    public static class DependencyService
    {
        static readonly List<Type> types = new List<Type>();

        public static void Register<T>() where T : class, new() => types.Add(typeof(T));

        public static T Get<T>() where T : class =>
            (T)Activator.CreateInstance(types.Last(type => typeof(T).IsAssignableFrom(type)));
    }
}
