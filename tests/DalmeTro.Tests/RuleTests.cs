/*
 * Plays quiz rounds through the inherited helpers and checks what the app shows and stores:
 * per-question scores, countdown colours, level status per area, total score and mode per area.
 * Assertions read labels on the current page or query App.db directly.
 */
using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace DalmeTro.Tests
{
    // The rules that the jobs rest on: score, countdown, modes and levels
    public class RuleTests : AppTests
    {
        [Fact]
        public void Score_bonus_and_colour_bands_follow_the_countdown()
        {
            Enter("Ana");
            var page = Play("Principiante", "EPC");
            var bar = page.FindByName<ProgressBar>("pBar");
            // Each pair is the number of timer ticks before answering and the bar colour expected
            // at that point, one per band.
            foreach (var (iTicks, strColour) in new[] { (1, "#FF92D050"), (11, "#FFFFC000"), (21, "#FFFF0000") })
            {
                for (int i = 0; i < iTicks; i++) page.Timer_Callback();
                Assert.Equal(strColour, bar.BackgroundColor.ToString());
                Answer(page, true);
                // A ReactionPage may follow an answer, and its button returns to the question so
                // the next pair can run.
                if (Current is ReactionPage) Tap(Current, "Ok, seguir jugando");
            }

            // The expected scores fall by 25 per band, and the summary shows their sum: 150 + 125
            // + 100 = 375.
            Assert.Equal(new[] { 150, 125, 100 }, page.question_list.Select(q => q.Score));
            Assert.Equal("Has logrado: 375", Current.FindByName<Label>("result").Text);
        }

        [Fact]
        public void Countdown_running_out_counts_as_too_late()
        {
            Enter("Ana");
            var page = Play("Principiante", "EPC");
            // The <= gives one tick beyond the base duration, so the countdown has surely run out
            // before any answer.
            for (int i = 0; i <= App.iBaseDuration; i++) page.Timer_Callback();

            Assert.Equal("¡Demasiado Tarde!", Current.FindByName<Label>("lReaction").Text);
            Assert.Equal(0, page.question_list[0].Score);
            Assert.False(page.question_list[0].Answered);
        }

        /// <summary>
        /// After failing EPC level 2, Principiante keeps both passed level-1 results (900). Experto
        /// clears only EPC level 1, keeping the other area's 450. Maestro clears both, leaving 0.
        /// </summary>
        [Theory]
        [InlineData("Principiante", "Superado", "Superado", 900)]
        [InlineData("Experto", "Superado", "No Realizado", 450)]
        [InlineData("Maestro", "No Realizado", "No Realizado", 0)]
        public void Failed_level_penalty_depends_on_the_mode(string strMode, string strOtherArea, string strSameArea, int iTotal)
        {
            Enter("Ana");
            OtherArea(PlayLevel(Play(strMode, "Conceptos Básicos"), true, true, true));
            Tap(PlayLevel(Play(strMode, "EPC"), true, true, true), "Continuar en la misma Área Temática");
            PlayLevel((QuestionPage)Current, true, true, false);

            Assert.Equal("Fallado", Status("EPC", 2));
            Assert.Equal(strSameArea, Status("EPC", 1));
            Assert.Equal(strOtherArea, Status("Conceptos Basicos", 1));
            Assert.Equal(iTotal, App.db.GetTotalScore());
            Assert.Equal(3, App.db.GetQuestionItems_AreasLevels(2, 2, 3).Count);
        }

        [Fact]
        public void A_changed_mode_resets_the_area_and_Maestro_resets_every_area()
        {
            Enter("Ana");
            OtherArea(PlayLevel(Play("Principiante", "Conceptos Básicos"), true, true, true));
            OtherArea(PlayLevel(Play("Principiante", "EPC"), true, true, true));

            // Changing EPC's mode clears its level 1 but leaves the other area and its 450 points.
            var page = Play("Experto", "EPC");
            Assert.Equal("No Realizado", Status("EPC", 1));
            Assert.Equal("Superado", Status("Conceptos Basicos", 1));
            Assert.Equal(450, App.db.GetTotalScore());
            OtherArea(PlayLevel(page, true, true, true));

            // Starting Maestro anywhere clears all scores and passes and stores mode 3 for every
            // area.
            Play("Maestro", "Salud y Seguridad");
            Assert.Equal(0, App.db.GetTotalScore());
            Assert.Empty(App.db.GetAllPassed());
            Assert.All(App.areas, a => Assert.Equal(3, App.db.GetMode(a.Name)));
        }

        [Fact]
        public void Passed_level_moves_on_to_the_next_level()
        {
            Enter("Ana");
            Tap(PlayLevel(Play("Principiante", "EPC"), true, true, true), "Continuar en la misma Área Temática");
            Assert.Equal("EPC, Nivel 2 (Q1/3)", Current.FindByName<Label>("lTitle").Text);

            OtherArea(PlayLevel((QuestionPage)Current, true, true, true));
            // A null mode reopens the area as stored, and the title shows play now starts at level
            // 3.
            Assert.Equal("EPC, Nivel 3 (Q1/3)", Play(null, "EPC").FindByName<Label>("lTitle").Text);
        }

        [Fact]
        public void All_levels_passed_leave_nothing_more_to_play_in_the_area()
        {
            Enter("Ana");
            var page = Play("Principiante", "EPC");
            // The loop starts at 1, so it passes every level except the last, which is played
            // below to reach the summary.
            for (int iLevel = 1; iLevel < App.iNumberOfLevelsPerArea; iLevel++)
            {
                Tap(PlayLevel(page, true, true, true), "Continuar en la misma Área Temática");
                page = (QuestionPage)Current;
            }
            var summary = PlayLevel(page, true, true, true);
            var output = new StringWriter();
            var console = Console.Out;
            // The no-more-questions notice goes to standard output, so it is captured here. The
            // finally block restores the console even if Tap throws.
            Console.SetOut(output);
            try
            {
                Tap(summary, "Continuar en la misma Área Temática");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Same(summary, Current);
            Assert.Contains("¡No hay más preguntas disponibles!", output.ToString());

            var start = OtherArea(summary);
            Assert.Equal("3", start.FindByName<Label>("lA2").Text);
            Tap(start, "EPC");
            // With no levels left, the mode page says so and keeps its start button disabled.
            Assert.StartsWith("¡No disponible!", Current.FindByName<Label>("lModeMessage").Text);
            Assert.False(Current.FindByName<Button>("bGoToQuestions").IsEnabled);
        }
    }
}
