/*
 * Exercises shared game services directly through reflection: the alert dialogs, the language
 * table and the stage table. Game types live in the session's own load context, so the tests reach
 * them by name through GameSession.Static, GameType and dynamic calls. Answers are recorded
 * through a callback bound to the game's own delegate type. The UI is driven only where a dialog
 * needs a click or key.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    public class CommonRuleTests
    {
        /// <summary>
        /// Collects each dialog answer in call order. Record has the shape the game's alert
        /// callback expects, so it can be bound to that delegate type.
        /// </summary>
        public class Answers
        {
            public readonly List<bool> Got = new List<bool>();

            public void Record(bool isConfirm)
            {
                Got.Add(isConfirm);
            }
        }

        [Fact]
        public void AlertsAnswerOkOrCancelAndAProgressWaitsForClose()
        {
            using (GameSession s = new GameSession())
            {
                TitleTests.ToTitle(s);
                dynamic alert = s.Static("SelvaTec.Common.AlertManager", "Instance");
                Answers answers = new Answers();
                // The delegate type is only known at run time inside the session, so Record is
                // bound to it by reflection instead of through a lambda.
                Delegate cb = Delegate.CreateDelegate(s.GameType("SelvaTec.Common.AlertManager+AlertManagerDelegate"), answers, "Record");
                alert.Confirm("t", "sure?", (dynamic)cb);
                s.Run("click OkBtn");
                alert.Confirm("t", "sure?", (dynamic)cb);
                // Escape cancels the second confirm. The two answers arrive as true, then false.
                s.Run("key Escape");
                Assert.Equal(new List<bool> { true, false }, answers.Got);

                alert.Message("just saying", null);
                Assert.Contains("MessageText: just saying", s.Run("texts"));
                s.Run("click OkBtn");
                Assert.False((bool)alert.IsVisible);

                // A progress dialog ignores Escape and stays up until Close is called. Its
                // callback is never run, so the answer count is still 2 afterwards.
                alert.Progress("working", false, (dynamic)cb);
                s.Run("key Escape");
                Assert.True((bool)alert.IsVisible);
                alert.Close();
                Assert.False((bool)alert.IsVisible);
                Assert.Equal(2, answers.Got.Count);
            }
        }

        [Fact]
        public void TextsFallBackToKoreanAndStageNamesFollowTheLanguage()
        {
            using (GameSession s = new GameSession())
            {
                dynamic language = s.Static("SelvaTec.Common.CommonLanguage", "Instance");
                dynamic stages = s.Static("SelvaTec.Common.CommonStage", "Instance");
                Type lang = s.GameType("SelvaTec.Common.CommonData+Language");
                dynamic ok = Enum.Parse(s.GameType("SelvaTec.Common.CommonLanguage+WORD"), "OK");
                // Language value 1 gives the English texts ("OK", "Desk 1") and value 2 gives the
                // Korean ones, and stage names switch along with the messages.
                language.ChangeLanguage((dynamic)Enum.ToObject(lang, 1));
                Assert.Equal("OK", (string)language.Message(ok));
                Assert.Equal("Desk 1", (string)stages.StageName("Stage1"));
                language.ChangeLanguage((dynamic)Enum.ToObject(lang, 2));
                Assert.Equal("확인", (string)language.Message(ok));
                Assert.Equal("책상 1", (string)stages.StageName("Stage1"));
                // A scene name that is not a stage, such as the title, gives an empty string
                // rather than null.
                Assert.Equal(string.Empty, (string)stages.StageName("GameTitle"));
            }
        }

        [Fact]
        public void TheStageTableFindsSingleAndMultiStagesAndTheBeachOpensByStars()
        {
            using (GameSession s = new GameSession())
            {
                dynamic stages = s.Static("SelvaTec.Common.CommonStage", "Instance");
                // Single stages are indexed from zero, so the 80 stages run from 0 to 79 and
                // Stage80 is index 79. A multi stage name gives -1, the last stage has no next
                // stage, and index 80 gives null.
                Assert.Equal(80, (int)stages.GetSingleStageCount);
                Assert.Equal(79, (int)stages.GetSingleStageIdx("Stage80"));
                Assert.Equal(-1, (int)stages.GetSingleStageIdx("MultiStage1"));
                Assert.Null(stages.GetNextSingleStageByName("Stage80"));
                Assert.Equal("Stage21", (string)stages.GetNextSingleStageByName("Stage20").Name);
                Assert.Null(stages.GetSingleStage(80));
                Assert.NotNull(stages.GetStageByName("MultiStage6"));
                // Stage21 is on page 1, while the first twenty stages share page 0.
                Assert.Equal(1, (int)stages.GetStageByName("Stage21").PageIndex);

                // One star on every desk, table and ground stage totals 60 stars, which is not
                // enough to open stage index 60. Clearing desk and table fully opens it. Phase 2
                // then counts as all three-star, while phase 3 does not.
                stages.Star1ClearDesk();
                stages.Star1ClearTable();
                stages.Star1ClearGround();
                Assert.Equal(60, (int)stages.StarCount);
                Assert.False((bool)stages.IsSingleUnlock(60));
                stages.AllClearDesk();
                stages.AllClearTable();
                Assert.True((bool)stages.IsSingleUnlock(60));
                Assert.True((bool)stages.ClearPhaseAllThreeStar(2));
                Assert.False((bool)stages.ClearPhaseAllThreeStar(3));
            }
        }
    }
}
