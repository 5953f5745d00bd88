/*
 * Drives the level editor through GameRun's text commands and checks what it saves. The commands
 * are click, type, cell, run, drag and tree. Each test starts a fresh editor run, either through
 * WithLevel or through GameRun.Started. It sends command sequences with run.Do, parses the JSON
 * the editor writes into the repository's Levels and Targets folders, and asserts on single
 * fields. Do joins the output of every command, so one DoesNotContain("log error") covers a whole
 * sequence. Saves land on real asset files, and the assembly turns off parallel test runs. So
 * every test deletes its own 91xx files, or writes the shipped 21 and 10 back, in a finally block
 * or before asserting.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    // Issue "The level editor": open it, paint, level mechanics, targets and settings, save, load and run.
    // Levels are saved under numbers no shipped level uses (91xx) and deleted after each test; the README's level is the shipped 21.
    public class EditorTests
    {
        /// <summary>
        /// Both folders sit under the repository root that GameRun finds, so the editor's saves
        /// overwrite real asset files rather than temporary copies.
        /// </summary>
        static readonly string Levels = Path.Combine(GameRun.Root, "Assets", "Config", "Levels");
        static readonly string Targets = Path.Combine(GameRun.Root, "Assets", "Config", "Targets");

        // A new level named `name` in a started editor; the test body runs, then the level's files are deleted.
        static void WithLevel(string name, Action<GameRun> body)
        {
            // The finally block runs even when the editor fails to start or an assertion in body
            // throws, so a failed test leaves no 91xx files behind.
            try
            {
                var run = GameRun.Started("editor");
                // A suffix such as #2 picks another element with the same label, here the second
                // 新建. The level is created and named before body gets the run.
                Assert.DoesNotContain("log error", run.Do("click 新建", "type 关卡名 " + name, "click 新建#2"));
                body(run);
            }
            finally
            {
                // File.Delete raises nothing when the file does not exist, so a body that never
                // clicked 保存 still cleans up without error.
                File.Delete(Path.Combine(Levels, name + ".txt"));
                File.Delete(Path.Combine(Targets, name + ".txt"));
            }
        }

        /// <summary>
        /// The saved .txt files hold JSON. A file that does not parse throws here and fails the
        /// test.
        /// </summary>
        static JsonElement Saved(string folder, string name) =>
            JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, name + ".txt"))).RootElement;

        // piece[layer].row[y].col[x] of a saved level
        static int Piece(JsonElement level, int layer, int x, int y) =>
            level.GetProperty("piece")[layer].GetProperty("row")[y].GetProperty("col")[x].GetInt32();

        /// <summary>
        /// Regex.Escape makes text like "(Clone)" match literally instead of as a group. Matches
        /// counts non-overlapping hits.
        /// </summary>
        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void OpenEditorBuildsTheBoardAndPalettesAndNewLevelClearsTheBoard()
        {
            WithLevel("9101", run =>
            {
                // Thirty frames run before tree dumps the UI hierarchy, so the built board and
                // palettes are in the dump.
                string tree = run.Do("run 30", "tree");
                Assert.DoesNotContain("log error", tree);
                // 12 columns by 9 rows give 108 cells, and with 9 UIBoardBlock clones per cell the
                // dump must hold 9 * 12 * 9 = 972 of them.
                Assert.Equal(9 * 12 * 9, Count(tree, "UIBoardBlock(Clone)"));
                foreach (var label in new[] { "新建", "读取", "保存", "上层", "中层", "下层", "底层", "虫洞", "入口", "埋藏", "传送带", "格子层",
                                              "棋子备选区", "障碍备选区", "地板备选区", "\"清\"", "\"开关\"", "\"组1\"", "填充当前", "运行",
                                              "1星", "步数", "权重", "收集材料", "收集下落", "一键清理", "当前关卡:9101" })
                    Assert.Contains(label, tree);
                Assert.True(Count(tree, "UIPiece(Clone)") > 75 + 2);    // the piece palette, clear and floor, the middle layer's obstacles

                // Blue is painted at 0,0 and then a new level with the same name is created. The
                // save must show that creating a level resets the board, not that painting failed.
                string output = run.Do("click 中层", "click UIPiece(Clone)#9", "cell 0 0", "click 新建", "type 关卡名 9101", "click 新建#2", "click 保存");
                Assert.DoesNotContain("log error", output);
                var level = Saved(Levels, "9101");
                // The grid string has one character per cell, 12 * 9 = 108. All '1' means every
                // cell has its floor again.
                Assert.Equal(new string('1', 108), level.GetProperty("grid").GetString());
                // Range(0, 4) checks layers 0 to 3 of cell 0,0, so the painted blue and any other
                // layer content are gone.
                Assert.All(Enumerable.Range(0, 4), k => Assert.Equal(0, Piece(level, k, 0, 0)));
            });
        }

        [Fact]
        public void PaintObstaclesAndPiecesClearACellsLayerToggleAFloorAndFill()
        {
            WithLevel("9102", run =>
            {
                string output = run.Do(
                    "click 上层", "click UIPiece(Clone)#76", "cell 1 1",            // lock_1 (layer 0), the only top obstacle
                    "click 下层", "click UIPiece(Clone)#76", "cell 4 4",            // ice_1 (layer 2, the bottom)
                    "click 中层", "click UIPiece(Clone)#9", "cell 2 2", "cell 3 3",  // blue
                    "click 清", "cell 2 2",
                    "click 开关", "cell 5 5",
                    "click UIPiece(Clone)#10", "click 填充当前",                     // green into every empty middle cell
                    "click 保存");
                Assert.DoesNotContain("log error", output);
                // After 开关 the cell at 5,5 is a hole, so the cell command reports that nothing
                // received the click.
                Assert.Contains("cell takes no clicks", run.Do("cell 5 5"));        // a hole's images take no pointer
                var level = Saved(Levels, "9102");
                // The grid is indexed row-major as y * 12 + x, so cell 5,5 is character 65.
                Assert.Equal('0', level.GetProperty("grid").GetString()[5 * 12 + 5]);
                // The lock painted on the top layer is saved as 121 in layer 0.
                Assert.Equal(121, Piece(level, 0, 1, 1));
                Assert.Equal(101, Piece(level, 2, 4, 4));
                Assert.Equal(1, Piece(level, 1, 3, 3));
                // 2,2 was painted blue, then cleared, then filled. It holds green (2), so fill
                // also reaches cells emptied by 清.
                Assert.Equal(2, Piece(level, 1, 2, 2));
                // 11,8 is the last column and last row, so fill covered the whole board.
                Assert.Equal(2, Piece(level, 1, 11, 8));
                // The hole at 5,5 stays 0, so fill skips cells without a floor.
                Assert.Equal(0, Piece(level, 1, 5, 5));

                Assert.DoesNotContain("log error", run.Do("click 底格", "cell 5 5", "click 保存"));   // floors back: the cell takes the selected green
                level = Saved(Levels, "9102");
                Assert.Equal(new string('1', 108), level.GetProperty("grid").GetString());
                Assert.Equal(2, Piece(level, 1, 5, 5));
            });
        }

        // The README's level: blue on 0,0 1,0 2,1 beside green on 2,0, a move left on 5..7,0..1, black chocolate elsewhere;
        // the target `count` blue in `moves` moves.
        static string[] Board(string count, string moves) => new[] { "click 中层",
            "click UIPiece(Clone)#10", "cell 2 0", "cell 5 0", "cell 6 0", "cell 7 1", "click UIPiece(Clone)#11", "cell 7 0",
            "click UIPiece(Clone)#9", "cell 0 0", "cell 1 0", "cell 2 1", "click 添加当前选择元素", "type 数量： " + count,
            "click UIPiece(Clone)#77", "click 填充当前", "type 步数 " + moves, "type 1星 100", "click 保存" };

        /// <summary>
        /// Writes the shipped level 21 and level 10 in place, and the finally block and the restore
        /// below put them back.
        /// </summary>
        [Fact]
        public void SaveListLoadAndRunTheLevel()
        {
            // The README's level made anew saves as the shipped level 21 (which has its DifficultControl and levelgold rows).
            string[] shipped21 = { File.ReadAllText(Path.Combine(Levels, "21.txt")), File.ReadAllText(Path.Combine(Targets, "21.txt")) };
            // The finally block writes back the 21 contents read before the try, so level 21 is
            // restored even if an assertion fails mid-test.
            try
            {
                var run = GameRun.Started("editor");
                // The new-level commands are prepended to Board("3", "1"), giving a target of 3
                // blue in 1 move.
                Assert.DoesNotContain("log error", run.Do(new[] { "click 新建", "type 关卡名 21", "click 新建#2" }.Concat(Board("3", "1")).ToArray()));
                // Assert.Equal compares the arrays element by element. Rebuilding the level must
                // reproduce both shipped files exactly, text for text.
                Assert.Equal(shipped21, new[] { File.ReadAllText(Path.Combine(Levels, "21.txt")), File.ReadAllText(Path.Combine(Targets, "21.txt")) });

                // a shipped level loads from the list and saves back byte for byte
                var again = GameRun.Started("editor");
                // The load list shows each level name as a Text node, so a quoted "21" means the
                // list was read from the folder.
                string list = again.Do("click 读取", "tree");
                Assert.Contains("Text \"21\"", list);
                string[] shipped = { File.ReadAllText(Path.Combine(Levels, "10.txt")), File.ReadAllText(Path.Combine(Targets, "10.txt")) };
                // Level 10 is loaded from the list and saved without edits.
                Assert.DoesNotContain("log error", again.Do("click 10", "click 保存"));
                string[] saved = { File.ReadAllText(Path.Combine(Levels, "10.txt")), File.ReadAllText(Path.Combine(Targets, "10.txt")) };
                // The shipped files are written back before the assertion, so a mismatch cannot
                // leave level 10 changed.
                File.WriteAllText(Path.Combine(Levels, "10.txt"), shipped[0]);
                File.WriteAllText(Path.Combine(Targets, "10.txt"), shipped[1]);
                Assert.Equal(shipped, saved);

                // Level 21 is loaded in the same run after 10. 关闭 closes the list so the tree
                // shows the editor with 21's values.
                string loaded = again.Do("click 21", "click 关闭", "tree");
                Assert.DoesNotContain("log error", loaded);
                Assert.Contains("当前关卡:21", loaded);
                // The regex requires an input holding "1" directly followed by the 步数 title, so
                // the single move was loaded into the steps field.
                Assert.Matches("\\[input \"1\"\\]\\n *Title \"步数\"", loaded);

                // 运行 starts level 21 from the editor, and the top bar must then show its "Lv:21"
                // label.
                string ran = again.Do("click 运行", "run 200", "tree GamePanel/Top");
                Assert.Contains("Level \"Lv:21\"", ran);
                string won = again.Do("drag piece 2,1 0 -100", "run 900", "tree Popup");   // three blue: the target is met
                // ran and won are joined so a single check covers both the start and the winning
                // move.
                Assert.DoesNotContain("log error", ran + won);
                Assert.Contains("GameVictory", won);

                // the green line instead spends the one move and leaves the three blue (a new player's first loss shows guide 100 first)
                string lost = GameRun.Started("editor").Do("click 读取", "click 21", "click 关闭", "click 运行", "run 200",
                    "drag piece 7,1 0 -100", "run 900", "click Tap", "run 60", "tree Popup");
                // This run loads 21 in a third editor, so it starts from fresh statics, not from
                // the won run.
                Assert.DoesNotContain("log error", lost);
                Assert.Contains("Out Of Moves", lost);
            }
            finally
            {
                // Runs after the try whether it passed or not.
                File.WriteAllText(Path.Combine(Levels, "21.txt"), shipped21[0]);
                File.WriteAllText(Path.Combine(Targets, "21.txt"), shipped21[1]);
            }
        }

        [Fact]
        public void TargetsStarsStepsWeightAndPieceProbabilities()
        {
            WithLevel("9104", run =>
            {
                // The step count, weight and star thresholds are typed before any target rows are
                // added.
                string output = run.Do("type 1星 100", "type 2星 200", "type 3星 300", "type 4星 400", "type 步数 30", "type 权重 5",
                    "click UIToggle(Clone)#10", "type UIInputField(Clone)#14 3",   // wifi_1 (8th icon) ticked with count 3
                    "click UIToggle(Clone)#8",                                     // yellow unticked
                    "click 上层", "click UIPiece(Clone)#76", "cell 1 1", "cell 2 1",
                    "click 中层", "click UIPiece(Clone)#9", "click 添加当前选择元素", "type 数量： 12", "type 宠物ID： 3",
                    "click 上层", "click UIPiece(Clone)#76", "click 添加当前选择元素", "click ↑#2",
                    "click 保存");
                Assert.DoesNotContain("log error", output);
                var level = Saved(Levels, "9104");
                // A number JsonElement's string form is its raw text, so joining the star array
                // gives "100,200,300,400".
                Assert.Equal("100,200,300,400", string.Join(",", level.GetProperty("star").EnumerateArray()));
                Assert.Equal(30, level.GetProperty("step").GetInt32());
                Assert.Equal(5, level.GetProperty("weight").GetInt32());
                // No collect mode was chosen yet, so the level type is common.
                Assert.Equal("common", level.GetProperty("leveltype").GetString());
                // the lock row, moved up, is counted over the board (two locks) since its count was left 0
                Assert.Equal("121:2:0,1:12:3", string.Join(",", level.GetProperty("target_common").EnumerateArray()
                    .Select(t => t.GetProperty("piece") + ":" + t.GetProperty("count") + ":" + t.GetProperty("pet_id"))));
                // piece_setting lists the pieces left ticked with their counts. The wifi row,
                // typed as 3, comes last as 171:3.
                Assert.Equal("1:1,2:1,3:1,4:1,5:1,171:3", string.Join(",", level.GetProperty("piece_setting").EnumerateArray()
                    .Select(t => t.GetProperty("piece") + ":" + t.GetProperty("count"))));

                // Switching to 收集下落 and adding one collect item with a score of 500 turns the
                // level into a collect level.
                Assert.DoesNotContain("log error", run.Do("click 收集下落", "click 添加一个收集物", "type 分 500", "click 保存"));
                level = Saved(Levels, "9104");
                Assert.Equal("collect", level.GetProperty("leveltype").GetString());
                // The common targets are emptied when the level type changes to collect.
                Assert.Equal(0, level.GetProperty("target_common").GetArrayLength());
                var collect = level.GetProperty("target_collect")[0];
                // Only needScore takes the typed 500, and the other fields keep the values the new
                // item was given.
                Assert.Equal("1,500,-1,-1,1,0", string.Join(",", new[] { "needPrevious", "needScore", "needStep", "isRandom", "combineMode", "type" }
                    .Select(f => collect.GetProperty(f).GetInt32())));
                // The Targets file carries the level type too, so both saved files agree.
                Assert.Equal("collect", Saved(Targets, "9104").GetProperty("leveltype").GetString());
            });
        }

        [Fact]
        public void LevelMechanicsPortalsEntriesBuriedConveyorsGridObstaclesDigitalBombsAndOneKeyClears()
        {
            WithLevel("9105", run =>
            {
                // The hidden portal at 1,0 and 6,5 is removed by clicking only its entrance at
                // 1,0.
                string output = run.Do(
                    "click 虫洞", "click 普通虫洞", "cell 0 0", "cell 5 5", "click 隐藏虫洞", "cell 1 0", "cell 6 5", "click 移除虫洞", "cell 1 0",
                    "click 入口", "click 入口开关", "cell 0 8", "click 掉落东西", "cell 3 0",
                    "click 自定义设置", "click UIPiece(Clone)#9", "click 添加", "click 确认", "cell 2 8",
                    "click 水龙头设置", "click UIPiece(Clone)#10", "click 添加", "click 添加", "type Grid/UIImage(Clone)/UIInputField(Clone)#2 4", "click 确认", "cell 3 8",
                    "click 埋藏", "click 埋藏1", "cell 0 2", "cell 1 3",
                    "click 随机开始", "type 数量 2", "click 新建#2", "cell 4 2", "cell 4 3", "cell 6 2", "cell 6 3", "click 随机结束", "click OK!",
                    "click 传送带", "click 传送带开始", "cell 0 4", "cell 1 4", "cell 2 4", "click 传送带结束", "click OK!",
                    "click 格子层", "click 移动开始点", "cell 8 0", "cell 9 0",
                    "click 中层", "click UIPiece(Clone)#58", "cell 4 4", "type 数字炸弹#2 5", "click 确定",   // blue_digitalBomb
                    "click 保存");
                Assert.DoesNotContain("log error", output);
                var level = Saved(Levels, "9105");
                // GetRawText keeps the saved formatting and property order, so these checks
                // compare the exact JSON text.
                string Json(string field) => level.GetProperty(field).GetRawText();
                // Only the normal portal is left, so removing at 1,0 dropped both ends of the
                // hidden pair.
                Assert.Equal("[{\"in_x\":0,\"in_y\":0,\"isHidden\":false,\"out_x\":5,\"out_y\":5}]", Json("portal"));
                // ports: postion is [y,x]; type 1 normal, 2 custom (its pieces), 3 tap (pieces with the typed amount)
                Assert.Equal("8,0:1:|8,2:2:1x1|8,3:3:2x4", string.Join("|", level.GetProperty("portType").EnumerateArray().Select(p =>
                    string.Join(",", p.GetProperty("postion").EnumerateArray()) + ":" + p.GetProperty("type") + ":" +
                    string.Join(",", p.GetProperty("pieces").EnumerateArray().Select(i => i.GetProperty("piece") + "x" + i.GetProperty("count"))))));
                // The dropping-item port painted at cell 3,0 is saved with postion [0,3], y first,
                // like portType.
                Assert.Equal("[{\"pieces\":[],\"postion\":[0,3],\"type\":1}]", Json("pocketType"));
                // Item 1 covers the rectangle 0,2 to 1,3. The random group keeps its typed count 2
                // and both rectangles painted between 随机开始 and 随机结束.
                Assert.Equal("1:1:0,2-1,3|2:1:4,2-4,3;6,2-6,3", string.Join("|", level.GetProperty("hidden").EnumerateArray().Select(h =>
                    h.GetProperty("count") + ":" + h.GetProperty("type") + ":" + string.Join(";", h.GetProperty("list").EnumerateArray().Select(r =>
                        r.GetProperty("from").GetProperty("x") + "," + r.GetProperty("from").GetProperty("y") + "-" +
                        r.GetProperty("to").GetProperty("x") + "," + r.GetProperty("to").GetProperty("y"))))));
                // Conveyor cells are listed in the order they were clicked.
                Assert.Equal("[{\"list\":[{\"x\":0,\"y\":4},{\"x\":1,\"y\":4},{\"x\":2,\"y\":4}]}]", Json("conveyor"));
                Assert.Equal("[{\"start\":{\"x\":8,\"y\":0},\"end\":{\"x\":9,\"y\":0}}]", Json("gridObstacle"));
                // The digital bomb piece painted on the middle layer is saved as 71 at 4,4.
                Assert.Equal(71, Piece(level, 1, 4, 4));
                // The amount 5 typed into the digital bomb field is stored with the bomb's
                // position.
                Assert.Equal("[4,4]:5", level.GetProperty("digital_piece")[0].GetProperty("postion").GetRawText() + ":" + level.GetProperty("digital_piece")[0].GetProperty("count"));

                // loaded by name in a new editor and saved again, the level keeps every part
                string made = File.ReadAllText(Path.Combine(Levels, "9105.txt"));
                // A third editor loads the level by typing its name, not through the list, and
                // saves it without edits.
                Assert.DoesNotContain("log error", GameRun.Started("editor").Do("click 读取", "type 关卡: 9105", "click 读取#2", "click 保存"));
                // The whole file is compared as text, so any field dropped or reordered by load
                // and save fails here.
                Assert.Equal(made, File.ReadAllText(Path.Combine(Levels, "9105.txt")));

                // one-key clears: portals, entries (then normal entries along the last row), buried items, conveyors, digital bombs
                Assert.DoesNotContain("log error", run.Do("click 传送门", "click 入口#2", "click 埋藏物", "click 传送带#2", "click 数字炸弹", "click 保存"));
                level = Saved(Levels, "9105");
                foreach (var field in new[] { "portal", "pocketType", "hidden", "conveyor", "digital_piece" })
                    Assert.Equal("[]", Json(field));
                // postion[0] is the row, so 12 normal entries on row 8 means one in each of the 12
                // columns of the bottom row.
                Assert.Equal(12, level.GetProperty("portType").EnumerateArray().Count(p => p.GetProperty("type").GetInt32() == 1 && p.GetProperty("postion")[0].GetInt32() == 8));
                // Clearing digital bombs also empties the bomb's cell on the middle layer.
                Assert.Equal(0, Piece(level, 1, 4, 4));
            });
        }

        [Fact]
        public void EmptiedOrNonNumericInputsSaveAsZero()
        {
            WithLevel("9106", run =>
            {
                // 步数 is set to 25 and then typed empty, 1星 gets non-numeric text, and 权重 gets a
                // valid 7 as a control.
                Assert.DoesNotContain("log error", run.Do("type 步数 25", "type 步数", "type 1星 abc", "type 权重 7", "click 保存"));
                var level = Saved(Levels, "9106");
                // The emptied steps field saves 0, not the earlier 25.
                Assert.Equal(0, level.GetProperty("step").GetInt32());
                Assert.Equal(0, level.GetProperty("star")[0].GetInt32());
                // Weight keeps 7, so a bad value in one field does not reset the others.
                Assert.Equal(7, level.GetProperty("weight").GetInt32());
            });
        }
    }
}
