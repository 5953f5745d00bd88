using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    // Issue "A level plays", jobs 9 and 10: special pieces, their combinations, obstacles and level mechanics.
    // Each level 5 and up (Assets/Config/Levels) sets up the shapes and pieces named in its test.
    public class SpecialsTests
    {
        // A player past the guide, on the given level, inside it with touch unlocked.
        static GameRun InLevel(int level) => LevelTests.InLevel(level);

        static string PieceAt(GameRun run, int x, int y) => LevelTests.PieceAt(run, x, y);

        // Where an object stands on the board (world x, y), found as the host finds a target.
        static string Place(GameRun run, string target)
        {
            object session = typeof(GameRun).GetField("_session", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run);
            object go = session.GetType().GetMethod("FindTarget").Invoke(null, new object[] { target });
            object t = go.GetType().GetProperty("transform").GetValue(go);
            object p = t.GetType().GetProperty("position").GetValue(t);
            return p.GetType().GetField("x").GetValue(p) + "," + p.GetType().GetField("y").GetValue(p);
        }

        // A swap that lines the crystal ball on x,y up with two pieces of its colour: one of that colour moved sideways into
        // a cell beside the ball, with another beyond that cell or across the ball.
        static string LineUp(GameRun run, int x, int y)
        {
            string colour = PieceAt(run, x, y).Replace("_crystalBall", "");
            foreach (var (dx, dy) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
                if (PieceAt(run, x + 2 * dx, y + 2 * dy) == colour || PieceAt(run, x - dx, y - dy) == colour)
                    foreach (int s in new[] { 1, -1 })
                        if (PieceAt(run, x + dx + s * dy, y + dy + s * dx) == colour)
                            return "drag piece " + (x + dx + s * dy) + "," + (y + dy + s * dx) + " " + -s * dy * 100 + " " + -s * dx * 100;
            return "no line for " + colour;
        }

        // The count shown for target n of the goal panel (0 once it shows Done).
        static int Target(GameRun run, int n)
        {
            var m = Regex.Match(run.Do("tree GamePanel/Top"), "Target" + n + "\n\\s+Count \"(\\d+)\"");
            return m.Success ? int.Parse(m.Groups[1].Value) : 0;
        }

        static int Moves(GameRun run) => int.Parse(Regex.Match(run.Do("tree GamePanel/Top"), "Moves\n\\s+Count \"(\\d+)\"").Groups[1].Value);

        [Fact]
        public void ShapesMakeBombsBySizeARainbowClearsTheColourItIsSwappedWithAndAFlipDoorClosesOnTheThirdMove()
        {
            var run = InLevel(5);   // also an open flip door under 0,8, which closes every third move
            Assert.Equal("flipdoor_2\n", run.Do("tree flipdoor_2"));
            string output = run.Do("drag piece 4,3 0 100", "run 150");            // a T of seven purple
            Assert.Equal("bomb_Large", PieceAt(run, 4, 4));
            output += run.Do("drag piece 2,1 0 -100", "run 150");                 // five blue in a line
            Assert.Equal("bomb_Small", PieceAt(run, 2, 0));
            output += run.Do("drag piece 10,0 -100 0", "run 150");                // an L of five red
            Assert.Equal("bomb_Small", PieceAt(run, 9, 0));
            Assert.Equal("flipdoor_1\n", run.Do("tree flipdoor_1"));            // closed: the piece on it is hidden
            Assert.Null(PieceAt(run, 0, 8));
            int blue = Target(run, 1);
            output += run.Do("drag piece 11,5 -100 0", "run 300");                // the rainbow with a blue piece
            Assert.DoesNotContain("log error", output);
            Assert.NotEqual("rainbow", PieceAt(run, 10, 5));
            Assert.True(Target(run, 1) <= blue - 8);
            Assert.Equal(6, Moves(run));
        }

        [Fact]
        public void TwoBombsSwappedTogetherBothBlastAndBurstAGasFish()
        {
            var run = InLevel(6);   // one swap lines up four blue in row 0 and four orange in row 1: two bombs, one above the other
            run.Do("drag piece 2,1 0 -100", "run 150");
            Assert.Equal("bomb_Little", PieceAt(run, 2, 0));
            Assert.Equal("bomb_Little", PieceAt(run, 2, 1));
            Assert.Equal("gasfish\n", run.Do("tree gasfish"));   // a gas fish (3,2 at the start) fell beside them
            string output = run.Do("drag piece 2,1 0 -100", "run 200");
            Assert.DoesNotContain("log error", output);
            Assert.Equal("rainbow", PieceAt(run, 2, 0));   // both gone: the rainbow above fell to the bottom
            Assert.Equal("not found: gasfish\n", run.Do("tree gasfish"));   // the blast burst it
            Assert.Equal(8, Moves(run));
        }

        [Fact]
        public void ARainbowSwappedWithABombFiresTheBombAndTwoRainbowsClearTheBoardBlockersToo()
        {
            var run = InLevel(6);
            run.Do("drag piece 2,1 0 -100", "run 150");
            string output = run.Do("drag piece 2,2 0 -100", "run 300");
            Assert.Equal("rainbow", PieceAt(run, 2, 1));      // the bomb swapped up and blew; the rainbow stays
            Assert.Equal("bomb_Little", PieceAt(run, 2, 0));
            int blue = Target(run, 1);
            // one-layer blockers on 6,4 and 8,4 and a chess piece on 7,4
            Assert.Equal("cupcake\nwifi\nchess\n", run.Do("tree cupcake", "tree wifi", "tree chess"));
            output += run.Do("drag piece 11,8 0 -100", "run 400");
            Assert.DoesNotContain("log error", output);
            Assert.NotEqual("rainbow", PieceAt(run, 11, 8));
            Assert.Equal("not found: cupcake\nnot found: wifi\nnot found: chess\n", run.Do("tree cupcake", "tree wifi", "tree chess"));
            Assert.True(Target(run, 1) <= blue - 15);
        }
        [Fact]
        public void AFishHitsAnObstacleAndFiresWithABombACrystalBallAndAConveyorChangeEachTurnAndPortsPourTheirPieces()
        {
            // Level 7: fish on 8,0 and 3,1; ice under 11,8 (target 1); a blue crystal ball on 10,4; a conveyor loop through
            // 0,7 1,7 1,8 0,8; column 8 is fed by a queue holding one fish, column 11 by a tap that pours yellow.
            var run = InLevel(7);
            Assert.Equal("blue_crystalBall", PieceAt(run, 10, 4));
            string carried = PieceAt(run, 0, 7), next = PieceAt(run, 1, 7);
            string output = run.Do("drag piece 8,0 0 100", "run 250");
            Assert.Equal(0, Target(run, 1));
            Assert.Equal(carried, PieceAt(run, 1, 7));
            Assert.Equal(next, PieceAt(run, 1, 8));
            Assert.Contains("yellow_fish", Enumerable.Range(0, 9).Select(y => PieceAt(run, 8, y)));
            Assert.Equal("yellow", PieceAt(run, 11, 8));
            Assert.EndsWith("_crystalBall", PieceAt(run, 10, 4));
            Assert.NotEqual("blue_crystalBall", PieceAt(run, 10, 4));
            output += run.Do("drag piece 2,1 0 -100", "run 150");
            Assert.Equal("bomb_Little", PieceAt(run, 2, 0));
            Assert.Equal("yellow_fish", PieceAt(run, 3, 0));
            output += run.Do(LineUp(run, 10, 4), "run 200");                   // lined up with two of its colour, it goes
            Assert.DoesNotContain("_crystalBall", string.Join(",", Enumerable.Range(0, 108).Select(i => PieceAt(run, i % 12, i / 12))));
            output += run.Do("drag piece 3,0 -100 0", "run 200");
            Assert.DoesNotContain("log error", output);
            Assert.DoesNotContain(PieceAt(run, 2, 0), new[] { "bomb_Little", "yellow_fish" });
            Assert.DoesNotContain(PieceAt(run, 3, 0), new[] { "bomb_Little", "yellow_fish" });
            Assert.Equal(6, Moves(run));
        }
        [Fact]
        public void ChocolateAMouseAHiddenBearAStreamAndAnXShapeReactToMatchesAndWhiteChocolateGrowsWhenLeftAlone()
        {
            // Level 8: black chocolate on 5,0 and a one-hit mouse on 1,0 beside the first match; a bear hidden under the ice
            // on 3,0 (target 3); a stream under 2,0; white chocolate (two layers) on 11,0 beside the second match, which holds
            // a red x-shape on 10,0; a cloud on 7,3.
            var run = InLevel(8);
            Assert.Equal("bear1\nnot found: E_stream#2\n", run.Do("tree bear1", "tree E_stream#2"));
            string output = run.Do("drag piece 4,1 0 -100", "run 200");
            Assert.Equal(0, Target(run, 1));
            Assert.Equal(1, Target(run, 2));
            Assert.Equal(0, Target(run, 3));                                   // the ice broke: the bear is found
            Assert.Equal("not found: bear1\nE_stream\n", run.Do("tree bear1", "tree E_stream#2"));     // it spread along the match
            Assert.Equal("whitechoc_1\n", run.Do("tree whitechoc_1#2"));     // not hit this turn: it spread to a neighbour
            Assert.Equal("yun_0\n", run.Do("tree yun_0"));
            output += run.Do("drag piece 8,1 0 -100", "run 200");           // a match beside it, with the x-shape
            Assert.DoesNotContain("log error", output);
            Assert.Equal("not found: whitechoc_1#3\n", run.Do("tree whitechoc_1#3"));
            Assert.Equal("not found: yun_0\n", run.Do("tree yun_0"));       // its diagonal reached the cloud
        }

        [Fact]
        public void BeesPopsiclesPortalsDaGongJiAHoneyPotAndATreeEachActOnTheirTurn()
        {
            // Level 9: a bee over piece 9,6; a hole at 11,4 bridged by a portal from 11,5 to 11,3; a one-hit honey pot on 5,0
            // beside the match on 2-4,0 (target 1); a DaGongJi on 9-10,0-1 whose vines 3 and 4 face 11,1 and 11,0; a popsicle
            // under 4,4, whose swap to the right would line up three orange; a one-hit yellow tree on 1,0.
            var run = InLevel(9);
            Assert.Equal(Place(run, "piece 9,6"), Place(run, "E_bees_budong"));
            run.Do("drag piece 9,6 100 0", "run 60");                         // the piece under the bee does not move
            run.Do("drag piece 4,4 100 0", "run 60");                         // a popsicle under 4,4 bars swaps to the right
            Assert.Equal(10, Moves(run));
            Assert.Equal("orange", PieceAt(run, 4, 4));
            string above = PieceAt(run, 11, 5), below = PieceAt(run, 11, 3);
            string output = run.Do("drag piece 10,2 100 0", "run 200");        // three red in column 11 under the hole
            Assert.Equal(below, PieceAt(run, 11, 0));
            Assert.Equal(above, PieceAt(run, 11, 1));                         // through the portal
            Assert.Equal("not found: vine3\nnot found: vine4\nvine2\n", run.Do("tree vine3", "tree vine4", "tree vine2"));
            Assert.NotEqual(Place(run, "piece 9,6"), Place(run, "E_bees_budong"));
            output += run.Do("drag piece 4,1 0 -100", "run 250");
            Assert.DoesNotContain("log error", output);
            Assert.Equal(8, Moves(run));
            Assert.Equal(0, Target(run, 1));
            Assert.Equal("cake\n", run.Do("tree cake#4"));
            int yellow = Enumerable.Range(0, 108).Count(i => PieceAt(run, i % 12, i / 12) == "yellow");
            Assert.True(yellow >= 4);                                          // the yellow tree on 1,0, hit, dyes four pieces
        }

        [Fact]
        public void BiscuitsAHiddenRocketCloudsACoomAStrawberryAMouseAJellyMachineAndADigitalBombEachActAfterAMove()
        {
            // Level 10: biscuits (1 and 2 layers) under 2,0 and 3,0 and a rocket hidden under the ice on 4,0 (target 3); clouds
            // of one and two hits on 1,0 and 5,0 beside that match; a jelly
            // machine on 8,6 and no chocolate; a digital bomb on 10,4 set to blow after one move.
            var run = InLevel(10);   // and a coom over 2,1, a one-hit strawberry on 3,1, a two-hit mouse on 6,6
            Assert.Equal("hidden2_zs\n", run.Do("tree hidden2_zs"));
            string mouse = Place(run, "mouse");
            Assert.Equal("not found: blackchoc\nE_coom_budong\nnot found: jam\n", run.Do("tree blackchoc", "tree E_coom_budong", "tree jam"));
            Assert.Equal("yun_0\n", run.Do("tree yun_0#2"));
            string output = run.Do("drag piece 4,1 0 -100", "run 200");
            Assert.DoesNotContain("log error", output);
            Assert.Equal(2, Target(run, 1));                                  // one biscuit gone, the other down to one layer
            Assert.Equal(0, Target(run, 3));                                  // the ice broke: the rocket went off
            Assert.Equal("not found: hidden2_zs\n", run.Do("tree hidden2_zs"));
            Assert.Equal("not found: yun_0#2\n", run.Do("tree yun_0#2"));    // the one-hit cloud is gone
            Assert.Equal("blackchoc\nnot found: E_coom_budong\njam\n", run.Do("tree blackchoc", "tree E_coom_budong", "tree jam"));
            Assert.Contains("Title \"The bomb blew up\"", run.Do("tree BuySteps"));
            Assert.NotEqual(mouse, Place(run, "mouse"));                       // not hit, it ran to another piece
        }

        [Fact]
        public void AWrappedPieceBlastsTwiceAndWithABombClearsThreeRowsAndThreeColumns()
        {
            // Level 11: red wrapped pieces (effect E_wrapped) on 10,8 over two red on 8,7 and 9,7, on 2,0 under the blue that
            // lines up four blue in row 0, and on 7,4 beside a rainbow on 6,4.
            var run = InLevel(11);
            Assert.Equal("E_wrapped\nnot found: E_wrapped#4\n", run.Do("tree E_wrapped#3", "tree E_wrapped#4"));
            string output = run.Do("drag piece 10,8 0 -100", "run 15");
            Assert.Equal("red", PieceAt(run, 10, 7));                          // the first blast: it stays, armed
            Assert.Equal("E_wrapped_armed\n", run.Do("tree E_wrapped_armed"));
            output += run.Do("run 200");
            Assert.Equal("not found: E_wrapped_armed\nnot found: E_wrapped#3\n", run.Do("tree E_wrapped_armed", "tree E_wrapped#3"));
            output += run.Do("drag piece 2,1 0 -100", "run 150");
            Assert.Equal("bomb_Little", PieceAt(run, 2, 0));                   // the wrapped piece went up to 2,1
            output += run.Do("drag piece 2,0 0 100", "run 300");
            Assert.DoesNotContain("log error", output);
            Assert.Equal("rainbow", PieceAt(run, 6, 1));                       // rows 0-2 went: the rainbow fell three
            Assert.Equal("not found: E_wrapped#2\n", run.Do("tree E_wrapped#2"));
            Assert.Equal(7, Moves(run));
        }

        [Fact]
        public void ARainbowSwappedWithAWrappedPieceWrapsEveryPieceOfItsColourAndBlastsThem()
        {
            var run = InLevel(11);
            int red = Target(run, 1);
            string output = run.Do("drag piece 6,4 100 0", "run 150");
            Assert.Equal("E_wrapped\n", run.Do("tree E_wrapped#20"));       // every red piece on the board
            output += run.Do("run 300");
            Assert.DoesNotContain("log error", output);
            Assert.Equal("not found: E_wrapped\n", run.Do("tree E_wrapped"));
            Assert.True(Target(run, 1) <= red - 15);
        }

        [Fact]
        public void TwoFishFlyWithTheirLoadsAndABombFiresAnXShapeWithIt()
        {
            // Level 12: a striped fish (vertical) on 0,8 beside a wrapped fish on 1,8; row 0 lines up four blue under a red
            // x-shape on 2,0 (the x-shape goes up one as the bomb is made).
            var run = InLevel(12);
            string output = run.Do("drag piece 0,8 100 0", "run 250");
            Assert.DoesNotContain("yellow_fish", new[] { PieceAt(run, 0, 8), PieceAt(run, 1, 8) });
            Assert.Equal(9, Moves(run));
            run = InLevel(12);
            output += run.Do("drag piece 2,1 0 -100", "run 150");
            Assert.Equal("bomb_Little", PieceAt(run, 2, 0));
            int both = Target(run, 1) + Target(run, 2);
            output += run.Do("drag piece 2,0 0 100", "run 300");
            Assert.DoesNotContain("log error", output);
            Assert.True(Target(run, 1) + Target(run, 2) <= both - 8);         // its row, its column and its diagonals
            Assert.Equal(8, Moves(run));
        }

        [Fact]
        public void ARainbowTurnsThePiecesOfAnXShapesColourIntoXShapesAndClearsTheColourOfADigitalBomb()
        {
            // Level 12: rainbows on 8,5 and 8,3 beside a red x-shape and a red digital bomb, and on 2,8.
            foreach (int y in new[] { 5, 3 })
            {
                var run = InLevel(12);
                int before = Target(run, 1);
                string output = run.Do("drag piece 8," + y + " 100 0", "run 400");
                Assert.DoesNotContain("log error", output);
                Assert.True(Target(run, 1) <= before - 12, "rainbow on 8," + y);
                Assert.Equal(9, Moves(run));
            }
            var last = InLevel(12);
            string fish = last.Do("drag piece 2,8 -100 0", "run 300");           // the rainbow on 2,8 with the wrapped fish
            Assert.DoesNotContain("log error", fish);
            Assert.Equal("rainbow", PieceAt(last, 1, 8));                      // the fish flew, the rainbow stays
            Assert.NotEqual("yellow_fish", PieceAt(last, 2, 8));
        }

        // A crystal ball that a coloring piece or a tree colours loses its object and the board takes no more swaps, so no
        // shipped level holds the two (kinds named by the Piece and Obstacle tables).
        [Fact]
        public void NoShippedLevelHoldsACrystalBallWithAPieceThatColours()
        {
            var kinds = new[] { "Piece", "Obstacle" }.SelectMany(t => File.ReadLines(Path.Combine(GameRun.Root, "Assets", "Config", "Client", t + ".txt")).Skip(1))
                .Select(l => l.Split('\t')).ToDictionary(c => int.Parse(c[0]), c => c[2]);
            foreach (var file in Directory.GetFiles(Path.Combine(GameRun.Root, "Assets", "Config", "Levels"), "*.txt"))
            {
                var names = JsonNode.Parse(File.ReadAllText(file))["piece"].AsArray().SelectMany(l => l["row"].AsArray())
                    .SelectMany(r => r["col"].AsArray()).Select(id => (int)id).Where(kinds.ContainsKey).Select(id => kinds[id]).ToList();
                Assert.False(names.Contains("crystalBall") && (names.Contains("coloring") || names.Contains("tree")), file);
            }
        }

        [Fact]
        public void AColoringPieceMatchedTurnsTheBoardsPiecesOfAnotherColourIntoItsOwnAndGoes()
        {
            // Level 12: a red coloring piece ("bigboom_red") on 5,4 over 5,3, beside two red on 3,3 and 4,3.
            var run = InLevel(12);
            Func<int> red = () => Enumerable.Range(0, 108).Count(i => PieceAt(run, i % 12, i / 12) == "red");
            int before = red();
            string output = run.Do("drag piece 5,4 0 -100", "run 500");
            Assert.DoesNotContain("log error", output);
            Assert.Equal("not found: bigboom_red\n", run.Do("tree bigboom_red"));
            Assert.True(red() > before);   // the colour turned red is a random one
            Assert.Equal(9, Moves(run));
        }
    }
}
