using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    // Issue "The hall": the map, its items, story tasks and cutscenes, profits and the hall guide.
    public class HallTests
    {
        // A returning player: a first guest login saves the user, the edit changes the saved user, then the game starts again
        // and the player logs in.
        static GameRun Returning(Action<JsonNode> edit, Action<JsonNode> editPrefs = null)
        {
            var first = GameRun.Started();
            first.Do("click Play", "run 60");
            string file = Path.Combine(first.Persistent, "playerprefs.json");
            var prefs = JsonNode.Parse(File.ReadAllText(file));
            var user = JsonNode.Parse((string)prefs["userSetting"]["s"]);
            user["GuideID"] = 0;
            edit(user);
            prefs["userSetting"]["s"] = user.ToJsonString();
            editPrefs?.Invoke(prefs);
            File.WriteAllText(file, prefs.ToJsonString());
            var run = GameRun.Started(persistent: first.Persistent);
            run.Do("run 30", "click Play", "run 60");
            return run;
        }

        static JsonNode User(GameRun run) => JsonNode.Parse((string)JsonNode.Parse(run.Prefs)["userSetting"]["s"]);

        static string Base64(int n) => Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(n.ToString()));

        // Where a map object is (the tree shows only the UI): its world position.
        static float[] Position(GameRun run, string target)
        {
            object session = typeof(GameRun).GetField("_session", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run);
            object go = session.GetType().GetMethod("FindTarget").Invoke(null, new object[] { target });
            object transform = go.GetType().GetProperty("transform").GetValue(go);
            object p = transform.GetType().GetProperty("position").GetValue(transform);
            return new[] { "x", "y", "z" }.Select(f => (float)p.GetType().GetField(f).GetValue(p)).ToArray();
        }

        [Fact]
        public void EnterTheHallShowsUnlockedItemsWithoutClearedCloudsAndMariaInHerPlace()
        {
            var run = Returning(u =>
            {
                u["LargeMapData"] = new JsonArray(8);
                u["CloudOfLargeMapDate"] = new JsonArray(91);
                u["mariaposition"] = new JsonObject { ["x"] = -12.5, ["y"] = 0, ["z"] = 9 };
            });
            Assert.Equal("CounterB\n", run.Do("tree CounterSlot/CounterB"));
            Assert.Equal("not found: CounterSlot/Counter\n", run.Do("tree CounterSlot/Counter"));
            Assert.Equal("not found: Cloud\n", run.Do("tree Cloud"));
            Assert.Equal(new[] { -12.5f, 0f, 9f }, Position(run, "Maria"));
            Assert.DoesNotContain("log error", run.Do("run 30"));
        }

        [Fact]
        public void DragMovesTheMapCameraWithinTheMapAndATapBobsAModel()
        {
            var run = Returning(u => u["LargeMapData"] = new JsonArray(7));
            float y = Position(run, "CounterSlot/CounterA")[1];
            string output = run.Do("hold CounterSlot/CounterA 1", "run 5");
            Assert.True(Position(run, "CounterSlot/CounterA")[1] > y);
            output += run.Do("run 30");
            Assert.Equal(y, Position(run, "CounterSlot/CounterA")[1], 3);

            float[] before = Position(run, "SceneCamera");
            output += run.Do("drag SceneCamera 540 0");
            Assert.True(Position(run, "SceneCamera")[0] < before[0] - 2f);
            output += run.Do("drag SceneCamera 200000 0", "run 30");
            Assert.Equal(-35f + 4.8f * 1080f / 1920f, Position(run, "SceneCamera")[0], 2);
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void HoldingAnUnlockedItemShowsItsVariantsAndBuyingOneSpendsGoldAndSwapsTheModel()
        {
            var run = Returning(u =>
            {
                u["LargeMapData"] = new JsonArray(8);
                u["HaveBuyID"] = new JsonArray(7, 8);
                u["silver"] = Base64(500);
            });
            string tree = run.Do("hold CounterSlot/CounterB 40", "tree HoldBar");
            Assert.Contains("Name \"Counter A\"", tree);
            Assert.Contains("Name \"Counter C\"", tree);
            string output = run.Do("click Item3", "tree HoldBar/Buttons/Item3");
            Assert.Contains("Count \"200\"", output);
            output += run.Do("click Buy", "run 20");
            Assert.Equal("CounterC\n", run.Do("tree CounterSlot/CounterC"));
            Assert.Contains("Count \"300\"", run.Do("tree Top/Gold"));
            Assert.Equal("[9]", User(run)["LargeMapData"].ToJsonString());
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void ProfitsTimerRunsDownShowsTheDotAndClaimingPaysTheGoldAndStartsTheNextCycle()
        {
            var run = Returning(u =>
            {
                u["finishPoint"] = new JsonArray(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11);
                u["progressPlot"] = 20;
                u["IsFirstProfits"] = false;
                u["IsProfitsTime"] = true;
                u["IntUpdateProfits"] = 2;
            }, prefs =>
            {
                prefs["ProfitsTime"] = new JsonObject { ["f"] = 4 };
                prefs["profitsCount"] = new JsonObject { ["i"] = 150 };
                prefs["profitsId"] = new JsonObject { ["i"] = 1 };
            });
            Assert.DoesNotContain("Red", run.Do("tree Hall/Profits"));
            string output = run.Do("run 90");
            Assert.Contains("Red", run.Do("tree Hall/Profits"));
            output += run.Do("click Hall/Profits", "run 20");
            Assert.Contains("Claim [button]", run.Do("tree Popup/Profits"));
            output += run.Do("click Claim", "run 20");
            Assert.Contains("Gold \"150\"", run.Do("tree GetProfits/Reward"));
            output += run.Do("click Collect", "run 40");
            Assert.Contains("Count \"150\"", run.Do("tree Top/Gold"));
            Assert.Contains("Time \"04:5", run.Do("tree Hall/Profits"));
            Assert.Equal(1, (int)User(run)["IntProfitsCount"]);
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void DoingAStoryTaskSpendsStarsPlaysItsCutsceneWithDialogsAndListsTheNextTask()
        {
            var run = Returning(u =>
            {
                u["currentPoint"] = new JsonArray(2);
                u["finishPoint"] = new JsonArray();
                u["progressPlot"] = 1;
                u["linePower"] = Base64(5);
            });
            string output = run.Do("click Hall/Drama", "run 20");
            Assert.Contains("Title \"Meet Sam\"", run.Do("tree Drama/Content/Missions"));
            output += run.Do("click Task1/Do", "run 90");
            Assert.StartsWith("Drama [hidden]", run.Do("tree Popup/Drama"));
            Assert.Contains("Count \"4\"", run.Do("tree Top/LinePower"));
            Assert.Equal("Sam(Clone)\n", run.Do("tree Sam(Clone)"));
            Assert.Contains("Content \"Welcome back! The restaurant needs us.\"", run.Do("tree DialogBox"));
            output += run.Do("run 60");
            Assert.Contains("Content \"Welcome back!", run.Do("tree DialogBox"));
            output += run.Do("click Continue", "run 20");
            Assert.Contains("Content \"Hi, I am Sam.", run.Do("tree DialogBox"));
            output += run.Do("click Continue", "run 30");
            Assert.Contains("Title \"A new counter\"", run.Do("tree Drama/Content/Missions"));
            var user = User(run);
            Assert.Equal(2, (int)user["progressPlot"]);
            Assert.Equal("[2]", user["finishPoint"].ToJsonString());
            Assert.Equal("[3]", user["currentPoint"].ToJsonString());
            Assert.Equal(new[] { -13f, 0f, 9f }, Position(run, "Sam(Clone)"));
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void ChoosingBrunosInstrumentPlaysItsCutscene()
        {
            var run = Returning(u =>
            {
                u["LargeMapData"] = new JsonArray(169);
                u["HaveBuyID"] = new JsonArray(169);
                u["silver"] = Base64(500);
            });
            string output = run.Do("hold StageSlot/Piano 40", "click Item2", "click Buy", "run 20");
            Assert.Equal("PlayCello\n", run.Do("tree PlayCello"));
            Assert.Contains("BlackBar", run.Do("tree Loading"));
            Assert.Equal(new[] { 36.929f, 0f, 13.27f }, Position(run, "Bruno"));
            output += run.Do("run 90");
            Assert.Contains("Count \"350\"", run.Do("tree Top/Gold"));
            Assert.Equal("[170]", User(run)["LargeMapData"].ToJsonString());
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void HallGuideShowsOverItsTargetAndTappingItGoesOnToTheNextStep()
        {
            var run = Returning(u =>
            {
                u["level"] = 2;
                u["currentPoint"] = new JsonArray(2);
                u["finishPoint"] = new JsonArray();
                u["progressPlot"] = 1;
                u["linePower"] = Base64(5);
            });
            string guide = run.Do("tree NewbieGuide");
            Assert.Contains("Text \"Tap the story button to see what happens next.\"", guide);
            Assert.Contains("Drama [button]", guide);
            string output = run.Do("click NewbieGuide/Drama", "run 30");
            guide = run.Do("tree NewbieGuide");
            Assert.Contains("Text2 \"Spend stars to play the story.\"", guide);
            Assert.Contains("Do [button]", guide);
            output += run.Do("click NewbieGuide/Do", "run 30");
            Assert.Equal("not found: NewbieGuide/Do\n", run.Do("tree NewbieGuide/Do"));
            Assert.Contains("Count \"4\"", run.Do("tree Top/LinePower"));
            output += run.Do("run 90", "click Continue", "run 20", "click Continue", "run 30");
            Assert.Equal(0, (int)User(run)["GuideID"]);
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void SimpleRestaurantCustomersQueueOrderAreServedEatAndLeave()
        {
            var run = Returning(u => u["progressPlot"] = 14);
            bool queued = false, seated = false, served = false, left = false;
            string output = "";
            for (int i = 0; i < 120 && !left; i++)
            {
                output += run.Do("run 30");
                if (run.Do("tree Customer1(Clone)").StartsWith("not found"))
                {
                    left = seated;
                    continue;
                }
                float[] c = Position(run, "Customer1(Clone)"), sam = Position(run, "Sam(Clone)");
                queued |= c[2] == 11.1f || c[2] == 10.4f;
                seated |= queued && c[2] == 11.5f && (c[0] == -9.5f || c[0] == -10.5f);
                served |= seated && sam[0] == -10f && sam[2] == 12f;
            }
            Assert.True(queued && seated && served && left, $"queued {queued}, seated {seated}, served {served}, left {left}");
            Assert.DoesNotContain("log error", output);
        }

        // The last story of the chapter rewards a map item chosen for free in the hold bar; the story list then has no task
        // left (and no extra stories yet), which must not break the Drama window.
        [Fact]
        public void LastStoryRewardsAnItemAndLeavesTheStoryListEmpty()
        {
            var run = Returning(u =>
            {
                u["currentPoint"] = new JsonArray(3);
                u["finishPoint"] = new JsonArray(2);
                u["progressPlot"] = 2;
                u["linePower"] = Base64(5);
            });
            string output = run.Do("click Hall/Drama", "run 20", "click Task1/Do", "run 120", "click Continue", "run 60");
            Assert.Contains("Name \"Counter B\"", run.Do("tree HoldBar"));
            output += run.Do("click Item2", "run 5", "click Buy", "run 60");
            Assert.Equal("CounterB\n", run.Do("tree CounterSlot/CounterB"));
            Assert.DoesNotContain("Title", run.Do("tree Drama/Content/Missions"));
            Assert.Equal("[8]", User(run)["LargeMapData"].ToJsonString());
            Assert.Contains("Count \"3\"", run.Do("tree Top/LinePower"));
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void MariaWalksHerRouteAndDoesItsActions()
        {
            var run = Returning(u =>
            {
                u["progressPlot"] = 20;
                u["mariaInResNow"] = 2;
            });
            bool reached = false, acted = false;
            string output = "";
            for (int i = 0; i < 60 && !(reached && acted); i++)
            {
                output += run.Do("run 30");
                float[] p = Position(run, "Maria");
                reached |= Math.Abs(p[2] - 9f) < 0.2f && (Math.Abs(p[0] + 15f) < 0.2f || Math.Abs(p[0] + 12f) < 0.2f);
                acted |= !run.Do("tree Maria/Book").StartsWith("not found") || !run.Do("tree Maria/CleanEffect(Clone)").StartsWith("not found");
            }
            Assert.True(reached && acted, $"reached {reached}, acted {acted}");
            Assert.DoesNotContain("log error", output);
        }
    }
}
