using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    // Issue "A level plays": enter a level from the hall, swap and match, win, run out of moves, pause and quit.
    // Level 1 (Assets/Config/Levels/1.txt): 6 blue to clear in 10 moves; dragging piece 2,1 down and then piece 9,1 down
    // each lines up three blue in the bottom row. Level 2 is the same board with 30 blue to clear in 1 move.
    public class LevelTests
    {
        // A player in the hall past the new-player guide; the edit changes the saved user of a first guest login before the
        // game starts again.
        internal static GameRun InHall(Action<JsonNode> edit = null)
        {
            var run = GameRun.Started();
            run.Do("click Play", "run 60");
            string file = Path.Combine(run.Persistent, "playerprefs.json");
            var prefs = JsonNode.Parse(File.ReadAllText(file));
            var user = JsonNode.Parse((string)prefs["userSetting"]["s"]);
            user["IsFinishGuide"] = 1;
            edit?.Invoke(user);
            prefs["userSetting"]["s"] = user.ToJsonString();
            prefs["IsGetReward"] = new JsonObject { ["i"] = 0 };   // today's login reward was taken
            File.WriteAllText(file, prefs.ToJsonString());
            run = GameRun.Started(persistent: run.Persistent);
            run.Do("click Play", "run 60");
            return run;
        }

        // From the hall through StartLevel into the level, until the goal panel is gone and touch is unlocked. Above level 10
        // (the ad level) StartLevel offers its free-moves variant, whose Retry/Play starts the level as Start does.
        internal static string EnterLevel(GameRun run, int level = 1) =>
            run.CloseQueuedPopups() + run.Do("click PlayLevel", "run 30", level > 10 ? "click Retry/Play" : "click Start", "run 200");

        // A player in the hall at that level, entered into it.
        internal static GameRun InLevel(int level)
        {
            var run = InHall(user => user["level"] = level);
            EnterLevel(run, level);
            return run;
        }

        static JsonNode User(GameRun run) => JsonNode.Parse((string)JsonNode.Parse(run.Prefs)["userSetting"]["s"]);

        static string Base64(int n) => Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(n.ToString()));

        // The colour of the piece on a cell (a piece object is named after its kind).
        internal static string PieceAt(GameRun run, int x, int y)
        {
            object session = typeof(GameRun).GetField("_session", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run);
            object go = session.GetType().GetMethod("FindTarget").Invoke(null, new object[] { "piece " + x + "," + y });
            return go == null ? null : (string)go.GetType().GetProperty("name").GetValue(go);
        }

        [Fact]
        public void PlayFromTheHallSpendsALifeAndShowsTheLevel()
        {
            var run = InHall();
            string start = run.Do("click PlayLevel", "run 30", "tree StartLevel");
            Assert.Contains("Title \"Level 1\"", start);
            Assert.Contains("Target1\n      Count \"6\"", start);
            string output = run.Do("click Start", "run 200", "tree GamePanel/Top");
            Assert.DoesNotContain("log error", output);
            Assert.Contains("Level \"Lv:1\"", output);
            Assert.Contains("Moves\n    Count \"10\"", output);
            Assert.Contains("Target1\n      Count \"6\"", output);
            Assert.Equal("blue", PieceAt(run, 2, 1));
            Assert.Equal(Base64(4), (string)User(run)["stamina"]);
        }

        [Fact]
        public void WithoutLivesStartOpensPhysicaAndStaysInTheHall()
        {
            var run = InHall(u => u["stamina"] = Base64(0));
            string output = run.CloseQueuedPopups() + run.Do("click PlayLevel", "run 30", "click Start", "run 60", "tree");
            Assert.Contains("Physica", output);
            Assert.DoesNotContain("GamePanel", output);
            Assert.Equal(Base64(0), (string)User(run)["stamina"]);
        }

        [Fact]
        public void SwapThatLinesUpThreeCrushesAndSpendsAMove()
        {
            var run = InHall();
            EnterLevel(run);
            string output = run.Do("drag piece 2,1 0 -100", "run 150", "tree GamePanel/Top");
            Assert.DoesNotContain("log error", output);
            Assert.Contains("Moves\n    Count \"9\"", output);
            Assert.Contains("Target1\n      Count \"3\"", output);
            Assert.NotNull(PieceAt(run, 0, 8));   // the columns refilled from the entries
            Assert.NotNull(PieceAt(run, 2, 8));
        }

        // Level 5 (60 blue in 10 moves): three moves that clear no blue (red, red, purple). Each move's drop weights start again
        // from the level's own (100 a colour): blue, behind on its target, gets at most 30 % of the drop pool (LevelDifficult
        // row 10) or 100 * (1 + 6 / 10), where before each move scaled the last move's weights again (blue 252).
        [Fact]
        public void MovesBehindTheTargetRaiseItsDropWeightFromTheLevelsOwn()
        {
            var run = InLevel(5);
            run.Do("drag piece 8,2 0 100", "run 150", "drag piece 8,0 0 100", "run 150", "drag piece 3,6 100 0", "run 150");
            object session = typeof(GameRun).GetField("_session", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run);
            var grid = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(session.GetType().Assembly).Assemblies
                .Select(a => a.GetType("ClientCore.GridManager")).First(t => t != null);
            object pieces = grid.GetField("pieceControl").GetValue(grid.GetMethod("Instance").Invoke(null, null));
            var pool = (System.Collections.Generic.List<string>)pieces.GetType().GetField("m_colorsFull").GetValue(pieces);
            Assert.Equal(100, pool.Count(p => p == "red"));
            Assert.InRange(pool.Count(p => p == "blue"), 150, 171);
        }

        [Fact]
        public void SwapThatMatchesNothingSwapsBackAndSpendsNothing()
        {
            var run = InHall();
            EnterLevel(run);
            string before = PieceAt(run, 5, 4), right = PieceAt(run, 6, 4);
            string output = run.Do("drag piece 5,4 100 0", "run 100", "tree GamePanel/Top");
            Assert.Contains("Moves\n    Count \"10\"", output);
            Assert.Contains("Target1\n      Count \"6\"", output);
            Assert.Equal(before, PieceAt(run, 5, 4));
            Assert.Equal(right, PieceAt(run, 6, 4));
        }

        [Fact]
        public void MeetingTheTargetShowsVictoryAndCollectReturnsToTheHallOneLevelOn()
        {
            var run = InHall(u => { });   // past the new-player guide, so the hall shows its panel on return
            EnterLevel(run);
            string output = run.Do("drag piece 2,1 0 -100", "run 150", "drag piece 9,1 0 -100") + run.Until("tree Popup", "Collect [button]");
            Assert.DoesNotContain("log error", output);
            Assert.Contains("GameVictory", output);
            Assert.Contains("Collect [button]", output);
            Assert.Equal(2, (int)User(run)["level"]);
            string hall = run.Do("click Collect", "run 200", "tree HUD");
            Assert.Contains("MainPanel", hall);
            Assert.Contains("Level\n        Count \"2\"", hall);
            Assert.True(int.Parse(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String((string)User(run)["silver"]))) >= 50);
        }

        // A second level in one run (a quit, then the level again): the first level's panel is destroyed and gets no more
        // messages, so the second counts its moves and its target down to "Done" without an error.
        [Fact]
        public void ASecondLevelInOneRunCountsItsTargetWithoutAnError()
        {
            var run = InHall();
            EnterLevel(run);
            run.Do("click Setting", "run 30", "click Quit", "run 200");
            EnterLevel(run);
            string output = run.Do("drag piece 2,1 0 -100", "run 150", "tree GamePanel/Top", "drag piece 9,1 0 -100", "run 150");
            Assert.Contains("Moves\n    Count \"9\"", output);
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void OutOfMovesOffersFiveMovesForGold()
        {
            var run = InHall(u => { u["level"] = 2; u["totalFailedCount"] = 1; u["silver"] = Base64(100); });
            EnterLevel(run);
            string offer = run.Do("drag piece 2,1 0 -100", "run 100", "tree BuySteps");
            Assert.DoesNotContain("log error", offer);
            Assert.Contains("Title \"Out Of Moves\"", offer);
            Assert.Contains("Count \"27\"", offer);
            Assert.Contains("Price \"60\"", offer);
            string output = run.Do("click Buy", "run 60", "tree GamePanel/Top");
            Assert.Contains("Moves\n    Count \"5\"", output);
            Assert.Equal(Base64(40), (string)User(run)["silver"]);
        }

        [Fact]
        public void OutOfMovesWithTooLittleGoldOpensTheShopAndItsCloseOffersARetry()
        {
            var run = InHall(u => { u["level"] = 2; u["totalFailedCount"] = 1; });
            EnterLevel(run);
            string output = run.Do("drag piece 2,1 0 -100", "run 100", "click Buy", "run 30", "tree Notice", "tree Shop/Gold");
            Assert.Contains("Text \"Purchase Failed,insufficient balance!\"", output);
            Assert.Contains("Count \"0\"", output);
            output += run.Do("click Shop/Close", "run 60", "tree StartLevel/Title");
            Assert.Contains("Title \"Level 2\"", output);
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void TheBoosterGuideGivesBombsAndLeadsThroughStartLevel()
        {
            // Guides 22-24 for a player reaching level 10: NewBooster's Get, then StartLevel's Bomb and Start.
            var run = InHall(u => { u["level"] = 10; u["GuideID"] = 0; u["IsFinishGuide"] = 0; });
            string output = run.Do("tree NewBooster", "click Get", "run 30", "click NewbieGuide/Bomb", "run 10", "tree Guide");
            Assert.Contains("Text \"Tap Play: the bomb waits on the board.\"", output);
            output += run.Do("click NewbieGuide/Start", "run 200", "tree bomb_Small");
            Assert.EndsWith("bomb_Small\n", output);
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void ClosingOutOfMovesLosesTheLevelAndOffersARetry()
        {
            var run = InHall(u => { u["level"] = 2; u["totalFailedCount"] = 1; });
            EnterLevel(run);
            string output = run.Do("drag piece 2,1 0 -100", "run 100", "click BuySteps/Close", "run 30", "click BuyBomb/Close", "run 30",
                "tree StartLevel");
            Assert.Contains("Title \"Level 2\"", output);
            Assert.Equal(1, (int)User(run)["ContinuousFailLevels"]);
            Assert.Equal(1, (int)User(run)["stuckCount"]);
            string again = run.Do("click Retry/Play", "run 200", "tree GamePanel/Top");
            Assert.Contains("Moves\n    Count \"1\"", again);
            Assert.Equal("GAME", ServicesTests.Member(ServicesTests.Member(ServicesTests.Static(run, "ClientCore.SoundManager", "Instance"), "currentConnection"), "level"));
            Assert.Equal(Base64(3), (string)User(run)["stamina"]);
        }

        [Fact]
        public void QuittingFromPauseReturnsToTheHall()
        {
            var run = InHall();
            EnterLevel(run);
            string pause = run.Do("click Setting", "run 30", "tree GamePause");
            Assert.Contains("Count \"6\"", pause);
            string output = run.Do("click Quit", "run 200", "tree HUD");
            Assert.Contains("MainPanel", output);
            Assert.DoesNotContain("GamePanel", output);
            Assert.Equal(1, (int)User(run)["ContinuousFailLevels"]);
        }
            [Fact]
        public void ABombChosenInStartLevelIsPlacedOnTheBoard()
        {
            var run = InHall(u => u["itemZhaDanCount"] = 1);
            string chosen = run.Do("click PlayLevel", "run 30", "click Boosters/Bomb", "run 5", "tree StartLevel/Boosters/Bomb");
            Assert.Contains("gouImage", chosen);
            string output = run.Do("click Start", "run 250", "tree bomb_Small");
            Assert.DoesNotContain("log error", output);
            Assert.Contains("bomb_Small", output);
            Assert.Equal(0, (int)User(run)["itemZhaDanCount"]);
        }

        [Fact]
        public void AHammerBoughtInTheLevelCrushesTheTappedPiece()
        {
            var run = InHall(u => u["silver"] = Base64(100));
            EnterLevel(run);
            string offer = run.Do("click Props/Hammer", "run 30", "tree BuyBomb");
            Assert.Contains("Price \"60\"", offer);
            string output = run.Do("click BuyBomb/Free/Buy", "run 30", "click piece 0,0", "run 100", "tree GamePanel/Top");
            Assert.DoesNotContain("log error", output);
            Assert.Contains("Moves\n    Count \"10\"", output);
            Assert.Contains("Target1\n      Count \"5\"", output);
            Assert.Equal(2, (int)User(run)["itemChuiziCount"]);
            Assert.Equal(Base64(40), (string)User(run)["silver"]);
        }
            [Fact]
        public void FourInALineMakesABombThatTwoTapsFire()
        {
            var run = InHall(u => u["level"] = 3);   // level 3: dragging piece 2,1 down lines up four blue
            EnterLevel(run);
            string made = run.Do("drag piece 2,1 0 -100", "run 150", "tree GamePanel/Top");
            Assert.Contains("Target1\n      Count \"16\"", made);
            Assert.Equal("bomb_Little", PieceAt(run, 2, 0));
            string output = run.Do("click piece 2,0", "run 5", "click piece 2,0", "run 150", "tree GamePanel/Top");
            Assert.DoesNotContain("log error", output);
            Assert.Contains("Moves\n    Count \"8\"", output);
            Assert.NotEqual("bomb_Little", PieceAt(run, 2, 0));
        }

        [Fact]
        public void IceUnderAMatchBreaksAndADoubleLockTakesTheHitForItsPiece()
        {
            var run = InHall(u => u["level"] = 4);   // level 4: ice under the first blue line, a double lock on piece 8,0 of the second
            EnterLevel(run);
            string first = run.Do("drag piece 2,1 0 -100", "run 150", "tree GamePanel/Top");
            Assert.Contains("Target1\n      Done", first);        // the three ice
            Assert.Contains("Target2\n      Count \"2\"", first);  // blue
            string second = run.Do("drag piece 9,1 0 -100", "run 150", "tree GamePanel/Top");
            Assert.Contains("Target2\n      Done", second);
            Assert.Equal("lock_2\n", run.Do("tree lock_2"));
            Assert.Equal("blue", PieceAt(run, 8, 0));   // the lock lost a layer, the piece under it stays
            Assert.Contains("GameVictory", run.Do("run 600", "tree Popup"));
        }

        [Theory]
        [InlineData(3, "four blue in a line make a bomb")]
        [InlineData(4, "the ice under them breaks")]
        public void TheLevelGuideAllowsOnlyItsOwnSwap(int level, string text)
        {
            // Guides 10 and 13 (NewbieGuide.txt) are set in the hall for a player reaching levels 3 and 4 and shown in the level.
            var run = InHall(u => { u["level"] = level; u["GuideID"] = 0; u["IsFinishGuide"] = 0; });
            string shown = EnterLevel(run) + run.Do("tree Guide");
            Assert.DoesNotContain("log error", shown);
            Assert.Contains(text, shown);
            Assert.Contains("Moves\n    Count \"10\"", run.Do("drag piece 5,4 100 0", "run 60", "tree GamePanel/Top"));
            string output = run.Do("drag piece 2,1 0 -100", "run 150", "tree GamePanel/Top");
            Assert.Contains("Moves\n    Count \"9\"", output);
            Assert.Equal(0, (int)JsonNode.Parse(run.Prefs)["GuideId"]["i"]);
        }
            [Fact]
        public void TheFirstFailureGuideGivesFiveFreeMoves()
        {
            var run = InHall(u => u["level"] = 2);   // never failed before: guide 100, then BuySteps with guide 101 at price 0
            EnterLevel(run);
            string guide = run.Do("drag piece 2,1 0 -100", "run 100", "tree Guide");
            Assert.Contains("five more moves are on the house", guide);
            string offer = run.Do("click Tap", "run 60", "tree Guide");
            Assert.Contains("Price \"0\"", offer);
            string output = run.Do("click Buy", "run 60", "tree GamePanel/Top");
            Assert.DoesNotContain("log error", output);
            Assert.Contains("Moves\n    Count \"5\"", output);
            Assert.Equal(1, (int)User(run)["totalFailedCount"]);
            Assert.Equal(Base64(0), (string)User(run)["silver"]);
        }

        [Fact]
        public void ZsPocketsOpenBesideAMatchAndTheFourCellGridSurvivesItsFishBatch()
        {
            // Level 17: a 2x2 zs4grid on 3..4,0..1 (a batch of fish on every fifth hit), pockets on 6,1 (jf) and 1,0 (add5).
            var run = InHall(u => u["level"] = 17);
            EnterLevel(run, 17);
            string first = run.Do("drag piece 6,2 -100 0", "run 200", "tree GamePanel/Top");   // an L of blue: four hits
            Assert.Contains("Target1\n      Count \"15\"", first);
            Assert.Equal("not found: zs_yuansu_jf\n", run.Do("tree zs_yuansu_jf"));
            string output = run.Do("drag piece 1,1 100 0", "run 300", "tree GamePanel/Top");   // three green: the fifth hit
            Assert.DoesNotContain("log error", output);
            Assert.Contains("Moves\n    Count \"8\"", output);
            Assert.Equal("not found: zs_yuansu_add5\n", run.Do("tree zs_yuansu_add5"));
            Assert.Equal("zs4grid\n", run.Do("tree zs4grid"));
        }

        [Fact]
        public void ABossLevelCountsTheBossTargetsAndIsWon()
        {
            // Level 18: leveltype "boss", target_boss {boss, hp, target: 6 blue}; a gift on 11,8 and a firework on 10,8.
            var run = InHall(u => u["level"] = 18);
            string shown = EnterLevel(run, 18) + run.Do("tree GamePanel/Top");
            Assert.DoesNotContain("log error", shown);
            Assert.Contains("Target1\n      Count \"6\"", shown);
            Assert.Equal("zs_yuansu_gift\n", run.Do("tree zs_yuansu_gift"));
            Assert.Equal("zs_yuansu_pz\n", run.Do("tree zs_yuansu_pz"));
            string output = run.Do("drag piece 2,1 0 -100", "run 150", "drag piece 9,1 0 -100") + run.Until("tree Popup", "Collect [button]");
            Assert.DoesNotContain("log error", output);
            Assert.Contains("GameVictory", output);
            Assert.Equal(19, (int)User(run)["level"]);
        }

        [Fact]
        public void AfterTenIdleSecondsAMoveIsHintedAndAMoveClearsTheHint()
        {
            var run = InHall(u => u["level"] = 18);
            EnterLevel(run, 18);
            Assert.Equal("not found: E_MoveTiShi\n", run.Do("tree E_MoveTiShi"));
            Assert.Equal("E_MoveTiShi\n", run.Do("run 320", "tree E_MoveTiShi"));
            Assert.Equal("not found: E_MoveTiShi\n", run.Do("drag piece 2,1 0 -100", "run 150", "tree E_MoveTiShi"));
        }

        [Fact]
        public void ABoardWithoutAMoveIsShuffledAndWhenStillStuckOffersAFreeRetry()
        {
            // Level 20: seven cells and no entries; the rainbow swapped with red clears the red and leaves no line to make.
            var run = InHall(u => u["level"] = 20);
            string output = run.CloseQueuedPopups() + run.Do("click PlayLevel", "run 30", "click Retry/Play", "run 120", "drag piece 1,0 100 0", "run 60", "tree Notice", "run 80", "tree Popup");
            Assert.DoesNotContain("log error", output);
            Assert.Contains("Text \"Refresh！\"", output);
            Assert.Contains("Tip \"Sorry, this situation gets stuck, please try again for FREE\"", output);
            Assert.Equal(Base64(4), (string)User(run)["stamina"]);
            string again = run.Do("click NoTarget/Retry", "run 200", "tree GamePanel/Top");
            Assert.Contains("Level \"Lv:20\"", again);
            Assert.Equal(Base64(4), (string)User(run)["stamina"]);   // the retry is free
        }

        [Fact]
        public void WinningTheLastShippedLevelLeavesNoLevelToPlay()
        {
            // Level 21, the editor session's level (README): the blue line on 0..2,0 is its one move.
            var run = InHall(u => u["level"] = 21);
            EnterLevel(run, 21);
            run.Do("drag piece 2,1 0 -100");
            string output = run.Until("tree Popup", "Collect [button]") + run.Do("click Collect", "run 200", "click PiggyGift/Panel/Close", "run 40")
                + run.CloseQueuedPopups() + run.Do("click PlayLevel", "run 30", "tree NoLevel");
            Assert.Equal(22, (int)User(run)["level"]);
            Assert.Contains("Title \"No More Levels\"", output);
            Assert.DoesNotContain("log error", output);
        }
    }
}
