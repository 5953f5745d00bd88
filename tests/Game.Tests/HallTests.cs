/*
 * Checks the hall's map items and purchases, camera drag and zoom limits, profits timer, story
 * tasks and cutscenes, hall guide, and the characters that walk, serve or perform on the map. It
 * drives the game through GameRun text commands: click, hold, drag, wheel, type, run and tree.
 * Most tests build a returning player with Returning: a guest login writes a save, the test edits
 * the saved user inside playerprefs.json, and a second run on the same folder logs in again.
 * Assertions read the UI tree text, the saved user through User, and world positions, camera size
 * or music volume through reflection on GameRun's private _session. Most tests also require that
 * the output they collected holds no "log error".
 */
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
        // What the last returning player's start and login logged.
        static string Entered;

        // A returning player: a first guest login saves the user, the edit changes the saved user, then the game starts again
        // and the player logs in.
        static GameRun Returning(Action<JsonNode> edit, Action<JsonNode> editPrefs = null)
        {
            // The first run exists only to produce a save: clicking Play and running 60 steps lets
            // the guest login write userSetting into playerprefs.json under first.Persistent,
            // which is read next.
            var first = GameRun.Started();
            first.Do("click Play", "run 60");
            // Each pref is an object keyed by a type letter, as used in this file: "s" for a
            // string, "i" for an int, "f" for a float.
            string file = Path.Combine(first.Persistent, "playerprefs.json");
            var prefs = JsonNode.Parse(File.ReadAllText(file));
            // The user is JSON text stored inside the "s" string of userSetting, so it is parsed a
            // second time to get an editable tree.
            var user = JsonNode.Parse((string)prefs["userSetting"]["s"]);
            // GuideID is set before the edit, so every test starts from 0 unless its own edit
            // overrides it; the guide test expects 0 again once its guide is done.
            user["GuideID"] = 0;
            edit(user);
            // The parsed user is a separate tree, so the edit only reaches the file once it is
            // serialized back into the "s" string here.
            prefs["userSetting"]["s"] = user.ToJsonString();
            prefs["IsGetReward"] = new JsonObject { ["i"] = 0 };   // today's login reward was taken
            // editPrefs runs after the user has been written back, so it can add top-level prefs
            // such as ProfitsTime; changing userSetting here would replace the edited user.
            editPrefs?.Invoke(prefs);
            File.WriteAllText(file, prefs.ToJsonString());
            // Reusing first.Persistent makes the second run load the edited prefs; "run 30" before
            // Play gives start-up time before the login.
            var run = GameRun.Started(persistent: first.Persistent);
            // The whole login output is kept in Entered so a test can check what entering the hall
            // logged; a later Returning call in the same test overwrites it.
            Entered = run.Do("run 30", "click Play", "run 60");
            return run;
        }

        /// <summary>
        /// Reads the user the same double-parsed way as Returning, but from the running game's
        /// Prefs text, so assertions see what the game has saved by then.
        /// </summary>
        static JsonNode User(GameRun run) => JsonNode.Parse((string)JsonNode.Parse(run.Prefs)["userSetting"]["s"]);

        /// <summary>
        /// silver and linePower are stored as Base64 of the number's decimal digits, e.g. 500
        /// becomes the text "500", whose UTF-8 bytes encode to "NTAw".
        /// </summary>
        static string Base64(int n) => Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(n.ToString()));

        // Where a map object is (the tree shows only the UI): its world position.
        static float[] Position(GameRun run, string target)
        {
            // _session is private, so it is read by reflection; FindTarget is invoked with a null
            // instance, i.e. as a static method, taking the same path strings as the tree command.
            object session = typeof(GameRun).GetField("_session", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run);
            object go = session.GetType().GetMethod("FindTarget").Invoke(null, new object[] { target });
            object transform = go.GetType().GetProperty("transform").GetValue(go);
            object p = transform.GetType().GetProperty("position").GetValue(transform);
            // Position is a struct whose x, y and z fields are read by name; the float array lets
            // Assert.Equal compare all three exactly, so positions like -12.5 must match to the
            // bit.
            return new[] { "x", "y", "z" }.Select(f => (float)p.GetType().GetField(f).GetValue(p)).ToArray();
        }

        [Fact]
        public void EnterTheHallShowsUnlockedItemsWithoutClearedCloudsAndMariaInHerPlace()
        {
            var run = Returning(u =>
            {
                // LargeMapData [8] puts Counter B in CounterSlot; across these tests the ids 7, 8
                // and 9 show as Counter A, B and C.
                u["LargeMapData"] = new JsonArray(8);
                // With cloud 91 in the saved list, no object named Cloud may be found once the
                // hall is entered.
                u["CloudOfLargeMapDate"] = new JsonArray(91);
                // Maria must then stand exactly at this saved position.
                u["mariaposition"] = new JsonObject { ["x"] = -12.5, ["y"] = 0, ["z"] = 9 };
            });
            // tree prints a found object's name and a newline, and "not found: " plus the path
            // when nothing is there.
            Assert.Equal("CounterB\n", run.Do("tree CounterSlot/CounterB"));
            Assert.Equal("not found: CounterSlot/Counter\n", run.Do("tree CounterSlot/Counter"));
            Assert.Equal("not found: Cloud\n", run.Do("tree Cloud"));
            Assert.Equal(new[] { -12.5f, 0f, 9f }, Position(run, "Maria"));
            // Thirty more steps after entering must also pass without an error being logged.
            Assert.DoesNotContain("log error", run.Do("run 30"));
        }

        [Fact]
        public void DragMovesTheMapCameraWithinTheMapAndATapBobsAModel()
        {
            // A one-step hold is a tap: CounterA must be higher after 5 steps and back at its old
            // height, to 3 decimals, 30 steps later.
            var run = Returning(u => u["LargeMapData"] = new JsonArray(7));
            float y = Position(run, "CounterSlot/CounterA")[1];
            string output = run.Do("hold CounterSlot/CounterA 1", "run 5");
            Assert.True(Position(run, "CounterSlot/CounterA")[1] > y);
            output += run.Do("run 30");
            Assert.Equal(y, Position(run, "CounterSlot/CounterA")[1], 3);

            float[] before = Position(run, "SceneCamera");
            // The camera moves against the drag: 540 pixels to the right must take its x more than
            // 2 units to the left.
            output += run.Do("drag SceneCamera 540 0");
            Assert.True(Position(run, "SceneCamera")[0] < before[0] - 2f);
            // A huge drag pins the camera at the left edge: -35 plus half the view width, i.e.
            // size 4.8 × 1080/1920 = 2.7, so x ends at -32.3.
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
                // Ids 7 and 8 are owned, so the hold bar lists them by name, while the unowned
                // Item3 (id 9, Counter C) shows its price of 200.
                u["HaveBuyID"] = new JsonArray(7, 8);
                // 500 silver is enough for the 200 price; Top/Gold displays this silver value.
                u["silver"] = Base64(500);
            });
            // Holding for 40 steps opens the HoldBar with the slot's other variants.
            string tree = run.Do("hold CounterSlot/CounterB 40", "tree HoldBar");
            Assert.Contains("Name \"Counter A\"", tree);
            Assert.Contains("Name \"Counter C\"", tree);
            string output = run.Do("click Item3", "tree HoldBar/Buttons/Item3");
            Assert.Contains("Count \"200\"", output);
            output += run.Do("click Buy", "run 20");
            Assert.Equal("CounterC\n", run.Do("tree CounterSlot/CounterC"));
            // 500 − 200 leaves 300.
            Assert.Contains("Count \"300\"", run.Do("tree Top/Gold"));
            // The bought id replaces the slot's old id rather than being added beside it.
            Assert.Equal("[9]", User(run)["LargeMapData"].ToJsonString());
            Assert.DoesNotContain("log error", output);
        }

        // A new player has no Profits button; one with 11 stories finished has it.
        [Fact]
        public void ProfitsTimerRunsDownShowsTheDotAndClaimingPaysTheGoldAndStartsTheNextCycle()
        {
            // A save folder holding only IsFinishGuide gives a new player who has passed the
            // guide; after 120 steps in the hall there is still no Profits button.
            var fresh = GameRun.Started(persistent: GameRun.SaveFolder("{\"IsFinishGuide\":{\"i\":1}}"));
            Assert.Equal("not found: Hall/Profits\n", fresh.Do("click Play", "run 120", "tree Hall/Profits"));
            var run = Returning(u =>
            {
                // Eleven finished stories are what make the Profits button appear, per the test's
                // own comment.
                u["finishPoint"] = new JsonArray(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11);
                u["progressPlot"] = 20;
                u["IsFirstProfits"] = false;
                u["IsProfitsTime"] = true;
                // These flags, together with the three prefs below, put the profits in a running
                // cycle with 150 gold waiting.
                u["IntUpdateProfits"] = 2;
            }, prefs =>
            {
                // The timer starts at 4, so it runs out within the 90 steps below, and the red dot
                // must appear only after that.
                prefs["ProfitsTime"] = new JsonObject { ["f"] = 4 };
                // profitsCount is the amount paid out; it must show in the reward window and,
                // added to an empty purse, as 150 gold.
                prefs["profitsCount"] = new JsonObject { ["i"] = 150 };
                prefs["profitsId"] = new JsonObject { ["i"] = 1 };
            });
            string profits = run.Do("tree Hall/Profits");
            Assert.StartsWith("Profits [button]", profits);
            Assert.DoesNotContain("Red", profits);
            string output = run.Do("run 90");
            Assert.Contains("Red", run.Do("tree Hall/Profits"));
            output += run.Do("click Hall/Profits", "run 20");
            Assert.Contains("Claim [button]", run.Do("tree Popup/Profits"));
            output += run.Do("click Claim", "run 20");
            Assert.Contains("Gold \"150\"", run.Do("tree GetProfits/Reward"));
            output += run.Do("click Collect", "run 40");
            Assert.Contains("Count \"150\"", run.Do("tree Top/Gold"));
            // Only the prefix "04:5" is matched, so any seconds digit passes while the new cycle's
            // clock keeps running during the 40 steps.
            Assert.Contains("Time \"04:5", run.Do("tree Hall/Profits"));
            // The saved claim count reads 1 after this one claim.
            Assert.Equal(1, (int)User(run)["IntProfitsCount"]);
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void DoingAStoryTaskSpendsStarsPlaysItsCutsceneWithDialogsAndListsTheNextTask()
        {
            var run = Returning(u =>
            {
                // Story 2 ("Meet Sam") is the only listed task; 5 stars cover its cost of 1,
                // leaving 4.
                u["currentPoint"] = new JsonArray(2);
                u["finishPoint"] = new JsonArray();
                u["progressPlot"] = 1;
                u["linePower"] = Base64(5);
            });
            string output = run.Do("click Hall/Drama", "run 20");
            Assert.Contains("Title \"Meet Sam\"", run.Do("tree Drama/Content/Missions"));
            output += run.Do("click Task1/Do", "run 90");
            // The Drama popup is hidden while the cutscene plays.
            Assert.StartsWith("Drama [hidden]", run.Do("tree Popup/Drama"));
            Assert.Contains("Count \"4\"", run.Do("tree Top/LinePower"));
            Assert.Equal("Sam(Clone)\n", run.Do("tree Sam(Clone)"));
            Assert.Contains("Content \"Welcome back! The restaurant needs us.\"", run.Do("tree DialogBox"));
            // After 60 more steps the first line is still shown, so the dialog waits for Continue
            // rather than moving on by itself.
            output += run.Do("run 60");
            Assert.Contains("Content \"Welcome back!", run.Do("tree DialogBox"));
            output += run.Do("click Continue", "run 20");
            Assert.Contains("Content \"Hi, I am Sam.", run.Do("tree DialogBox"));
            output += run.Do("click Continue", "run 30");
            Assert.Contains("Title \"A new counter\"", run.Do("tree Drama/Content/Missions"));
            var user = User(run);
            // Finishing moves story 2 from currentPoint into finishPoint, lists story 3 ("A new
            // counter") as current, and raises progressPlot from 1 to 2.
            Assert.Equal(2, (int)user["progressPlot"]);
            Assert.Equal("[2]", user["finishPoint"].ToJsonString());
            Assert.Equal("[3]", user["currentPoint"].ToJsonString());
            // Sam stays on the map at the spot where the cutscene left him.
            Assert.Equal(new[] { -13f, 0f, 9f }, Position(run, "Sam(Clone)"));
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void TwoStoryTasksAreListedAndOneWithoutStarsOffersALevelToEarnThem()
        {
            var run = Returning(u =>
            {
                // No linePower is set, so the first login's saved stars stay, and these are fewer
                // than task 1 costs, as the notice shows.
                u["currentPoint"] = new JsonArray(2, 3);
                u["progressPlot"] = 1;
            });
            string tasks = run.Do("click Hall/Drama", "run 20", "tree Drama/Content/Missions");
            Assert.Contains("Title \"Meet Sam\"", tasks);
            Assert.Contains("Title \"A new counter\"", tasks);
            // The not-enough-stars popup is ClickGold; its Click button leads to the start window
            // of Level 1.
            string output = run.Do("click Task1/Do", "run 20", "tree ClickGold", "click ClickGold/Click", "run 30", "tree StartLevel/Title");
            Assert.Contains("Not enough stars!", output);
            Assert.Contains("Title \"Level 1\"", output);
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void TheSecondListedStoryTaskIsDoneFromItsOwnButton()
        {
            var run = Returning(u =>
            {
                u["currentPoint"] = new JsonArray(2, 3);
                u["finishPoint"] = new JsonArray();
                u["progressPlot"] = 1;
                // Story 3 costs 2 stars, so 5 stars become 3, which shows that Task2's button ran
                // story 3 and not story 2.
                u["linePower"] = Base64(5);
            });
            string output = run.Do("click Hall/Drama", "run 20", "click Task2/Do", "run 90");
            Assert.StartsWith("Drama [hidden]", run.Do("tree Popup/Drama"));
            Assert.Contains("Count \"3\"", run.Do("tree Top/LinePower"));
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void BuyingAnItemWithoutEnoughGoldShowsTheNotice()
        {
            var run = Returning(u =>
            {
                u["LargeMapData"] = new JsonArray(8);
                // No silver is set, so the first login's saved silver is below the 200 price and
                // the purchase fails.
                u["HaveBuyID"] = new JsonArray(7, 8);
            });
            // TiShiFanKui is the notice object that shows the failure text.
            string output = run.Do("hold CounterSlot/CounterB 40", "click Item3", "click Buy", "run 10", "tree TiShiFanKui");
            Assert.Contains("Text \"Purchase Failed,insufficient balance!\"", output);
            Assert.DoesNotContain("log error", output);
            // A failed purchase leaves the slot's id at 8.
            Assert.Equal("[8]", User(run)["LargeMapData"].ToJsonString());
        }

        [Fact]
        public void ChoosingBrunosInstrumentPlaysItsCutscene()
        {
            var run = Returning(u =>
            {
                // Id 169 is the piano on StageSlot; Item2 is the cello, id 170, which costs 150.
                u["LargeMapData"] = new JsonArray(169);
                u["HaveBuyID"] = new JsonArray(169);
                u["silver"] = Base64(500);
                // Bruno stands by the stage only from plot 155 on.
                u["progressPlot"] = 155;
            });
            // Buying the cello starts the PlayCello cutscene, with a black bar under Loading and
            // Bruno placed by the stage.
            string output = run.Do("hold StageSlot/Piano 40", "click Item2", "click Buy", "run 20");
            Assert.Equal("PlayCello\n", run.Do("tree PlayCello"));
            Assert.Contains("BlackBar", run.Do("tree Loading"));
            Assert.Equal(new[] { 36.929f, 0f, 13.27f }, Position(run, "Bruno(Clone)"));
            output += run.Do("run 90");
            // 500 − 150 leaves 350.
            Assert.Contains("Count \"350\"", run.Do("tree Top/Gold"));
            Assert.Equal("[170]", User(run)["LargeMapData"].ToJsonString());
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void HallGuideShowsOverItsTargetAndTappingItGoesOnToTheNextStep()
        {
            var run = Returning(u =>
            {
                // Level 2, with story 2 current and stars to pay for it, brings up the hall guide
                // once the player enters the hall.
                u["level"] = 2;
                u["currentPoint"] = new JsonArray(2);
                u["finishPoint"] = new JsonArray();
                u["progressPlot"] = 1;
                u["linePower"] = Base64(5);
            });
            string guide = run.Do("tree NewbieGuide");
            Assert.Contains("Text \"Tap the story button to see what happens next.\"", guide);
            Assert.Contains("Drama [button]", guide);
            // The click goes to the guide's own copy of the Drama button, NewbieGuide/Drama, not
            // to Hall/Drama.
            string output = run.Do("click NewbieGuide/Drama", "run 30");
            guide = run.Do("tree NewbieGuide");
            Assert.Contains("Text2 \"Spend stars to play the story.\"", guide);
            Assert.Contains("Do [button]", guide);
            // Tapping the guide's Do button runs the story itself: the guide button goes away and
            // the stars drop from 5 to 4.
            output += run.Do("click NewbieGuide/Do", "run 30");
            Assert.Equal("not found: NewbieGuide/Do\n", run.Do("tree NewbieGuide/Do"));
            Assert.Contains("Count \"4\"", run.Do("tree Top/LinePower"));
            // The cutscene is played through its two Continue clicks before GuideID is checked.
            output += run.Do("run 90", "click Continue", "run 20", "click Continue", "run 30");
            Assert.Equal(0, (int)User(run)["GuideID"]);
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void SimpleRestaurantCustomersQueueOrderAreServedEatAndLeave()
        {
            // At plot 24 the simple restaurant runs with its own Sam beside the story's.
            var run = Returning(u => u["progressPlot"] = 24);
            Assert.DoesNotContain("log error", Entered);   // the story's Sam (2) and the restaurant's own (4)
            bool queued = false, seated = false, served = false, left = false;
            string output = "";
            // Each flag needs the one before it, and |= keeps a stage once seen, so the four
            // stages must happen in order but need be caught only in one 30-step sample each.
            for (int i = 0; i < 120 && !left; i++)
            {
                output += run.Do("run 30");
                if (run.Do("tree Customer1(Clone)").StartsWith("not found"))
                {
                    // A customer missing before it was seen seated does not count as having left,
                    // e.g. before the first one is spawned.
                    left = seated;
                    continue;
                }
                float[] c = Position(run, "Customer1(Clone)"), sam = Position(run, "SimpleResSam(Clone)");
                // Exact float equality requires the customer to have stopped exactly on a queue
                // spot (z 11.1 or 10.4), not merely to be passing near it.
                queued |= c[2] == 11.1f || c[2] == 10.4f;
                // Seats are at z 11.5 and at one of these four x values.
                seated |= queued && c[2] == 11.5f && new[] { -9.5f, -10.5f, -14.5f, -15.5f }.Contains(c[0]);
                // Serving means Sam stands at z 12, exactly half a unit to the side of the seated
                // customer.
                served |= seated && sam[2] == 12f && Math.Abs(sam[0] - c[0]) == 0.5f;   // at the table's ServedPos
            }
            Assert.True(queued && seated && served && left, $"queued {queued}, seated {seated}, served {served}, left {left}");
            Assert.DoesNotContain("log error", output);
        }

        // The last story of day 1 rewards a map item chosen for free in the hold bar; the next story begins day 2 with the
        // new-day card and has the player name the dog. The story list then has no task left (and no extra stories yet),
        // which must not break the Drama window.
        [Fact]
        public void LastStoriesRewardAnItemThenANewDayNamesTheDogAndLeaveTheStoryListEmpty()
        {
            var run = Returning(u =>
            {
                // Story 3 is current and story 2 done, so Task1 plays story 3, the last story of
                // day 1.
                u["currentPoint"] = new JsonArray(3);
                u["finishPoint"] = new JsonArray(2);
                u["progressPlot"] = 2;
                u["linePower"] = Base64(5);
            });
            // After the cutscene and a Continue, the reward hold bar opens by itself.
            string output = run.Do("click Hall/Drama", "run 20", "click Task1/Do", "run 120", "click Continue", "run 60");
            Assert.Contains("Name \"Counter B\"", run.Do("tree HoldBar"));
            // Item2 is Counter B, taken for free as the reward.
            output += run.Do("click Item2", "run 5", "click Buy", "run 60");
            Assert.Equal("CounterB\n", run.Do("tree CounterSlot/CounterB"));
            Assert.Equal("[8]", User(run)["LargeMapData"].ToJsonString());
            // The stars dropped only by story 3's cost of 2: 5 − 2 = 3.
            Assert.Contains("Count \"3\"", run.Do("tree Top/LinePower"));
            // The next story begins day 2 and shows the new-day card.
            output += run.Do("click Task1/Do", "run 40");
            Assert.Contains("Text \"A new day\"", run.Do("tree Notice/NewDayUI"));
            // The name typed into ComeUPDogName is saved as DogName and used in the next dialog
            // line.
            output += run.Do("run 200", "click Continue", "run 30", "type ComeUPDogName/Input Rex", "click ComeUPDogName/OK", "run 90");
            Assert.Contains("Content \"Rex, welcome", run.Do("tree DialogBox"));
            output += run.Do("click Continue", "run 60");
            // With no task left, the Missions list must show no Title and no error.
            Assert.DoesNotContain("Title", run.Do("tree Drama/Content/Missions"));
            Assert.Equal("Rex", (string)User(run)["DogName"]);
            Assert.DoesNotContain("log error", output);
        }

        [Fact]
        public void MariaWalksHerRouteAndDoesItsActions()
        {
            var run = Returning(u =>
            {
                u["progressPlot"] = 20;
                // mariaInResNow 2 sets where in the restaurant Maria works, and with it the route
                // she walks.
                u["mariaInResNow"] = 2;
            });
            bool reached = false, acted = false;
            string output = "";
            for (int i = 0; i < 60 && !(reached && acted); i++)
            {
                output += run.Do("run 30");
                float[] p = Position(run, "Maria");
                // Reaching means standing within 0.2 of z 9 at x −15 or −12.
                reached |= Math.Abs(p[2] - 9f) < 0.2f && (Math.Abs(p[0] + 15f) < 0.2f || Math.Abs(p[0] + 12f) < 0.2f);
                // An action shows as a Book or a CleanEffect(Clone) child under Maria.
                acted |= !run.Do("tree Maria/Book").StartsWith("not found") || !run.Do("tree Maria/CleanEffect(Clone)").StartsWith("not found");
            }
            Assert.True(reached && acted, $"reached {reached}, acted {acted}");
            Assert.DoesNotContain("log error", output);
        }
    

        // The map camera's lens size (how far it is zoomed out).
        static float Zoom(GameRun run)
        {
            // The camera component is fetched by reflection on the game object; UnityEngine.Camera
            // is resolved from the game object's own assembly.
            object session = typeof(GameRun).GetField("_session", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run);
            object go = session.GetType().GetMethod("FindTarget").Invoke(null, new object[] { "SceneCamera" });
            var camType = go.GetType().Assembly.GetType("UnityEngine.Camera");
            // The non-generic GetComponent overload that takes a Type is chosen, so no generic
            // method has to be built at run time.
            object cam = go.GetType().GetMethods().First(m => m.Name == "GetComponent" && !m.IsGenericMethod && m.GetParameters()[0].ParameterType == typeof(Type)).Invoke(go, new object[] { camType });
            return (float)camType.GetProperty("orthographicSize").GetValue(cam);
        }

        [Fact]
        public void TheWheelZoomsTheMapCameraWithinItsLimitsAndTheMapEdgesFollowTheZoom()
        {
            // The empty edit leaves the first login's saved user unchanged.
            var run = Returning(u => { });
            Assert.Equal(4.8f, Zoom(run), 3);
            // A small wheel input over 30 steps zooms out somewhat, to a size between 4.9 and 6.9.
            string output = run.Do("wheel 0.02 30");
            float zoomed = Zoom(run);
            Assert.True(zoomed > 4.9f && zoomed < 6.9f, "size " + zoomed);
            // A large wheel input stops at the maximum size of 7.
            output += run.Do("wheel 1 300");
            Assert.Equal(7f, Zoom(run), 3);
            output += run.Do("drag SceneCamera 200000 0", "run 30");
            // With the wider view, the clamped left edge moves as well: −35 + 7 × 1080/1920 = −35
            // + 3.9375 = −31.0625.
            Assert.Equal(-35f + 7f * 1080f / 1920f, Position(run, "SceneCamera")[0], 2);
            // Zooming the other way stops at the minimum size of 3.8.
            output += run.Do("wheel -1 300");
            Assert.Equal(3.8f, Zoom(run), 3);
            Assert.DoesNotContain("log error", output);
        }
    

        // The opening film: a first Facebook login (no save on the server) with the pref CanPlayCG 1 plays "FirstStart" in
        // the hall; its stop item shows "AfterUI" while CgLooding loads the hall again, then the login goes on to the hall.
        [Fact]
        public void TheOpeningFilmPlaysOnTheFirstLaunchToItsEnd()
        {
            // This test needs its own folder and GameServer, since the film plays only on a first
            // login with no save on the server.
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var server = new GameServer.Server(Path.Combine(dir, "server-data.json"), null);
            server.Start();
            try
            {
                // Only the server address and CanPlayCG 1 are written, so nothing else in the save
                // affects the film.
                File.WriteAllText(Path.Combine(dir, "playerprefs.json"), new JsonObject {
                    ["ServerUrl"] = new JsonObject { ["s"] = server.Url }, ["CanPlayCG"] = new JsonObject { ["i"] = 1 } }.ToJsonString());
                var run = GameRun.Started(persistent: dir);
                string output = run.Do("option TestLogin"), film = "";
                // The login talks to a real server, so the loop sleeps 20 ms between short runs
                // and stops once FirstStart exists, at most 150 tries.
                for (int i = 0; i < 150 && film == ""; i++)
                {
                    System.Threading.Thread.Sleep(20);
                    output += run.Do("run 2");
                    // The film is in the hall scene, so SceneCamera must exist at the moment
                    // FirstStart is found.
                    if (!run.Do("tree FirstStart").StartsWith("not found")) film = run.Do("tree SceneCamera");
                }
                Assert.Equal("SceneCamera\n", film);
                output += run.Do("run 60");
                // Sixty steps into the film the map camera must sit at x −14.
                Assert.Equal(-14f, Position(run, "SceneCamera")[0], 2);
                string after = "";
                // AfterUI is polled until its text shows, within 60 tries of 2 steps each.
                for (int i = 0; i < 60 && !after.Contains("Some time later"); i++) { output += run.Do("run 2"); after = run.Do("tree AfterUI"); }
                Assert.Contains("Text \"Some time later...\"", after);
                string reward = "";
                // The hall is loaded again during this wait; the loop polls until UpdateGame
                // offers its Get button.
                for (int i = 0; i < 150 && !reward.Contains("Get [button]"); i++)
                {
                    System.Threading.Thread.Sleep(20);
                    output += run.Do("run 2");
                    reward = run.Do("tree UpdateGame");
                }
                // By then the AfterUI card has been hidden again.
                Assert.StartsWith("AfterUI [hidden]", run.Do("tree AfterUI"));
                output += run.Do("click UpdateGame/Get", "run 60");
                Assert.Contains("Drama [button]", run.Do("tree MainPanel"));
                // After the login reaches the hall, the LoadedCg pref is set to 1 to mark that the
                // film has played.
                Assert.Equal(1, (int)JsonNode.Parse(run.Prefs)["LoadedCg"]["i"]);
                Assert.DoesNotContain("log error", output);
            }
            finally { server.Stop(); }
        }
    

        // Passers-by walk their path one at a time and leave at its end (the next one then sets out); the idle guests sit in
        // their places from plot 14; a butterfly flies its path after 5 s; a car drives its road.
        [Fact]
        public void PassersByButterfliesAndCarsGoAboutTheirPaths()
        {
            // At plot 14 the idle guest Connery must already be seated at his place.
            var run = Returning(u => u["progressPlot"] = 14);
            Assert.Equal(-43.673f, Position(run, "Connery(Clone)")[0], 3);
            float car = Position(run, "Car")[0];
            bool walked = false, next = false, flew = false;
            string output = "";
            for (int i = 0; i < 40 && !(next && flew); i++)
            {
                output += run.Do("run 10");
                // At most one of the four walkers may exist at any sample, since passers-by set
                // out one at a time.
                var walkers = Enumerable.Range(1, 4).Where(n => !run.Do($"tree Walker{n}(Clone)").StartsWith("not found")).ToList();
                Assert.True(walkers.Count <= 1, "walkers " + walkers.Count);
                if (walkers.Count == 1)
                {
                    float[] w = Position(run, $"Walker{walkers[0]}(Clone)");
                    // next is checked before walked is updated, so a new walker near x < −25 at z
                    // 2 must be seen in a later sample than the one where the walk was seen.
                    next |= walked && w[2] == 2f && w[0] < -25f;
                    // A walk is seen when a walker is on x −20 beyond z 4.
                    walked |= w[2] > 4f && w[0] == -20f;
                }
                float[] b = Position(run, "Butterfly");
                // The butterfly counts as flying once its x is between −8 and −4.
                flew |= b[0] > -8f && b[0] < -4f;
            }
            Assert.True(walked && next && flew, $"walked {walked}, next {next}, flew {flew}");
            // The car must have moved more than 5 units along x during the loop.
            Assert.True(Position(run, "Car")[0] > car + 5f);
            Assert.DoesNotContain("log error", output);
        }
    

        // The music volume the sound library was last given.
        static float MusicVolume(GameRun run)
        {
            object session = typeof(GameRun).GetField("_session", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run);
            // SoundManager is looked up in the AssemblyLoadContext that loaded the session's
            // assembly, taking the first of its assemblies that defines the type.
            var type = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(session.GetType().Assembly).Assemblies
                .Select(a => a.GetType("ClientCore.SoundManager")).First(t => t != null);
            // The singleton comes from the static Instance property, and musicVolume is read from
            // that instance's field.
            object sound = type.GetProperty("Instance").GetValue(null);
            return (float)type.GetField("musicVolume").GetValue(sound);
        }

        // Bruno by his stage (from plot 155) carries the on-screen check: the music is lowered while the map camera sees him
        // and raised again when the camera leaves him.
        [Fact]
        public void TheMusicDucksWhileAHallCharacterIsOnScreen()
        {
            var run = Returning(u => u["progressPlot"] = 155);
            Assert.DoesNotContain("instanceId重复38", Entered);   // one Bruno, the story's
            // The music starts at full volume while the camera is away from Bruno.
            Assert.Equal(1f, MusicVolume(run), 3);
            // A drag of −10480 pixels moves the camera toward Bruno's stage at x ≈ 37, bringing
            // him on screen so the music drops to 0.2.
            string output = run.Do("drag SceneCamera -10480 0", "run 10");
            Assert.Equal(0.2f, MusicVolume(run), 3);
            // Dragging the same distance back takes him off screen, and the volume returns to 1.
            output += run.Do("drag SceneCamera 10480 0", "run 10");
            Assert.Equal(1f, MusicVolume(run), 3);
            Assert.DoesNotContain("log error", output);
        }
    

        // From plot 100 Bran plays his guitar at his place; viewers come from the street, stand by him, watch a
        // while and walk back, and go.
        [Fact]
        public void BranBusksAndHisViewersComeWatchAndGo()
        {
            var run = Returning(u => u["progressPlot"] = 100);
            // At plot 100 Bran stands at (0, 0, 10) with his Guitar out and no Guitar bag.
            Assert.Equal(new[] { 0f, 0f, 10f }, Position(run, "Bran(Clone)"));
            Assert.Equal("Guitar\n", run.Do("tree Bran(Clone)/Guitar"));
            Assert.Equal("not found: Bran(Clone)/Guitar bag\n", run.Do("tree Bran(Clone)/Guitar bag"));
            bool watched = false, left = false;
            string output = "";
            for (int i = 0; i < 60 && !left; i++)
            {
                output += run.Do("run 10");
                foreach (var viewer in new[] { "Viewer1(Clone)", "Viewer2(Clone)" })
                {
                    bool there = !run.Do("tree " + viewer).StartsWith("not found");
                    // Once watched is true it is not recomputed, so a viewer walking off does not
                    // undo it.
                    if (there && !watched)
                    {
                        float[] v = Position(run, viewer);
                        // Watching means standing within 0.2 of z 12 and one unit to either side
                        // of Bran in x.
                        watched = Math.Abs(v[2] - 12f) < 0.2f && Math.Abs(Math.Abs(v[0]) - 1f) < 0.2f;
                    }
                    // After watching has been seen, either viewer being absent counts as having
                    // left.
                    left |= watched && !there;
                }
            }
            Assert.True(watched && left, $"watched {watched}, left {left}");
            Assert.DoesNotContain("log error", output);
        }
    

        // Bruno plays the instrument the player chose (the cello) at the stage and every 30 s rests 10 s with it put down.
        [Fact]
        public void BrunoPlaysHisChosenInstrumentAndRestsBetweenTunes()
        {
            var run = Returning(u =>
            {
                u["LargeMapData"] = new JsonArray(170);
                // BrunoInstrumentType 170 matches the cello in LargeMapData, so he must hold the
                // Cello and not the Accordion.
                u["BrunoInstrumentType"] = 170;
                u["progressPlot"] = 155;
            });
            Assert.Equal(new[] { 36.929f, 0f, 13.27f }, Position(run, "Bruno(Clone)"));
            Assert.Equal("Cello\n", run.Do("tree Bruno(Clone)/Cello"));
            Assert.Equal("not found: Bruno(Clone)/Accordion\n", run.Do("tree Bruno(Clone)/Accordion"));
            // rest and back are sample indexes of 15 steps each; −1 means not yet seen.
            int rest = -1, back = -1;
            string output = "";
            for (int i = 0; i < 80 && back < 0; i++)
            {
                output += run.Do("run 15");
                bool playing = !run.Do("tree Bruno(Clone)/Cello").StartsWith("not found");
                if (!playing && rest < 0) rest = i;
                if (playing && rest >= 0) back = i;
            }
            // The first rest must begin after 50–62 samples, i.e. 750–930 steps.
            Assert.InRange(rest, 50, 62);
            // The rest must last 19–21 samples, about 300 steps, before the Cello is back.
            Assert.InRange(back - rest, 19, 21);
            Assert.DoesNotContain("log error", output);
        }
    

        // From plot 14 the hot-dog stand runs: guests come to the stand, queue, order from Maria, walk to a seat, are
        // served (the hot dog shows at the seat while they eat), then leave.
        [Fact]
        public void HotDogGuestsQueueOrderEatAndLeave()
        {
            var run = Returning(u => u["progressPlot"] = 14);
            bool queued = false, ate = false, left = false;
            // seated records which guest was seen sitting, so leaving is checked for that guest
            // only.
            string seated = null, output = "";
            for (int i = 0; i < 120 && !left; i++)
            {
                output += run.Do("run 15");
                // The hot-dog check runs before the guest loop, so a hot dog counts only in a
                // sample after the one in which the seat was seen.
                ate |= seated != null && new[] { "Hotdog1(Clone)", "Hotdog2(Clone)" }.Any(f => !run.Do("tree " + f).StartsWith("not found"));
                foreach (var guest in new[] { "HotdogGuest1(Clone)", "HotdogGuest2(Clone)" })
                {
                    if (run.Do("tree " + guest).StartsWith("not found"))
                    {
                        left |= ate && guest == seated;
                        continue;
                    }
                    float[] g = Position(run, guest);
                    // Queuing means standing within 0.01 of z −0.37.
                    queued |= Math.Abs(g[2] + 0.37f) < 0.01f;
                    // Seats are at z −1.2 with x −43 or −44, and only a guest seen after queuing
                    // is taken.
                    if (queued && seated == null && Math.Abs(g[2] + 1.2f) < 0.01f && (Math.Abs(g[0] + 43f) < 0.01f || Math.Abs(g[0] + 44f) < 0.01f))
                        seated = guest;
                }
            }
            Assert.True(queued && seated != null && ate && left, $"queued {queued}, seated {seated}, ate {ate}, left {left}");
            Assert.DoesNotContain("log error", output);
        }
    

        // In the French-restaurant part of the story (plot 121-133) the dog walks or runs between its places there, sits or
        // sleeps a while (30-60 s) at each, then goes on to the other.
        [Fact]
        public void TheDogGoesBetweenItsPlacesAndRestsAtEach()
        {
            // Plot 125 is inside the French-restaurant range, where the dog has its places.
            var run = Returning(u => u["progressPlot"] = 125);
            var reached = new System.Collections.Generic.List<float>();
            string output = "";
            // Up to 300 samples of 15 steps leave room for a 30–60 s rest at each place.
            for (int i = 0; i < 300 && reached.Count < 2; i++)
            {
                output += run.Do("run 15");
                float[] d = Position(run, "Malamute(Clone)");
                // A place is added only when it differs from the last one added, so two entries
                // mean the dog reached one spot and then walked to the other.
                if (d[2] == 6f && (d[0] == 30f || d[0] == 33f) && (reached.Count == 0 || reached[^1] != d[0])) reached.Add(d[0]);
            }
            Assert.Equal(2, reached.Count);
            Assert.DoesNotContain("log error", output);   // the restaurant's diners come and go all along
        }
    

        // Late in the story (plot 171) Lily cleans by the French restaurant: every 10 s she takes out her rag for 10 s.
        [Fact]
        public void LilyCleansByTheFrenchRestaurant()
        {
            var run = Returning(u => u["progressPlot"] = 171);
            // At plot 171 Lily stands at (24.25, 0, 7.2).
            Assert.Equal(new[] { 24.25f, 0f, 7.2f }, Position(run, "Lily(Clone)"));
            int rag = -1, away = -1;
            string output = "";
            for (int i = 0; i < 80 && away < 0; i++)
            {
                output += run.Do("run 15");
                bool cleaning = !run.Do("tree Lily(Clone)/Rag").StartsWith("not found");
                if (cleaning && rag < 0) rag = i;
                // away is the first sample without the Rag after it was first seen, so the
                // difference measures one cleaning spell.
                if (!cleaning && rag >= 0) away = i;
            }
            Assert.True(rag >= 0);
            // The rag must stay out 19–21 samples, about 300 steps.
            Assert.InRange(away - rag, 19, 21);
            Assert.DoesNotContain("log error", output);
        }
    

        // Late in the story the hall brings Nakia (plots 157-162 and 173) and at plot 173 Gorden with two dishes by her.
        // Entering logs no error but Sam's second registration (PlayerMoveAi's sitting Sam beside SimpleResAiProduce's, from plot 25).
        [Fact]
        public void LatePlotsBringNakiaAndGordenWithTheirDishes()
        {
            // This exact logged line is removed from the entry log before the check, so only this
            // registration of Sam is tolerated.
            string samTwice = "log error: MapObject instanceId重复2Sam(Clone)";
            var run = Returning(u => u["progressPlot"] = 158);
            Assert.DoesNotContain("log error", Entered.Replace(samTwice, ""));
            Assert.Equal(new[] { 36.824f, 0f, 6.9f }, Position(run, "Nakia(Clone)"));
            // A second Returning call starts a new game; Entered now holds only its login output.
            run = Returning(u => u["progressPlot"] = 173);
            Assert.DoesNotContain("log error", Entered.Replace(samTwice, ""));
            // At plot 173 Nakia stands slightly off her plot 158 spot, with Gorden and the two
            // dishes beside her.
            Assert.Equal(new[] { 36.75f, 0f, 6.92f }, Position(run, "Nakia(Clone)"));
            Assert.Equal(new[] { 34.08f, 0f, 6.44f }, Position(run, "Gorden(Clone)"));
            Assert.Equal(new[] { 34.77f, 1.01f, 6.68f }, Position(run, "Pasta(Clone)"));
            Assert.Equal(new[] { 35.53f, 1.5f, 6.11f }, Position(run, "Pie(Clone)"));
        }
    }
}
