/*
 * Shows one question read-only: its title, its options as a list, the correct answer after a
 * Spanish label, and its image only when it has a file.
 */
using Xamarin.Forms;

namespace DalmeTro
{
    public partial class ViewQuestionPage : ContentPage
    {
        public ViewQuestionPage(QuestionItem question)
        {
            InitializeComponent();

            titleLabel.Text = question.Title;
            optionListView.ItemsSource = question.Options;
            answerLabel.Text = "Respuesta correcta: " + question.Answer;
            if (question.ImageFile != null)
                image.Source = ImageSource.FromFile(question.ImageFile);
        }
    }
}
