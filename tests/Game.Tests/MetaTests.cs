using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    // Issue "Windows and the meta game": lives, shop, offers, ads, daily rewards, settings, social.
    public class MetaTests
    {
        // A saved player (PlayerPrefs "userSetting") with the given fields; gold, lives and stars are kept Base64 as the game saves them.
        static GameRun InHall(object user, params (string key, object value)[] prefs)
        {
            var run = Started(user, prefs);
            run.Do("click Play", "run 120");
            return run;
        }

        // The game started on that save, at the BeginGame window.
        static GameRun Started(object user, params (string key, object value)[] prefs)
        {
            var fields = JsonSerializer.SerializeToNode(user).AsObject();
            if (fields["IsFinishGuide"] == null) fields["IsFinishGuide"] = 1; // the hall's first story and guide are done
            if (fields["DailyLoginData"] == null) fields["DailyLoginData"] = new JsonArray(DateTime.Now.Day); // today's login reward is taken
            foreach (var key in new[] { "silver", "stamina", "linePower" })
                if (fields[key] != null) fields[key] = Convert.ToBase64String(Encoding.UTF8.GetBytes(fields[key].ToString()));
            var all = new Dictionary<string, object> { ["userSetting"] = new { s = fields.ToJsonString() } };
            foreach (var (key, value) in prefs) all[key] = value is string ? new { s = value } : (object)new { i = value };
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "playerprefs.json"), JsonSerializer.Serialize(all));
            return GameRun.Started(persistent: dir);
        }

        // A player who logged in before (not a new player).
        static readonly (string, object) Returning = ("LastLoginDayTimeStamp", Now(86400).ToString());

        static long Now(int secondsAgo = 0) => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - secondsAgo * 1000L;

        static string User(GameRun run) => JsonDocument.Parse(run.Prefs).RootElement.GetProperty("userSetting").GetProperty("s").GetString();

        static string Saved(GameRun run, string key)
        {
            var v = JsonDocument.Parse(User(run)).RootElement.GetProperty(key);
            string s = v.ToString();
            return key == "silver" || key == "stamina" || key == "linePower" ? Encoding.UTF8.GetString(Convert.FromBase64String(s)) : s;
        }

        // Job 22: a life comes back after GameConfig row 1's recover time and the main panel counts down to the next;
        // at no lives "Physica" refills them for gold.
        [Fact]
        public void LivesRegenerateAndRefillForGold()
        {
            var run = InHall(new { level = 1, stamina = 0, silver = 10, staminaLastTime = Now(1800 + 30), UserLoginCount = 5 });
            string top = run.Do("tree MainPanel/Top/Lives");
            Assert.Contains("Count \"1\"", top);
            Assert.Matches("Time \"29:[0-3]\\d\"", top);

            run = InHall(new { level = 1, stamina = 0, silver = 10, staminaLastTime = Now(), UserLoginCount = 5 });
            string physica = run.Do("click AddLives", "run 30", "tree Physica");
            Assert.Contains("Count \"0\"", physica);
            Assert.Contains("Refill [button]", physica);
            run.Do("click Refill", "run 30");
            Assert.Contains("Count \"5\"", run.Do("tree MainPanel/Top/Lives"));
            Assert.Equal("5", Saved(run, "stamina"));
            Assert.Equal("9", Saved(run, "silver"));
        }

        // Job 22: with too little gold Refill shows the notice and the Shop; the Shop's Close offers StartLevel, which the
        // hall preloads (UIConfig) for this branch.
        [Fact]
        public void RefillWithTooLittleGoldOpensTheShopWhoseCloseOffersTheLevel()
        {
            var run = InHall(new { level = 6, stamina = 0, silver = 0, staminaLastTime = Now(), UserLoginCount = 5 });
            Assert.Contains("insufficient balance", run.Do("click AddLives", "run 30", "click Refill", "run 30", "tree Notice"));
            Assert.DoesNotContain("log error", run.Do("click Shop/Close", "run 60"));
            Assert.StartsWith("StartLevel\n  Title \"Level 6\"", run.Do("tree Popup/StartLevel"));
        }

        // Job 22: the rewarded video of "Physica" gives one life; the free box (first days, no lives) gives 30 minutes of infinite lives.
        [Fact]
        public void FreeLifeByVideoAndInfiniteLivesBox()
        {
            var run = InHall(new { level = 11, stamina = 0, staminaLastTime = Now(), UserLoginCount = 5 });
            run.CloseQueuedPopups();
            run.Do("click AddLives", "run 30", "click Physica/Free", "run 60");
            Assert.Contains("Count \"1\"", run.Do("tree MainPanel/Top/Lives"));
            Assert.Equal("1", Saved(run, "stamina"));

            run = InHall(new { level = 1, stamina = 0, staminaLastTime = Now(), UserLoginCount = 1 });
            Assert.Contains("30 minutes of infinite lives", run.Do("tree Popup"));
            run.Do("click PhysicsBox/Get", "run 30");
            Assert.Equal("1", Saved(run, "staminaIsInfinite"));
            Assert.Matches("Time \"29 : 5\\d\"", run.Do("tree MainPanel/Top/Lives"));
        }

        static int AdCount(GameRun run, int adId)
        {
            using var prefs = JsonDocument.Parse(run.Prefs);
            if (!prefs.RootElement.TryGetProperty("WatchAdCountList", out var list)) return 0;
            using var ads = JsonDocument.Parse(list.GetProperty("s").GetString());
            return ads.RootElement.GetProperty("watchAdList").EnumerateArray()
                .Where(a => a.GetProperty("adId").GetInt32() == adId).Select(a => a.GetProperty("count").GetInt32()).LastOrDefault();
        }

        // Job 25: past level 10 the free gift box and the lucky wheel pop up in queue order; each video is shown by the ad
        // stand-in, rewards through "GetReward" (gift box: Activity row 14) and is counted for the day; so does the random gift.
        [Fact]
        public void GiftBoxAndLuckyWheelByRewardedVideo()
        {
            var run = InHall(new { level = 11, silver = 10, stamina = 4, staminaLastTime = Now(), UserLoginCount = 5, Login = false });
            int gold = 10;
            if (DateTime.Now.Hour >= 8) // the free gift box comes from 08:00 to midnight
            {
                Assert.Contains("Count \"50\"", run.Do("tree GiftBox"));
                run.Do("click GiftBox/Watch", "run 60");
                Assert.Contains("Count \"50\"", run.Do("tree GetReward/GoldGroup"));
                run.Do("click GetReward/Get", "run 60");
                Assert.Contains("Count \"60\"", run.Do("tree MainPanel/Top/Gold"));
                Assert.Equal(1, AdCount(run, 5));
                gold = 60;
            }

            Assert.Contains("Slot8", run.Do("tree LuckyGuy"));
            run.Do("click LuckyGuy/Spin", "run 220", "click GetReward/Get", "run 60");
            Assert.Equal(1, AdCount(run, 2));
            string user = User(run);
            Assert.True(Saved(run, "silver") != gold.ToString() || Regex.IsMatch(user, "\"item(ZhaDan|Caihong|Chuizi|ZhaYao)Count\":1|\"stamina\":\"NQ==\""));

            // the random gift a win queues: one of Activity row 16's rewards, for a video
            run = InHall(new { level = 5, UserLoginCount = 5 }, ("ShowActivity", "{\"showList\":[13]}"));
            Assert.Contains("Count \"1\"", run.Do("tree RandomGift/Gift"));
            run.Do("click RandomGift/Gift/Watch", "run 30", "click RandomGift/Reward", "run 60");
            Assert.Equal(1, AdCount(run, 10));
            Assert.Equal("-1", Saved(run, "ShowRandomAdCount"));
        }

        // Job 25 rules: a rewarded video used up for the day is not offered; interstitials before a level are skipped
        // once remove-ads is bought.
        [Fact]
        public void AdsKeepDailyCountsAndRemoveAds()
        {
            string used = JsonSerializer.Serialize(new { watchAdList = new[] { new { adId = 13, count = 5, timestamp = Now() } } });
            var run = InHall(new { level = 11, stamina = 0, staminaLastTime = Now(), UserLoginCount = 5 }, ("WatchAdCountList", used));
            run.Do("click Meta/AddLives", "run 30");
            Assert.DoesNotContain("Free [button]", run.Do("tree Physica"));

            run = InHall(new { level = 6, UserLoginCount = 5, Login = true, IsBuyRemoveAdsGift = true }, Returning);
            run.Do("click PlayLevel", "run 30");
            Assert.Equal("0", Saved(run, "PlayInsertAdsCount"));
            run = InHall(new { level = 6, UserLoginCount = 5, Login = true }, Returning);
            run.Do("click PlayLevel", "run 30");
            Assert.Equal("1", Saved(run, "PlayInsertAdsCount"));
        }

        // Job 24: paid offers appear by their rules (beginner gift from level 11 before any payment, remove ads past level 6,
        // the special offer past level 25, the piggy bank from level 20 with its saved gold, the gold pack for its hour) and go to the store, which
        // answers unpaid: nothing is granted.
        [Fact]
        public void PaidOffersAppearByTheirRulesAndGrantNothingUnpaid()
        {
            var run = InHall(new { level = 5, UserLoginCount = 5 });
            string meta = run.Do("tree MainPanel/Meta");
            Assert.DoesNotContain("Beginner", meta);
            Assert.DoesNotContain("RemoveAds", meta);

            run = InHall(new { level = 12, UserLoginCount = 5, silver = 10 });
            meta = run.Do("tree MainPanel/Meta");
            Assert.Contains("Beginner [button]", meta);
            Assert.Contains("RemoveAds [button]", meta);
            Assert.DoesNotContain("Special", meta);
            run.CloseQueuedPopups();
            Assert.Contains("Price \"$ 2.99\"", run.Do("click Meta/RemoveAds", "run 30", "tree RemoveAdsGift"));
            run.Do("click RemoveAdsGift/Buy", "run 30", "click RemoveAdsGift/Close", "run 30");
            run.Do("click Meta/Beginner", "run 30", "click BeginnerGift/Gift/Buy", "run 30");
            Assert.Equal("False", Saved(run, "IsBuyRemoveAdsGift"));
            Assert.Equal("10", Saved(run, "silver"));
            Assert.Equal("0", Saved(run, "GoldPayCount"));

            string end = DateTime.Now.AddHours(30).ToString(System.Globalization.CultureInfo.GetCultureInfo("en-US"));
            run = InHall(new { level = 26, UserLoginCount = 5, silver = 10, OpenPiggyGift = true, PiggyGoldNum = 1000, PreviousMoney = 1000,
                PiggyCurrentPriceLevel = 3021, PiggtGiftEndTime = end });
            run.CloseQueuedPopups();
            Assert.Contains("Time \"2 Days\"", run.Do("tree MainPanel/Meta/Piggy"));
            string offer = run.Do("click Meta/Special", "run 30", "tree SpecialOffer/Gift");
            Assert.Contains("Count \"800\"", offer);
            Assert.Contains("Price \"$ 1.99\"", offer);
            run.Do("click SpecialOffer/Gift/Buy", "run 30", "click SpecialOffer/Close", "run 30");
            string piggy = run.Do("click Meta/Piggy", "run 30", "tree PiggyGift/Panel");
            Assert.Contains("Saved \"$1000\"", piggy);
            Assert.Contains("Gold \"1000\"", piggy);
            run.Do("click PiggyGift/Panel/Buy", "run 30");
            Assert.Equal("10", Saved(run, "silver"));
            Assert.Equal("1000", Saved(run, "PiggyGoldNum"));
            Assert.Equal("True", Saved(run, "IsOpenSpecialPark"));

            string hour = DateTime.Now.AddHours(1).ToString(System.Globalization.CultureInfo.GetCultureInfo("en-US"));
            run = InHall(new { level = 20, UserLoginCount = 5, silver = 10, IsOpenGoldGift = true, GoldGiftTime = hour });
            run.CloseQueuedPopups();
            Assert.Contains("Time \"59 : 5", run.Do("tree MainPanel/Meta/GoldPack"));
            run.Do("click Meta/GoldPack", "run 30", "click Popup/GoldPack/Buy", "run 30");
            Assert.Equal("10", Saved(run, "silver"));
            Assert.Equal("True", Saved(run, "IsOpenGoldGift"));
        }

        // The hall's popups queue: each one's close hands on to the next, the daily login's and the special offer's too.
        [Fact]
        public void QueuedPopupsShowOneAfterAnother()
        {
            string end = DateTime.Now.AddHours(30).ToString(System.Globalization.CultureInfo.GetCultureInfo("en-US"));
            var yesterday = DateTime.Now.AddDays(-1);
            var run = InHall(new { level = 26, UserLoginCount = 5, OpenPiggyGift = true, PiggyGoldNum = 1000, PreviousMoney = 1000,
                PiggyCurrentPriceLevel = 3021, PiggtGiftEndTime = end, OnDay = 2, DailyLoginData = new[] { yesterday.Day }, LastDayTime = yesterday.ToString() });
            string output = run.Do("click Popup/GiftBox/Close", "run 40", "click Popup/LuckyGuy/Close", "run 40",
                "click DailyLogin/Content/Get", "run 60", "click DailyLogin/Reward", "run 90",
                "click Popup/ActiveHint/Close", "run 40", "tree Popup");
            Assert.Contains("\n  SpecialOffer\n", output);
            Assert.DoesNotContain("\n  PiggyGift\n", output);
            Assert.Contains("\n  PiggyGift\n", run.Do("click Popup/SpecialOffer/Close", "run 40", "tree Popup"));
        }

        // Job 24: the win that takes the player to level 20 shows its reward and opens the piggy bank with its first
        // deposit; the piggy window then counts up to the banked gold. Level 19 (6 blue in 2 moves) is won by its two
        // blue lines.
        [Fact]
        public void TheWinToLevel20OpensThePiggyBank()
        {
            var run = InHall(new { level = 19, stamina = 5, staminaLastTime = Now(), UserLoginCount = 5 });
            run.CloseQueuedPopups();
            string victory = run.Do("click PlayLevel", "run 30", "click Retry/Play", "run 200",
                "drag piece 2,1 0 -100", "run 150", "drag piece 7,0 0 100") + run.Until("tree GameVictory", "Collect [button]");
            Assert.DoesNotContain("log error", victory);
            Assert.Matches("Reward\n\\s+Count \"\\d+\"", victory);
            Assert.Contains("cunQianGuanText \"$200\"", victory);
            // The hall's queue, held back at level 19 by its booster guide, opens with the lucky wheel.
            run.Do("click GameVictory/Collect", "run 300", "click Popup/LuckyGuy/Close");
            Assert.Equal("20", Saved(run, "level"));
            string saved = run.Do("run 200", "tree PiggyGift/Panel/Saved");   // the piggy window opens in the hall's queue
            Assert.Equal("Saved \"$" + Saved(run, "PiggyGoldNum") + "\"\n", saved);
        }

        // Job 26: on a new day the daily login window comes by itself (the day after the last reward: the next day's Activity
        // row, here day 2's bomb) and moves to the next day; after a missed day it starts again at day 1. Past level 25 the
        // gourmet machine opens for GourmetMachine row 1's cooling time and its hint comes after the gift box and the lucky
        // wheel, in ACTIVITY_TYPE order.
        [Fact]
        public void DailyLoginAndGourmetMachine()
        {
            var yesterday = DateTime.Now.AddDays(-1);
            var run = InHall(new { level = 3, UserLoginCount = 5, OnDay = 2, DailyLoginData = new[] { yesterday.Day }, LastDayTime = yesterday.ToString() });
            Assert.Contains("Count \"1\"", run.Do("tree DailyLogin/Content/Day2"));
            run.Do("click DailyLogin/Content/Get", "run 60");
            Assert.Contains("Bomb", run.Do("tree DailyLogin/Reward/ItemsGroup"));
            run.Do("click DailyLogin/Reward", "run 60");
            Assert.Equal("1", Saved(run, "itemZhaDanCount"));
            Assert.Equal("3", Saved(run, "OnDay"));
            Assert.StartsWith("DailyLogin [hidden]", run.Do("click PlayLevel", "run 30", "click StartLevel/Close", "run 60", "tree Popup/DailyLogin"));

            var missed = yesterday.AddDays(-1);
            run = InHall(new { level = 3, UserLoginCount = 5, silver = 10, OnDay = 3, DailyLoginData = new[] { missed.AddDays(-1).Day, missed.Day },
                LastDayTime = missed.ToString() });
            run.Do("click DailyLogin/Content/Get", "run 60", "click DailyLogin/Reward", "run 60");
            Assert.Equal("110", Saved(run, "silver"));
            Assert.Equal("2", Saved(run, "OnDay"));

            run = InHall(new { level = 26, UserLoginCount = 5 });
            run.Do("click GiftBox/Close", "run 40", "click LuckyGuy/Close", "run 40"); // both come by the time of day
            Assert.Contains("cooking machine", run.Do("tree ActiveHint"));
            string machine = run.Do("click ActiveHint/Go", "run 60", "tree GourmetMachine/Introduce");
            Assert.Contains("Time \"47:59:", machine);
            Assert.Contains("Time \"47:59:", run.Do("tree MainPanel/Meta/Machine"));
            Assert.Equal("True", Saved(run, "IsOpenMachine"));
        }

        // The game's server stand-in on a free local port, with its data file in a new folder.
        static GameServer.Server Server(string data = null)
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "server-data.json");
            if (data != null) File.WriteAllText(file, data);
            var server = new GameServer.Server(file, null);
            server.Start();
            return server;
        }

        // Job 27: the settings window flips sound and music (saved in the system settings) and names the player.
        [Fact]
        public void SettingsToggleSoundAndMusicAndNameThePlayer()
        {
            var run = InHall(new { level = 3, UserLoginCount = 5 });
            string setting = run.Do("click Meta/Setting", "run 30", "tree GameSetting");
            Assert.Contains("Sound [button]", setting);
            run.Do("click GameSetting/Sound", "click GameSetting/Music", "click GameSetting/ChangeName", "run 30");
            Assert.Contains("Title \"Your Name\"", run.Do("tree ComeUPName"));
            run.Do("type ComeUPName/Input ABCDEFGHIJK", "click ComeUPName/OK");
            Assert.Contains("Hint \"1 - 10 Char\"", run.Do("tree ComeUPName"));
            run.Do("type ComeUPName/Input Anna", "click ComeUPName/OK", "run 30");
            using var prefs = JsonDocument.Parse(run.Prefs);
            Assert.Equal("Anna", prefs.RootElement.GetProperty("PlayerName").GetProperty("s").GetString());
            string system = prefs.RootElement.GetProperty("systemSetting").GetProperty("s").GetString();
            Assert.Contains("\"bMusicToggle\":false", system);
            Assert.Contains("\"bEffectMusicToggle\":false", system);
        }

        // Job 27: rate us comes by its rules (more than RATE_LEVEL_DURATION levels since the last prompt, the server's
        // switch on; its "UI" 2 is the window with a prize) and the prize is granted once (IsHaveRate keeps it from coming again).
        [Fact]
        public void RateUsPrizeIsGrantedOnce()
        {
            var server = Server("{\"RateUI\":2}");
            try
            {
                var run = InHall(new { level = 9, IntRateUs = -2, stamina = 0, staminaLastTime = Now(), UserLoginCount = 1, silver = 10 },
                    ("ServerUrl", server.Url));
                // the switch arrives after the first show (the free-lives box): the prompt is queued on the next show and pops
                // when a window next hands on to the queue (here the story window's Close)
                run.Do("click PhysicsBox/Close", "run 40", "click Meta/Setting", "run 30");
                System.Threading.Thread.Sleep(300); // the switch's HTTP reply
                run.Do("run 1", "click GameSetting/Close", "run 40", "click Hall/Drama", "run 30", "click Drama/Close", "run 40");
                Assert.Contains("2 bombs and a rainbow", run.Do("tree RatePrize"));
                run.Do("click RatePrize/Rate", "run 30");
                Assert.Contains("Count \"210\"", run.Do("tree MainPanel/Top/Gold"));
                Assert.Equal("2", Saved(run, "itemZhaDanCount"));
                Assert.Equal("True", Saved(run, "IsHaveRate"));
            }
            finally { server.Stop(); }
        }

        static string UseGiftCode(GameRun run, string code)
        {
            string before = run.Do("tree Notice");
            run.Do("click Meta/Setting", "run 30", "click GameSetting/GiftCode", "run 30", "type ComeUPName/Input " + code, "click ComeUPName/OK");
            // the reply comes over HTTP: wait (wall clock) until the tip changes
            for (int i = 0; i < 100 && run.Do("tree Notice") == before; i++) { System.Threading.Thread.Sleep(20); run.Do("run 1"); }
            return run.Do("tree Notice/VersionTip", "click VersionTip/Close", "run 30");
        }

        // Job 28: a gift code typed into "ComeUPName" in gift mode goes to the server stand-in, which grants what it says once;
        // with no server the request fails cleanly and says so.
        [Fact]
        public void GiftCodeFromTheServer()
        {
            var server = Server();
            try
            {
                var run = InHall(new { level = 3, UserLoginCount = 5, silver = 10 }, ("ServerUrl", server.Url));
                Assert.Contains("Content \"Gift received!\"", UseGiftCode(run, "GIFT100"));
                Assert.Contains("Count \"110\"", run.Do("tree MainPanel/Top/Gold"));
                Assert.Equal("110", Saved(run, "silver"));
                Assert.Contains("has been used", UseGiftCode(run, "GIFT100"));
                Assert.Equal("110", Saved(run, "silver"));
            }
            finally { server.Stop(); }

            var none = InHall(new { level = 3, UserLoginCount = 5, silver = 10 }, ("ServerUrl", server.Url));
            string tip = UseGiftCode(none, "GIFT100");
            Assert.Matches("Content \".+\"", tip);
            Assert.DoesNotContain("Gift received", tip);
            Assert.Equal("10", Saved(none, "silver"));
        }

        // Runs frames until the tree shows the text (replies come over HTTP, on the wall clock).
        static string WaitFor(GameRun run, string text)
        {
            string tree = "";
            for (int i = 0; i < 150 && !tree.Contains(text); i++) { System.Threading.Thread.Sleep(20); tree = run.Do("run 2", "tree"); }
            return tree;
        }

        // Job 30: after an update the "UpdateGame" window gives 500 gold once; a save of an old version (versionCode < 40)
        // is recovered at the Facebook login from the start window ("RecoverPrize": the old level, gold and boosters, plus 5000 gold and a big hammer).
        [Fact]
        public void UpdateRewardAndRecoveredProgress()
        {
            var run = InHall(new { level = 3, UserLoginCount = 5, silver = 10, versionCode = 60 }, ("IsUpdateVersion", 1));
            Assert.Contains("Thank you for the update!", run.Do("tree UpdateGame"));
            run.Do("click UpdateGame/Get", "run 60");
            Assert.Contains("Count \"510\"", run.Do("tree MainPanel/Top/Gold"));
            using (var prefs = JsonDocument.Parse(run.Prefs))
                Assert.Equal(0, prefs.RootElement.GetProperty("IsUpdateVersion").GetProperty("i").GetInt32());

            var server = Server("{\"Users\":{\"TEST1\":\"{\\\"level\\\":2}\"}}");
            try
            {
                run = Started(new { level = 3, UserLoginCount = 5, silver = 10, itemZhaDanCount = 2, versionCode = 30, IsFirstLoginFB = false },
                    ("ServerUrl", server.Url));
                run.Do("option TestLogin");
                Assert.Contains("RecoverPrize", WaitFor(run, "RecoverPrize"));
                run.Do("click RecoverPrize/Get", "run 60");
                string top = WaitFor(run, "Count \"5010\"");
                Assert.Contains("Gold\n            Count \"5010\"", top);
                Assert.Equal("3", Saved(run, "level"));
                Assert.Equal("2", Saved(run, "itemZhaDanCount"));
                Assert.Equal("1", Saved(run, "itemBigHammerCount"));
            }
            finally { server.Stop(); }
        }

        // Job 29: the Facebook login of the settings signs in the local account (facebook.json), logs in on the server and
        // gives 500 gold the first time; "Send lives" lists the account's friends and sends each chosen one a life; the
        // sign-in lasts over a new start;
        // following the page (past level 15) gives 500 gold.
        [Fact]
        public void FacebookLoginAndSendLivesToFriends()
        {
            var server = Server();
            try
            {
                var run = Started(new { level = 3, UserLoginCount = 5, silver = 10, versionCode = 60 }, ("ServerUrl", server.Url));
                File.WriteAllText(Path.Combine(run.Persistent, "facebook.json"),
                    "{\"id\":\"FB100\",\"name\":\"Anna\",\"friends\":[{\"id\":\"FB200\",\"name\":\"Ben\"},{\"id\":\"FB300\",\"name\":\"Cleo\"}]}");
                run.Do("click Play", "run 120", "click Meta/Setting", "run 30", "click GameSetting/FBLogin");
                Assert.Contains("Thank you for connected Facebook!", WaitFor(run, "UpdateGame"));
                run.Do("click UpdateGame/Get", "run 30");
                Assert.Contains("Log out", run.Do("tree GameSetting"));
                Assert.Equal("510", Saved(run, "silver"));

                run.Do("click GameSetting/Close", "run 30", "click Meta/AddLives", "run 30", "click Physica/Send", "run 40");
                string friends = run.Do("tree FriendInteraction/Friends");
                Assert.Contains("Name \"Ben\"", friends);
                Assert.Contains("Name \"Cleo\"", friends);
                run.Do("click FriendInteraction/All", "click FriendInteraction/Send");
                Assert.Contains("Content \"Send success\"", WaitFor(run, "Send success"));
                var lives = server.Read().Lives;
                Assert.Equal(new[] { "FB200", "FB300" }, lives.Where(l => l.Sender == "FB100").Select(l => l.Receiver).OrderBy(r => r));

                // signed in before: the next start signs in by itself, and the friends are there
                run = GameRun.Started(persistent: run.Persistent);
                Assert.Contains("AddLives", WaitFor(run, "AddLives"));
                run.Do("click Meta/AddLives", "run 30", "click Physica/Send", "run 40");
                Assert.Contains("Name \"Cleo\"", run.Do("tree FriendInteraction/Friends"));
            }
            finally { server.Stop(); }

            // past level 15: the first press follows the page, the second gives 500 gold
            var run2 = InHall(new { level = 16, UserLoginCount = 5, silver = 10 });
            run2.Do("click Meta/FaceBook", "run 30", "click ToFackBook/Go");
            Assert.Contains("Text \"Receive\"", run2.Do("tree ToFackBook/Go"));
            run2.Do("click ToFackBook/Go", "run 30", "click GetProfits/Reward", "run 90");
            Assert.Contains("Count \"510\"", run2.Do("tree MainPanel/Top/Gold"));
            Assert.Equal("False", Saved(run2, "IsOpenFaceBook"));
        }

        // The store stand-in of this run answers paid (tests only); its receipt validator still refuses.
        static void StorePaid(GameRun run)
        {
            var session = typeof(GameRun).GetField("_session", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(run);
            var game = AssemblyLoadContext.GetLoadContext(session.GetType().Assembly).Assemblies.First(a => a.GetName().Name == "Game");
            game.GetType("UnityEngine.Purchasing.StandardPurchasingModule").GetField("TestPaid").SetValue(null, true);
        }

        // Job 23: the shop lists the gold packs of the Goods table; buying one goes to the store, which answers unpaid:
        // nothing is granted. Paid without a valid receipt grants nothing either.
        [Fact]
        public void ShopGrantsNothingWithoutAValidPurchase()
        {
            var run = InHall(new { level = 1, silver = 10, UserLoginCount = 5 });
            string shop = run.Do("click Meta/Shop", "run 30", "tree Shop/Pack3");
            Assert.Contains("Count \"2500\"", shop);
            Assert.Contains("Price \"$ 19.99\"", shop);
            run.Do("click Pack3/Buy", "run 30");
            Assert.Contains("Count \"10\"", run.Do("tree MainPanel/Top/Gold"));
            Assert.DoesNotContain("Purchase Succeed", run.Do("tree Notice"));

            StorePaid(run);
            run.Do("click Pack3/Buy", "run 30");
            Assert.Contains("Count \"10\"", run.Do("tree MainPanel/Top/Gold"));
            Assert.Equal("10", Saved(run, "silver"));
            Assert.Equal("0", Saved(run, "purchaseCount"));
            Assert.Equal("[]", Saved(run, "BuyGoldInShop"));
        }

        // Level 1 won (the two drags of LevelTests' level 1), until the victory window waits for the player.
        static GameRun WonLevelOne()
        {
            var run = InHall(new { level = 1, stamina = 5, silver = 10, staminaLastTime = Now(), UserLoginCount = 5, DiminiRank = 1 });
            run.Do("click PlayLevel", "run 30", "click Start", "run 200", "drag piece 2,1 0 -100", "run 150", "drag piece 9,1 0 -100");
            run.Until("tree GameVictory", "Collect [button]");
            return run;
        }

        // Job 25: the victory window's video doubles the level reward (counted for the day); the interstitial due on the way
        // back to the hall (DiminiRank 1: every return) is held back for two minutes after a video, and shown otherwise.
        [Fact]
        public void VictoryVideoDoublesTheRewardAndHoldsBackTheInterstitial()
        {
            var run = WonLevelOne();
            string victory = run.Do("tree GameVictory");
            Assert.Contains("Video [button]", victory);
            int reward = int.Parse(Regex.Match(victory, "Reward\n\\s+Count \"(\\d+)\"").Groups[1].Value);
            run.Do("click GameVictory/Video", "run 300");
            Assert.True(int.Parse(Saved(run, "silver")) - 10 >= 2 * reward);
            Assert.Equal("1", Saved(run, "ShowDoubleBonousCount"));
            Assert.Equal(1, AdCount(run, 1));
            Assert.Equal("0", Saved(run, "PlayInsertAdsCount"));

            run = WonLevelOne();
            run.Do("click GameVictory/Collect", "run 300");
            Assert.Equal("1", Saved(run, "PlayInsertAdsCount"));
            Assert.Equal("0", Saved(run, "ShowDoubleBonousCount"));
        }

        // Job 25: past level 10 the level start offers a video for two more moves (Ad row 11): the level starts with them,
        // and without spending a life. With that video used up for the day, the free booster video (Ad row 12, opened with
        // each half-day's lucky wheel) is offered instead, and the booster is used at the level start.
        [Fact]
        public void LevelStartVideosGiveMovesOrABooster()
        {
            var run = InHall(new { level = 11, stamina = 5, staminaLastTime = Now(), UserLoginCount = 5 });
            run.CloseQueuedPopups();
            Assert.Contains("Count \"5\"", run.Do("click PlayLevel", "run 30", "tree StartLevel/Retry/Free/Ad"));
            string top = run.Do("click StartLevel/Retry/Free/AddStep", "run 200", "tree GamePanel/Top");
            Assert.Contains("Moves\n    Count \"12\"", top);
            Assert.Equal("5", Saved(run, "stamina"));
            Assert.Equal(1, AdCount(run, 11));

            string used = JsonSerializer.Serialize(new { watchAdList = new[] { new { adId = 11, count = 5, timestamp = Now() } } });
            run = InHall(new { level = 11, stamina = 5, staminaLastTime = Now(), UserLoginCount = 5 }, ("WatchAdCountList", used));
            run.CloseQueuedPopups();
            Assert.DoesNotContain("Retry", run.Do("click PlayLevel", "run 30", "tree StartLevel"));
            Assert.Contains("Chosen", run.Do("click StartLevel/FreeProp", "run 60", "tree StartLevel/FreeProp"));
            Assert.Equal("True", Saved(run, "IsGetStartProp"));
            run.Do("click StartLevel/Start", "run 200");
            Assert.Equal("False", Saved(run, "IsGetStartProp"));
            Assert.Equal(1, AdCount(run, 12));
        }

        // Job 25: in a level the panel's video gives Activity row 15's gold (then goes for its cooldown), and with no hammer
        // the hammer offer's video gives one use of it; each is counted for the day.
        [Fact]
        public void LevelVideosGiveGoldAndAHammer()
        {
            var run = InHall(new { level = 1, stamina = 5, silver = 10, staminaLastTime = Now(), UserLoginCount = 5 });
            run.Do("click PlayLevel", "run 30", "click Start", "run 200", "click GamePanel/Video", "run 30");
            Assert.Contains("Gold \"30\"", run.Do("tree GetProfits"));
            run.Do("click GetProfits/Reward", "run 90");
            Assert.Equal("40", Saved(run, "silver"));
            Assert.Equal(1, AdCount(run, 7));
            Assert.Equal("not found: GamePanel/Video\n", run.Do("tree GamePanel/Video"));   // cooling down

            Assert.Contains("Watch [button]", run.Do("click Props/Hammer", "run 30", "tree BuyBomb/Free"));
            string top = run.Do("click BuyBomb/Free/Watch", "run 30", "click piece 0,0", "run 100", "tree GamePanel/Top");
            Assert.Contains("Target1\n      Count \"5\"", top);
            Assert.Equal("40", Saved(run, "silver"));
            Assert.Equal(1, AdCount(run, 9));
        }

        // Job 26: a gourmet festival under way (one win of two for the first gift) shows beside the level start and again
        // after the next win, which fills the first layer and grants Activity row 10 through "GetReward".
        [Fact]
        public void GourmetFestivalGrantsItsFirstGiftAtTwoWins()
        {
            string end = DateTime.Now.AddHours(30).ToString(System.Globalization.CultureInfo.GetCultureInfo("en-US"));
            var run = InHall(new { level = 1, stamina = 5, silver = 10, staminaLastTime = Now(), UserLoginCount = 5,
                IsFoodActiveOpen = true, IsFirstFood = false, foodTime = end, ThroughCount = 1 });
            Assert.Matches("Time \"29:5\\d:\\d\\d\"", run.Do("click PlayLevel", "run 60", "tree Popup/Gourmetfestival"));
            run.Do("click Start", "run 200", "drag piece 2,1 0 -100", "run 150", "drag piece 9,1 0 -100");
            string won = run.Until("tree Popup", "Collect [button]");
            Assert.Contains("Layer1", won);
            run.Do("click GameVictory/Collect", "run 200");
            int gold = int.Parse(Regex.Match(run.Do("tree GameVictory/Gold"), "Count \"(\\d+)\"").Groups[1].Value);
            Assert.Contains("Count \"100\"", run.Do("tree GetReward/GoldGroup"));
            run.Do("click GetReward/Get", "run 300");
            Assert.Equal((gold + 100).ToString(), Saved(run, "silver"));
            Assert.Equal("2", Saved(run, "ThroughCount"));
        }

        // Job 26: from level 40 the juice festival opens in the hall for an hour; under way, the level panel's juice button
        // shows its window with Activity row 13's gold.
        [Fact]
        public void JuiceFestivalOpensAndShowsItsRewardInALevel()
        {
            Assert.Equal("True", Saved(InHall(new { level = 40, UserLoginCount = 5, LastJuiceTime = "" }), "IsJuiceActiveOpen"));
            string end = DateTime.Now.AddHours(1).ToString(System.Globalization.CultureInfo.GetCultureInfo("en-US"));
            var run = InHall(new { level = 1, stamina = 5, UserLoginCount = 5, IsJuiceActiveOpen = true, LastJuiceTime = end });
            run.Do("click PlayLevel", "run 30", "click Start", "run 200", "click GamePanel/Juice", "run 30");
            Assert.Contains("Count \"300\"", run.Do("tree JuiceFestival/Gold"));
        }

        // Job 29: a life a friend sent (waiting on the server) shows in the news of the story window's Trends tab once
        // signed in to Facebook; accepting it takes it from the server and adds the life.
        [Fact]
        public void ALifeFromAFriendIsReceivedInTheNews()
        {
            var server = Server("{\"Lives\":[{\"Kind\":\"give\",\"Sender\":\"FB200\",\"Receiver\":\"FB100\"}]}");
            try
            {
                var run = Started(new { level = 3, UserLoginCount = 5, silver = 10, stamina = 3, staminaLastTime = Now(), versionCode = 60,
                    currentPoint = new[] { 2 }, progressPlot = 1 },
                    ("ServerUrl", server.Url));
                File.WriteAllText(Path.Combine(run.Persistent, "facebook.json"),
                    "{\"id\":\"FB100\",\"name\":\"Anna\",\"friends\":[{\"id\":\"FB200\",\"name\":\"Ben\"}]}");
                run.Do("click Play", "run 120", "click Meta/Setting", "run 30", "click GameSetting/FBLogin");
                WaitFor(run, "UpdateGame");
                string output = run.Do("click UpdateGame/Get", "run 30", "click GameSetting/Close", "run 30", "click Hall/Drama", "run 60", "click Tabs/Bottom/Trends");
                string news = WaitFor(run, "has send you one life");
                Assert.Contains("Name \"Ben\"", news);
                Assert.Single(server.Read().Lives);
                output += run.Do("click NewsList/Scroll/Content/Row(Clone)/Take");
                for (int i = 0; i < 150 && Saved(run, "stamina") != "4"; i++) { System.Threading.Thread.Sleep(20); output += run.Do("run 2"); }
                Assert.Equal("4", Saved(run, "stamina"));
                Assert.Empty(server.Read().Lives);
                Assert.DoesNotContain("has send you one life", run.Do("tree Drama"));
                Assert.Contains("Name \"Ben\"", run.Do("click Trends/Friends", "run 5", "tree Drama/Content/Trends/FriendsList"));
                Assert.DoesNotContain("log error", output);
            }
            finally { server.Stop(); }
        }
    }
}
