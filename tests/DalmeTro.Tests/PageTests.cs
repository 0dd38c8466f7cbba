/*
 * Drives three pages through their named controls and gesture recognizers. Each page sits in a
 * NavigationPage, so a click or tap is judged by which page ends up on top.
 */
using System.Linq;
using DalmeTro;
using Xamarin.Forms;
using Xunit;

namespace DalmeTro.Tests
{
    // The pages that need no database, as the stand-in loads their XAML
    public class PageTests
    {
        [Fact]
        public void EntryPage_ignores_a_blank_name()
        {
            var page = new EntryPage();
            // Without a navigation stack there would be no CurrentPage to compare with.
            var navigation = new NavigationPage(page);

            // Three spaces count as a blank name, so the click must not push another page.
            page.FindByName<Entry>("eName").Text = "   ";
            page.FindByName<Button>("bTakeName").SendClicked();

            Assert.Same(page, navigation.CurrentPage);
        }

        [Fact]
        public void ReactionPage_shows_its_title_message_and_answer_and_goes_back()
        {
            // An empty root makes the pop visible: after the button, the root is current again.
            var root = new ContentPage();
            var navigation = new NavigationPage(root);
            var page = new ReactionPage("¡Respuesta Correcta!", "¡Bien Hecho!", "1", 150, 30, Color.Beige,
                "Q1. ¿Qué mide el MTBF?", "B. El tiempo medio entre fallos", Color.Black);
            navigation.PushAsync(page);

            Assert.Equal("¡Respuesta Correcta!", page.FindByName<Label>("lReaction").Text);
            Assert.Equal("¡Bien Hecho!", page.FindByName<Label>("lReactionMessage").Text);
            Assert.Equal("Q1. ¿Qué mide el MTBF?", page.FindByName<Label>("lReactionQuestion").Text);
            Assert.Equal("B. El tiempo medio entre fallos", page.FindByName<Label>("lReactionAnswer").Text);
            // The third constructor argument, "1", is expected to select reaction1.png.
            Assert.Equal("reaction1.png", page.FindByName<Image>("iReactionMessage").Source.File);

            page.FindByName<Button>("bGoToNextQuestion").SendClicked();
            Assert.Same(root, navigation.CurrentPage);
        }

        [Fact]
        public void ImagePage_double_tap_zooms_up_to_five_then_back_to_one_and_a_tap_closes_it()
        {
            var root = new ContentPage();
            var navigation = new NavigationPage(root);
            var page = new ImagePage("rodamiento.jpg", "Q1.", 0, 0, Color.Beige);
            navigation.PushAsync(page);
            var image = page.FindByName<Image>("bigimage");
            var taps = image.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            var doubleTap = taps.Single(t => t.NumberOfTapsRequired == 2);

            Assert.Equal("rodamiento.jpg", image.Source.File);
            // Select is lazy, so the five taps run only when ToArray enumerates it. Each tap
            // records the scale it leaves: 2, 3, 4, 5, then the fifth wraps back to 1.
            var scales = Enumerable.Range(0, 5).Select(i => { doubleTap.SendTapped(image); return image.Scale; });
            Assert.Equal(new double[] { 2, 3, 4, 5, 1 }, scales.ToArray());

            // The recognizer needing a single tap is the one expected to close the page.
            taps.Single(t => t.NumberOfTapsRequired == 1).SendTapped(image);
            Assert.Same(root, navigation.CurrentPage);
        }
    }
}
