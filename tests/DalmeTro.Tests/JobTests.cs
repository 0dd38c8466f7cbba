using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace DalmeTro.Tests
{
    // One test a job, from the name entry on, as the start joins the pages
    public class JobTests : AppTests
    {
        [Fact]
        public void Job1_name_is_trimmed_and_cut_to_15_characters()
        {
            // Trimming leaves the 24-character "Ana María de los Ángeles". Its first 15 characters
            // are "Ana María de lo".
            var start = Enter("  Ana María de los Ángeles  ");

            Assert.Equal("Puntuación Total de Ana María de lo: 0", start.FindByName<Label>("AllLevels").Text);
        }

        [Fact]
        public void Job2_area_page_shows_the_total_score_and_each_highest_level_passed_with_its_mode()
        {
            Enter("Ana");
            // Three right answers at 150 points each give the 450 total. EPC's label and image
            // carry suffix 2, so lA2 must show level 1 while the untouched area 1 keeps 0 and its
            // first background.
            var start = OtherArea(PlayLevel(Play("Experto", "EPC"), true, true, true));

            Assert.Equal("Puntuación Total de Ana: 450", start.FindByName<Label>("AllLevels").Text);
            Assert.Equal("1", start.FindByName<Label>("lA2").Text);
            Assert.Equal("background2.jpg", start.FindByName<Image>("iA2").Source.File);
            Assert.Equal("0", start.FindByName<Label>("lA1").Text);
            Assert.Equal("background1.jpg", start.FindByName<Image>("iA1").Source.File);
        }

        [Fact]
        public void Job3_chosen_mode_button_grows_and_turns_bold()
        {
            var start = Enter("Ana");
            Tap(start, "Maestro");

            // Taken with Job4 and Job6, the expected mode numbers are Principiante 1 (the
            // default), Experto 2 and Maestro 3.
            Assert.Equal(3, start.iMode);
            var master = start.FindByName<Button>("bMaster");
            var novice = start.FindByName<Button>("bNovice");
            Assert.True(master.FontSize > novice.FontSize);
            Assert.Equal(FontAttributes.Bold, master.FontAttributes);
            Assert.Equal(FontAttributes.None, novice.FontAttributes);
        }

        [Fact]
        public void Job4_area_button_shows_the_chosen_mode_or_the_last_one_with_its_rule()
        {
            var start = Enter("Ana");
            Tap(start, "Mantenimiento Predictivo");
            var page = Current;
            // With no mode tapped yet, the mode page names the stored mode, Principiante. It also
            // takes the colour of App.areas[2].
            Assert.Equal(App.areas[2].Bkcolor, page.BackgroundColor);
            Assert.Equal("El Modo seleccionado de la última vez es Principiante. Al menos una respuesta incorrecta falla en todo el nivel.",
                page.FindByName<Label>("lModeMessage").Text);

            Tap(page, "Cancelar, volver para seleccionar de nuevo");
            // Choosing a mode first makes the page name that mode and its whole-area rule instead
            // of the one-level rule.
            Tap(start, "Experto");
            Tap(start, "Mantenimiento Predictivo");
            Assert.Equal(" Modo Experto", Current.FindByName<Label>("lSelectedMode").Text);
            Assert.Equal("Has seleccionado jugar como Experto. ¡Al menos una respuesta incorrecta falla en toda el Área!",
                Current.FindByName<Label>("lModeMessage").Text);
        }

        [Fact]
        public void Job5_random_trivial_opens_the_mode_page_of_an_area()
        {
            // The test only checks that the colour belongs to some area, and that the mode is
            // Principiante since none was chosen.
            Tap(Enter("Ana"), "Jugar un Trivial Aleatorio");

            Assert.IsType<ModeMessagePage>(Current);
            Assert.Contains(Current.BackgroundColor, App.areas.Select(a => a.Bkcolor));
            Assert.Equal(" Modo Principiante", Current.FindByName<Label>("lSelectedMode").Text);
        }

        [Fact]
        public void Job6_mode_page_stores_the_mode_and_opens_the_first_level_not_passed()
        {
            var start = Enter("Ana");
            Tap(start, "EPC");
            Tap(Current, "Cancelar, volver para seleccionar de nuevo");
            // Cancel pops back to the same StartPage instance.
            Assert.Same(start, Current);

            var question = Play("Experto", "EPC");

            Assert.Equal("EPC, Nivel 1 (Q1/3)", question.FindByName<Label>("lTitle").Text);
            // Only the played area stores 2. The database key "Conceptos Basicos" has no accent,
            // unlike the button text.
            Assert.Equal(2, App.db.GetMode("EPC"));
            Assert.Equal(1, App.db.GetMode("Conceptos Basicos"));
        }

        [Fact]
        public void Job7_question_shows_its_options_and_countdown_and_scores_the_answer()
        {
            Enter("Ana");
            var page = Play("Principiante", "Salud y Seguridad");
            // The test calls the tick directly instead of waiting for Device.StartTimer, so
            // exactly one tick has run.
            page.Timer_Callback();

            Assert.StartsWith("Q1. ", page.FindByName<Label>("titleLabel").Text);
            Assert.Equal(new[] { "A. ", "B. ", "C. ", "D. " },
                Rows(page.FindByName<ListView>("questionListView")).Select(r => r.Substring(0, 3)));
            Assert.Equal("Tiempo restante: 30 s", page.FindByName<Label>("text_time").Text);
            Assert.Equal("#FF92D050", page.FindByName<ProgressBar>("pBar").BackgroundColor.ToString());

            Answer(page, true);
            // A right answer scores 150 and reaches the database total at once, before the level
            // ends.
            Assert.Equal(150, page.question_list[0].Score);
            Assert.Equal(150, App.db.GetTotalScore());

            // The back key leaves the next question: its countdown stops
            Tap(Current, "Ok, seguir jugando");
            page.Timer_Callback();
            navigation.PopAsync(true);
            // Wait lets a second and a half of queued ticks run on the host loop. The label keeps
            // its value from the single direct tick.
            Wait();
            Assert.Equal("Tiempo restante: 30 s", page.FindByName<Label>("text_time").Text);
        }

        [Fact]
        public void Job8_reaction_page_tells_right_or_wrong_and_returns_to_the_next_question()
        {
            Enter("Ana");
            var page = Play("Principiante", "Mantenimiento Correctivo");
            var first = page.cur_question;
            // The answer letter indexes Options; for example, answer "C" gives index 2.
            string strRight = first.Options["ABCD".IndexOf(first.Answer)].Content;

            Answer(page, true);
            Assert.Equal("¡Respuesta Correcta!", Current.FindByName<Label>("lReaction").Text);
            Assert.Equal(first.Title, Current.FindByName<Label>("lReactionQuestion").Text);
            Assert.Equal(strRight, Current.FindByName<Label>("lReactionAnswer").Text);
            Wait();     // the next question's countdown waits for the reaction page to close
            Tap(Current, "Ok, seguir jugando");
            Assert.Same(page, Current);
            Assert.StartsWith("Q2. ", page.FindByName<Label>("titleLabel").Text);

            // A wrong answer toggles the next option, wrapping round: for answer "D", 3 + 1 = 4
            // and 4 % 4 = 0, which picks A.
            Answer(page, false);
            // A wrong answer is timed at the full base duration, and the reaction page leaves the
            // right answer blank.
            Assert.Equal(App.iBaseDuration, page.question_list[1].AnswerTime);
            Assert.Equal("¡Respuesta Incorrecta!", Current.FindByName<Label>("lReaction").Text);
            Assert.Equal("", Current.FindByName<Label>("lReactionAnswer").Text);
        }

        [Fact]
        public void Job9_level_summary_lists_each_answer_and_the_total()
        {
            Enter("Ana");
            var question = Play("Principiante", "Conceptos Básicos");
            // The letters are read before playing; each row then reads position | answer | 30 s |
            // 150.
            var answers = question.question_list.Select(q => q.Answer).ToList();
            var summary = PlayLevel(question, true, true, true);

            Assert.Equal(answers.Select((a, i) => (i + 1) + " | " + a + " | 30 s | 150"), Rows(summary.FindByName<ListView>("summaryListView")));
            Assert.Equal("Has logrado: 450", summary.FindByName<Label>("result").Text);
            Assert.Equal("¡Enhorabuena! Has pasado este nivel. Tu nivel actual es 1", summary.FindByName<Label>("lSummary").Text);
            // Status reads GetLevels(area)[iLevel - 1], so level 1 is element 0.
            Assert.Equal("Superado", Status("Conceptos Basicos", 1));
        }

        [Fact]
        public void Job10_summary_retries_a_failed_level_or_goes_to_another_area()
        {
            Enter("Ana");
            // In Principiante mode, one wrong answer fails the level, so the current level stays
            // 0.
            var summary = PlayLevel(Play("Principiante", "EPC"), true, false, true);
            Assert.Equal("Desafortunadamente, has fallado este nivel. Tu nivel actual es 0.", summary.FindByName<Label>("lSummary").Text);

            var question = summary._question_list[1];
            // Row index 1 is the second question, the one answered wrongly.
            summary.FindByName<ListView>("summaryListView").NotifyRowTapped(1);
            Assert.IsType<ViewQuestionPage>(Current);
            Assert.Equal(question.Title, Current.FindByName<Label>("titleLabel").Text);
            Assert.Equal(question.Options.Select(o => o.Content), Rows(Current.FindByName<ListView>("optionListView")));
            Assert.Equal("Respuesta correcta: " + question.Answer, Current.FindByName<Label>("answerLabel").Text);
            navigation.PopAsync(true);

            // Retrying restarts at question 1 of level 1, the first level not passed.
            Tap(summary, "Continuar en la misma Área Temática");
            Assert.Equal("EPC, Nivel 1 (Q1/3)", Current.FindByName<Label>("lTitle").Text);

            // The total is 450 even though the failed attempt also had two right answers.
            var start = OtherArea(PlayLevel((QuestionPage)Current, true, true, true));
            Assert.Equal("Puntuación Total de Ana: 450", start.FindByName<Label>("AllLevels").Text);

            // Back to the first summary: its level has no question left to play
            while (Current != summary) navigation.PopAsync(true);
            Tap(summary, "Continuar en la misma Área Temática");
            Assert.False(Current.FindByName<Button>("btn_submit").IsEnabled);
        }

        [Fact]
        public void Job11_question_image_opens_the_image_page_and_a_tap_returns()
        {
            Enter("Ana");
            var page = Play("Principiante", "Mantenimiento Preventivo");
            // The loop answers right until a question with an image file is current.
            while (page.cur_question.ImageFile == null)
            {
                Answer(page, true);
                Tap(Current, "Ok, seguir jugando");
            }
            var question = page.cur_question;
            var gImage = page.FindByName<Grid>("gImage");

            gImage.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(gImage);
            var image = Current.FindByName<Image>("bigimage");
            Assert.Equal(question.ImageFile, image.Source.File);

            Pan(image, 10, 20);
            Pan(image, 5, 5);
            // SendPan reports each pan's totals and then a Completed with zeros. The expected (15,
            // 25) = (10, 20) + (5, 5) therefore means each finished pan is added to the earlier
            // offset.
            Assert.Equal((15.0, 25.0), (image.TranslationX, image.TranslationY));

            // The single tap must return to the same question without advancing.
            image.GestureRecognizers.OfType<TapGestureRecognizer>().First(t => t.NumberOfTapsRequired == 1).SendTapped(image);
            Assert.Same(page, Current);
            Assert.Same(question, page.cur_question);

            // The question page's grid keeps pan offsets the same way as the big image.
            Pan(gImage, 10, 20);
            Pan(gImage, 5, 5);
            Assert.Equal((15.0, 25.0), (gImage.TranslationX, gImage.TranslationY));
        }

        /// <summary>
        /// Single fails the test unless the view has exactly one pan recognizer.
        /// </summary>
        static void Pan(View view, double dX, double dY) =>
            view.GestureRecognizers.OfType<PanGestureRecognizer>().Single().SendPan(view, dX, dY);

        [Fact]
        public void Job12_achievements_list_every_area_level_and_status()
        {
            Enter("Ana");
            OtherArea(PlayLevel(Play("Principiante", "EPC"), true, true, true));
            Tap(Current, "Comprueba sus Logros");

            var rows = Rows(Current.FindByName<ListView>("overallListView"));
            // The 18 rows list every level of every area, with EPC's first level at row 3.
            Assert.Equal(18, rows.Length);
            Assert.Equal("Conceptos Basicos | Nivel 1 | No Realizado", rows[0]);
            Assert.Equal("EPC | Nivel 1 | Superado", rows[3]);

            Tap(Current, "Volver a las Áreas Temáticas");
            Assert.Equal("Puntuación Total de Ana: 450", Current.FindByName<Label>("AllLevels").Text);
        }

        [Fact]
        public void Job13_reset_clears_every_result_after_confirming_only()
        {
            Enter("Ana");
            var start = OtherArea(PlayLevel(Play("Principiante", "EPC"), true, true, true));

            Tap(start, "Restablecer Todos los Resultados");
            // Cancelling keeps the page and the stored score.
            Tap(Current, "CANCELAR, NO RESTABLECER");
            Assert.Same(start, Current);
            Assert.Equal(450, App.db.GetTotalScore());

            Tap(start, "Restablecer Todos los Resultados");
            Tap(Current, "SÍ, ADELANTE Y RESTABLECE");
            // Confirming clears the total, the EPC level label and every passed level in the
            // database.
            Assert.Equal("Puntuación Total de Ana: 0", Current.FindByName<Label>("AllLevels").Text);
            Assert.Equal("0", Current.FindByName<Label>("lA2").Text);
            Assert.Empty(App.db.GetAllPassed());
        }

        [Fact]
        public void Job14_about_page_says_what_DalmeTro_is_and_the_back_key_leaves_it()
        {
            var start = Enter("Ana");
            Tap(start, "About");

            Assert.IsType<AboutPage>(Current);
            // Any label under the page that mentions "mantenimiento industrial" satisfies the
            // check.
            Assert.Contains(Current.Descendants().OfType<Label>(), l => l.Text.Contains("mantenimiento industrial"));
            navigation.PopAsync(true);
            Assert.Same(start, Current);
        }

        [Fact]
        public void Job15_exit_closes_the_database_and_ends_the_program()
        {
            Tap(Enter("Ana"), "Salir");

            Assert.True(App.bCloseAll);
            // After Salir the connection is closed, so any further query must throw.
            Assert.ThrowsAny<System.Exception>(() => App.db.GetTotalScore());
        }
    }
}
