/*
 * Plays the multiplayer game end to end: each GameSession is one player, and the sessions of a
 * test share a port so they can meet. Until advances all sessions side by side in 0.1-second game
 * steps until a condition holds, so that messages between them keep flowing. Progress is read from
 * statics such as NetNumber and IsHost, from UI Text components found by path, and from the Korean
 * log lines each session prints. The rules region calls game classes directly by reflection, with
 * no network.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    public class MultiTests
    {
        private const string State = "SelvaTec.Common.CommonState";
        /// <summary>
        /// These flags reach private members, both instance and static, as used by Set and by the
        /// reflected rule methods.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Runs the sessions a tenth of a second at a time, side by side as players do, until done.</summary>
        private static void Until(Func<bool> done, params GameSession[] all)
        {
            // The limit is wall-clock time, not game time. If the condition already holds, no step
            // is run.
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(sw.Elapsed.TotalSeconds < 20, "timed out");
                // Each round advances every session by 0.1 game seconds. A session left out of the
                // list, such as a host that has left, is not run at all.
                foreach (GameSession s in all)
                    s.Run("wait 0.1");
                Thread.Sleep(2);
            }
        }

        private static GameSession[] Players(int port, params string[] cars)
        {
            // Names take the form p1_Car1, p2_Car2 and so on, built from the 1-based position and
            // the car. The results tests expect these exact nicks. Each test passes its own port,
            // so players from different tests never meet.
            return cars.Select((car, i) => new GameSession(user: "p" + (i + 1) + "_" + car, port: port)).ToArray();
        }

        /// <summary>From the intro to the lobby with the given saved car and rank points.</summary>
        private static void ToLobby(GameSession s, string car = "Car1", int points = 0)
        {
            TitleTests.ToTitle(s);
            // The car and rank points are written straight into the saved data after the title.
            // The start click and the 2-second wait then let the lobby pick them up.
            Data(s).CarModel = car;
            Data(s).AddRankPoint(points);
            s.Run("click startBtn", "wait 2");
        }

        private static dynamic Data(GameSession s)
        {
            return s.Static("SelvaTec.Player.PlayerDataManager", "Instance");
        }

        private static string Text(GameSession s, string path)
        {
            // If nothing exists at the path, reading .text on the null dynamic throws, so this
            // helper is for objects known to exist.
            return s.Component(path, "UnityEngine.UI.Text").text;
        }

        private static int Number(GameSession s)
        {
            // NetNumber is the player's seat in the room. The tests expect seats 0 to n-1 with no
            // gaps.
            return (int)s.Static(State, "NetNumber");
        }

        private static bool Shown(GameSession s, string path)
        {
            // Unlike GameSession.IsActive, this gives false for a path that does not exist yet,
            // which lets Until poll objects that appear later.
            dynamic go = s.Find(path);
            return go != null && go.activeInHierarchy;
        }

        private static int Count(GameSession s, string text)
        {
            // Splitting around the text gives one more piece than the number of matches. For
            // example, two count lines give three pieces, so the result is 2.
            return s.Output.Split(text).Length - 1;
        }

        private static bool Counted(GameSession s)
        {
            // Matches the log line the game prints once counting finishes, so a rematch adds a
            // second one.
            return Count(s, "[log] 카운팅 완료!") > 0;
        }

        private static bool Results(GameSession s)
        {
            return s.Output.Contains("[log] 리절트 딜레이.");
        }

        private static void Set(GameSession s, string type, string field, object value)
        {
            // Unlike GameSession.SetStatic, this parses no enum names, so enum values are passed
            // in already built by the Enum helper.
            s.GameType(type).GetField(field, Any).SetValue(null, value);
        }

        private static object Enum(GameSession s, string type, string name)
        {
            // This name hides System.Enum inside the class, so the parse call has to be fully
            // qualified.
            return System.Enum.Parse(s.GameType(type), name);
        }

        #region Lobby
        [Fact]
        public void LobbyShowsTheSavedCarAndPointsAndEveryWayOutReturnsToTheMenu()
        {
            using (GameSession s = new GameSession(user: "solo", port: 17711))
            {
                // Here 123 points show as five digit images, each sprite name ending in one digit,
                // which read back as the zero-padded "00123".
                ToLobby(s, "Car7", 123);
                Assert.False(s.IsActive("signManager"));
                Assert.True(s.IsActive("menuManager"));
                Assert.Equal("자동차 7", Text(s, "abilityManager/CarNameText"));
                Assert.True((float)s.Component("abilityManager/SpeedGauge", "UnityEngine.UI.Image").fillAmount > 0f);
                string points = "";
                for (int i = 0; i < 5; i++)
                    points += ((string)s.Component("rankManager/numbers" + i, "UnityEngine.UI.Image").sprite.name).Last();
                Assert.Equal("00123", points);
                Assert.Contains("[social] leaderboard screen", s.Run("click LeaderBoardBtn"));

                // With only one player, a 1-on-1 search stays on the wait screen until it is
                // cancelled. The 4-player search is still waiting after 4 seconds but is back at
                // the menu by 5.5 seconds. Joining a friend with no room to join leaves the menu
                // showing.
                s.Run("click Rank1on1Btn", "wait 1");
                Assert.True(s.IsActive("waitManager"));
                Assert.StartsWith("연결 중..", Text(s, "waitManager/message"));
                s.Run("click cancelBtn");
                Assert.True(s.IsActive("menuManager"));
                s.Run("click Rank4PBtn", "wait 4");
                Assert.True(s.IsActive("waitManager"));
                s.Run("wait 1.5");
                Assert.True(s.IsActive("menuManager"));
                s.Run("click FriendJoinBtn", "wait 0.2");
                Assert.True(s.IsActive("menuManager"));

                s.Run("click FriendCreateBtn");
                Assert.Equal(new[] { "책상 경주장", "주방 경주장", "거리 경주장", "해변 경주장", "책상 멀리가기", "거리 멀리가기" },
                    Enumerable.Range(1, 6).Select(i => Text(s, "MultiStage" + i + "/StageText")));
                // Starting with no stage selected raises an alert. OK has to dismiss it before a
                // stage can be picked.
                Assert.Contains("스테이지를 하나 이상 선택해 주세요.", s.Run("click stageManager/startBtn", "texts"));
                s.Run("click OkBtn", "click MultiStage1", "click stageManager/startBtn", "wait 1");
                Assert.True(s.IsActive("waitManager"));
                // Practice skips the wait. It loads the chosen MultiStage5 scene, sets the game
                // state to PRACTICE and spawns the practice controller.
                s.Run("click cancelBtn", "click PracticeBtn", "click MultiStage5", "click stageManager/startBtn", "wait 2");
                Assert.Contains("MultiStage5", s.Run("scene"));
                Assert.Equal("PRACTICE", s.Static(State, "Game").ToString());
                Assert.NotNull(s.Find("PracticeGameControl(Clone)"));
                Assert.DoesNotContain("[error]", s.Output);
            }
        }
        #endregion

        #region Race
        /// <summary>From the lobby, a friendly race on MultiStage2 that a creates and wins, to the result buttons.</summary>
        private static void FriendlyRaceToResults(GameSession a, GameSession b, GameSession[] p)
        {
            ToLobby(a);
            ToLobby(b, "Car2");
            // The static is set on a's game only.
            Set(a, "PlayGames.Room", "StartGraceSeconds", 0f);
            a.Run("click FriendCreateBtn", "click MultiStage2", "click stageManager/startBtn");
            b.Run("click FriendJoinBtn");
            // The three waits must come in this order: both sessions finish counting, then a's
            // input ends the race, then both show results, and then the end buttons appear. These
            // are newGameBtn for host a and friendBtn for guest b.
            Until(() => Counted(a) && Counted(b), p);
            a.Run("mouse 360 600 down", "mouse 360 400 move", "mouse 360 400 up", "trigger Car1(Clone) Score100");
            Until(() => Results(a) && Results(b), p);
            Until(() => Shown(a, "newGameBtn") && Shown(b, "friendBtn"), p);
        }

        [Fact]
        public void Ranked1on1RaceFromTheLobbyToResultsOnBoth()
        {
            GameSession[] p = Players(17712, "Car1", "Car2");
            GameSession a = p[0], b = p[1];
            try
            {
                ToLobby(a);
                ToLobby(b, "Car2");
                a.Run("click Rank1on1Btn");
                b.Run("click Rank1on1Btn");
                Until(() => Counted(a) && Counted(b), p);
                // Exactly one player hosts, and the seat numbers are 0 and 1.
                Assert.NotEqual((bool)a.Static(State, "IsHost"), (bool)b.Static(State, "IsHost"));
                Assert.Equal(1, Number(a) + Number(b));
                Assert.Equal(a.Run("scene"), b.Run("scene"));
                // Each car stands at the same x on both sessions and at y 0 on the guest, with the
                // two cars at different x values.
                foreach (string car in new[] { "Car1(Clone)", "Car2(Clone)" })
                {
                    Assert.Equal((float)a.Find(car).transform.position.x, (float)b.Find(car).transform.position.x);
                    Assert.Equal(0f, (float)b.Find(car).transform.position.y);
                }
                Assert.NotEqual((float)a.Find("Car1(Clone)").transform.position.x, (float)a.Find("Car2(Clone)").transform.position.x);

                a.Run("click EmotionBtn", "click Emotion3");
                // An emotion a picks shows on b under a's seat number. b polls until the sprite is
                // set, since it arrives over the network.
                Until(() => b.Component("PlayerAvatar" + Number(a), "SpriteLoader").EmotionImage.sprite != null, p);
                Assert.Equal("Image/Multi/Emotion/Emo3", (string)b.Component("PlayerAvatar" + Number(a), "SpriteLoader").EmotionImage.sprite.name);

                a.Run("mouse 360 600 down", "mouse 360 400 move", "mouse 360 400 up", "trigger Car1(Clone) Score100");
                Func<GameSession, float> y = s => (float)s.Find("Car1(Clone)").transform.position.y;
                // The wait also requires car1's height to agree on both sessions within 0.001, so
                // that b's copy has caught up before the picker, drawn 2 units above it, is
                // checked to three decimal places.
                Until(() => a.Output.Contains("결과 :") && Math.Abs(y(a) - y(b)) < 0.001f, p);
                dynamic seen = b.Find("Car1(Clone)").transform.position;
                Assert.True(y(a) > 1f);
                Assert.True(b.IsActive("picker" + Number(a)));
                Assert.Equal((float)seen.y + 2f, (float)b.Find("picker" + Number(a)).transform.position.y, 3);

                Until(() => Results(a) && Results(b), p);
                Assert.Contains("[log] 시간끝.", b.Output);
                foreach (GameSession s in p)
                {
                    // b's +5 points and 10 gold are the retired values in the rank table checked
                    // below, not the 10 and 60 given for second place. This matches the time-up
                    // log that b printed. Both sessions show the same list.
                    Assert.Equal(new[] { "p1_Car1", "+30", "100", "p2_Car2", "+5", "10" }, new[] { 0, 1 }.SelectMany(i =>
                        new[] { "nick", "rankPoint", "gold" }.Select(f => Text(s, "itemList" + i + "/" + f))));
                    Assert.Equal("랭크 대전 결과", Text(s, "RaceResultTitleText"));
                }
                Assert.Contains("[playgames] leaderboard TOP_RACER: 30", a.Output);
                Assert.Contains("[playgames] leaderboard TOP_RACER: 5", b.Output);

                Until(() => Shown(a, "newGameBtn") && Shown(b, "lobbyBtn"), p);
                a.Run("click newGameBtn");
                b.Run("click lobbyBtn");
                Until(() => Shown(a, "waitManager") && Shown(b, "menuManager"), p);
                // After the restart, a's 30 points and 100 coins come back from its data folder.
                // ToLobby added no points, so these are just the win.
                a.Restart();
                Assert.Equal(30, (int)Data(a).RankPoint);
                Assert.Equal(100, (int)Data(a).Coin);
                Assert.DoesNotContain("[error]", a.Output + b.Output);
            }
            finally
            {
                foreach (GameSession s in p)
                    s.Dispose();
            }
        }

        [Fact]
        public void Ranked4PlayerRaceGoesOnWhenTheHostLeaves()
        {
            GameSession[] p = Players(17713, "Car1", "Car2", "Car3", "Car4");
            try
            {
                for (int i = 0; i < 4; i++)
                    ToLobby(p[i], "Car" + (i + 1));
                foreach (GameSession s in p)
                    s.Run("click Rank4PBtn");
                Until(() => p.All(Counted), p);
                // Four players fill seats 0 to 3, each taken once, and exactly one of them hosts.
                Assert.Equal(new[] { 0, 1, 2, 3 }, p.Select(Number).OrderBy(n => n));
                GameSession host = p.Single(s => (bool)s.Static(State, "IsHost"));
                GameSession[] rest = p.Where(s => s != host).ToArray();
                // After leaving, the host is no longer stepped. The others wait until each shows
                // the host's avatar as disconnected, and then exactly one of them has become host.
                host.Static("SelvaTec.Service.GameServiceManager", "Instance").Leave();
                Until(() => rest.All(s => Text(s, "PlayerAvatar" + Number(host) + "/distance") == "연결 끊김"), rest);
                Assert.Single(rest, s => (bool)s.Static(State, "IsHost"));

                Until(() => rest.All(Results), rest);
                foreach (GameSession s in rest)
                {
                    // The leaver is listed last, at itemList3, with "-" for distance. The other
                    // three fill places 0 to 2 in any order, so their nicks are compared sorted.
                    Assert.Equal(host.User, Text(s, "itemList3/nick"));
                    Assert.Equal("-", Text(s, "itemList3/distance"));
                    Assert.Equal(rest.Select(r => r.User).OrderBy(n => n), new[] { 0, 1, 2 }.Select(i => Text(s, "itemList" + i + "/nick")).OrderBy(n => n));
                    Assert.DoesNotContain("[error]", s.Output);
                }
            }
            finally
            {
                foreach (GameSession s in p)
                    s.Dispose();
            }
        }

        [Fact]
        public void FriendlyRaceOnTheChosenStageAddsUpPointsAndTheHostStartsTheRematch()
        {
            GameSession[] p = Players(17714, "Car1", "Car2");
            GameSession a = p[0], b = p[1];
            try
            {
                FriendlyRaceToResults(a, b, p);
                // The creator stays host. Only the host gets the rematch button, while the guest
                // sees a message saying the host is preparing the next game.
                Assert.True((bool)a.Static(State, "IsHost"));
                Assert.Contains("MultiStage2", b.Run("scene"));
                Assert.Equal("재대결", Text(a, "NewGameText"));
                Assert.False(b.IsActive("newGameBtn"));
                Assert.Equal("방장이 다음 게임을 준비하고 있습니다.", Text(b, "resultManager/message"));
                foreach (GameSession s in p)
                {
                    // Friendly rewards follow the friendly tables: 20 gold for first of two, and
                    // +3 and +1 points. +1 is the two-player retired value. Nicks are cut to five
                    // characters plus "..", so p1_Car1 becomes "p1_Ca..".
                    Assert.Equal("20", Text(s, "itemList0/gold"));
                    Assert.Equal(new[] { "p1_Ca..", "+3", "p2_Ca..", "+1" }, new[] { 0, 1 }.SelectMany(i =>
                        new[] { "NickText", "RankPointText" }.Select(f => Text(s, "RPItemList" + i + "/" + f))));
                }

                a.Run("click newGameBtn");
                // The rematch is under way once each session has printed the counting line a
                // second time. LapCount then reads 2.
                Until(() => Count(a, "[log] 카운팅 완료!") == 2 && Count(b, "[log] 카운팅 완료!") == 2, p);
                Assert.Equal(2, (int)a.Static(State, "LapCount"));
                Assert.DoesNotContain("[error]", a.Output + b.Output);
            }
            finally
            {
                foreach (GameSession s in p)
                    s.Dispose();
            }
        }

        [Fact]
        public void AFriendlyGuestLeavesTheRoomWhenTheHostStopsResponding()
        {
            GameSession[] p = Players(17715, "Car1", "Car2");
            GameSession a = p[0], b = p[1];
            try
            {
                FriendlyRaceToResults(a, b, p);

                // The host starts the rematch and then runs no more.
                a.Run("click newGameBtn");
                // After the host's rematch click, a alone is never stepped again. Within 14 game
                // seconds, b shows the host-not-responding alert.
                Assert.Contains("방장의 응답이 없습니다.", b.Run("wait 14", "texts"));
                b.Run("click OkBtn", "wait 2");
                // Dismissing the alert returns b to the GameMultiRobby scene, disconnected from
                // the game service.
                Assert.Contains("GameMultiRobby", b.Run("scene"));
                Assert.False((bool)b.Static("SelvaTec.Service.GameServiceManager", "Instance").IsConnected());
                Assert.DoesNotContain("[error]", a.Output + b.Output);
            }
            finally
            {
                foreach (GameSession s in p)
                    s.Dispose();
            }
        }
        #endregion

        #region Rules
        [Fact]
        public void LiveOrderIsByDistanceThenTimeWithTheDisconnectedLast()
        {
            using (GameSession s = new GameSession())
            {
                Type t = s.GameType("SelvaTec.Director.MultiPlayDirector+UserPlayDataSet");
                // The set has no public constructor, hence the flag that allows non-public ones.
                object set = Activator.CreateInstance(t, true);
                Action<string, object[]> call = (m, args) => t.GetMethod(m, Any).Invoke(set, args);
                for (int i = 0; i < 4; i++)
                    call("AddUser", new object[] { i });
                // The lower second argument ranks first, so user 1 with 0.5 leads. Users 2 and 0
                // tie at 1.5, and the lower third argument puts 2 (4) before 0 (9). User 3 has the
                // smallest values but is disconnected, so it comes last.
                call("UpdateData", new object[] { 0, 1.5f, 9f });
                call("UpdateData", new object[] { 1, 0.5f, 9f });
                call("UpdateData", new object[] { 2, 1.5f, 4f });
                call("UpdateData", new object[] { 3, 0.1f, 1f });
                call("SetDisconnected", new object[] { 3 });
                Assert.Equal(new[] { 1, 2, 0, 3 }, (List<int>)t.GetMethod("GetRank").Invoke(set, null));
            }
        }

        [Fact]
        public void RankPointsAndGoldFollowTheTablesAndFriendlyPointsAddUp()
        {
            using (GameSession s = new GameSession())
            {
                TitleTests.ToTitle(s);
                dynamic go = Activator.CreateInstance(s.GameType("UnityEngine.GameObject"), "rules");
                go.SetActive(false);
                object d = go.AddComponent(s.GameType("SelvaTec.Director.MultiPlayDirector"));
                // Each rule gets the rank, 1f, the retired flag and the player count. The table
                // lists ranks 0 to count-1 and then the retired value for rank 0. For example, for
                // 1-on-1 points, [30, 10, 5] means 30 for the winner, 10 for second and 5 for a
                // retired player.
                Func<string, int, bool, int, int> rule = (m, r, retire, count) =>
                    (int)d.GetType().GetMethod(m, Any).Invoke(d, new object[] { r, 1f, retire, count });
                Func<string, int, int[]> table = (m, count) =>
                    Enumerable.Range(0, count).Select(r => rule(m, r, false, count)).Append(rule(m, 0, true, count)).ToArray();
                string game = "SelvaTec.Common.CommonNetData+GAME";
                Set(s, State, "NetGameType", Enum(s, game, "RANK_1ON1"));
                Assert.Equal(new[] { 30, 10, 5 }, table("getRankPoint", 2));
                Assert.Equal(new[] { 100, 60, 10 }, table("getGold", 2));
                Set(s, State, "NetGameType", Enum(s, game, "RANK_4P"));
                Assert.Equal(new[] { 100, 80, 40, 20, 5 }, table("getRankPoint", 4));
                Assert.Equal(new[] { 200, 140, 100, 60, 10 }, table("getGold", 4));
                Set(s, State, "NetGameType", Enum(s, game, "FRIENDLY"));
                // Friendly points fall by one per place, from count+1 down to 2, with 1 for a
                // retired player. Friendly gold depends on the player count only through the
                // length of the table.
                Assert.Equal(new[] { 5, 4, 3, 2, 1 }, table("getRankPoint", 4));
                Assert.Equal(new[] { 4, 3, 2, 1 }, table("getRankPoint", 3));
                Assert.Equal(new[] { 3, 2, 1 }, table("getRankPoint", 2));
                Assert.Equal(new[] { 50, 30, 20, 10, 5 }, table("getGold", 4));
                Assert.Equal(new[] { 30, 20, 10, 5 }, table("getGold", 3));
                Assert.Equal(new[] { 20, 10, 5 }, table("getGold", 2));

                // The points add up per seat: ann gets 3, cat gets 4, and ben gets 2 twice for 4.
                // The ranking lists the highest first, with ben ahead of cat at the tie.
                s.Call(State, "AddFriendPlay", 0, "ann");
                s.Call(State, "AddFriendPlay", 1, "ben");
                s.Call(State, "AddFriendPlay", 2, "cat");
                s.Call(State, "AddFriendRP", 0, 3);
                s.Call(State, "AddFriendRP", 2, 4);
                s.Call(State, "AddFriendRP", 1, 2);
                s.Call(State, "AddFriendRP", 1, 2);
                IEnumerable<dynamic> rank = (IEnumerable<dynamic>)s.Call(State, "FriendRPRank");
                Assert.Equal(new[] { "ben 4", "cat 4", "ann 3" }, rank.Select(r => (string)r.Nick + " " + (int)r.RP));
            }
        }

        [Fact]
        public void AMessageReadsBackAsItWasSent()
        {
            using (GameSession s = new GameSession())
            {
                dynamic rr = Activator.CreateInstance(s.GameType("SelvaTec.MultiPlay.NetData.RankResult"));
                // Players are added out of seat order (2, then 0). After the round trip, every
                // list keeps that insertion order rather than sorting by seat.
                rr.AddPlayer(2, "p3", 0.25f, 7.5f, false, false);
                rr.AddPlayer(0, "p1", 999f, 999f, true, true);
                string net = "SelvaTec.Common.CommonNetData";
                // Message has overloads, so the three-parameter one is picked by its count.
                object gm = s.GameType("SelvaTec.MultiPlay.NetData.GameMessage").GetMethods().Single(m => m.Name == "Message" && m.GetParameters().Length == 3)
                    .Invoke(null, new object[] { Enum(s, net + "+TARGET", "CLIENT"), Enum(s, net + "+PLAY", "RESULT"), rr });
                byte[] bytes = (byte[])s.Call("SelvaTec.Common.CommonUtil", "ObjectToByte", gm);
                // Reading is generic, so it is closed over the message's runtime type from the
                // session's load context.
                MethodInfo read = s.GameType("SelvaTec.Common.CommonUtil").GetMethod("ByteToObject").MakeGenericMethod(gm.GetType());
                dynamic back = read.Invoke(null, new object[] { bytes });
                Assert.Equal("CLIENT RESULT", back.Target + " " + back.PlayType);
                // The payload comes back through GetData for the RankResult type. The flags,
                // distances and times, including 999, read back exactly as they were written.
                dynamic got = back.GetType().GetMethod("GetData").MakeGenericMethod(rr.GetType()).Invoke(back, null);
                Assert.Equal(new[] { 2, 0 }, (List<int>)got.PlayerIndex);
                Assert.Equal(new[] { "p3", "p1" }, (List<string>)got.PlayerId);
                Assert.Equal(new[] { 0.25f, 999f }, (List<float>)got.Distance);
                Assert.Equal(new[] { 7.5f, 999f }, (List<float>)got.PlayTime);
                Assert.Equal(new[] { false, true }, (List<bool>)got.Disconnected);
            }
        }
        #endregion
    }
}
