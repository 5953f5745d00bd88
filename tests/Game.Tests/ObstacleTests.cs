using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    // Issue "A level plays", job 10: the obstacle families and mechanics no other level holds (levels 13-15).
    public class ObstacleTests
    {
        // A player past the guide, on the given level, inside it with touch unlocked.
        static GameRun InLevel(int level) => LevelTests.InLevel(level);

        static string PieceAt(GameRun run, int x, int y) => LevelTests.PieceAt(run, x, y);

        static string Top(GameRun run) => run.Do("tree GamePanel/Top");

        static int Target(GameRun run, int n)
        {
            var m = Regex.Match(Top(run), "Target" + n + "\n\\s+Count \"(\\d+)\"");
            return m.Success ? int.Parse(m.Groups[1].Value) : 0;
        }

        [Fact]
        public void AShieldBreaksAtOneHitAndATwoLayerCakeAtTheSecond()
        {
            // Level 13: a shield on 0,1 and a two-layer cake over 3,0 beside the blue line that dragging piece 2,1 down makes;
            // dragging piece 5,2 left then lines up three red in column 4, beside the cake again. Targets: shield, cake.
            var run = InLevel(13);
            Assert.Equal("shield\ncake\n", run.Do("tree shield", "tree cake"));
            string output = run.Do("drag piece 2,1 0 -100", "run 200");
            Assert.Contains("Target1\n      Done", Top(run));
            Assert.Equal(1, Target(run, 2));
            Assert.Equal("not found: shield\ncake\n", run.Do("tree shield", "tree cake"));
            output += run.Do("drag piece 5,2 -100 0", "run 200");
            Assert.DoesNotContain("log error", output);
            Assert.Contains("Target2\n      Done", Top(run));
            Assert.Equal("not found: cake\n", run.Do("tree cake"));
        }

        [Fact]
        public void AMovingCellCarriesItsPieceToTheOtherCellOnTheThirdMove()
        {
            // Level 14: the cell 5,5 moves to 6,5 (empty at the start, its mask hidden) every third move; six moves.
            var run = InLevel(14);
            string carried = PieceAt(run, 5, 5);
            Assert.Null(PieceAt(run, 6, 5));
            Assert.Equal("not found: jellymachine\n", run.Do("tree jellymachine"));
            string output = run.Do("drag piece 2,1 0 -100", "run 100");
            Assert.Equal("Tips\n", run.Do("tree Tips"));   // five moves left: the notice shows, then goes
            output += run.Do("run 100", "drag piece 9,1 0 -100", "run 200");
            Assert.Equal(carried, PieceAt(run, 5, 5));
            Assert.Equal("bomb_Little", PieceAt(run, 9, 0));
            output += run.Do("click piece 9,0", "run 5", "click piece 9,0", "run 250");   // the third move fires that bomb
            Assert.DoesNotContain("log error", output);
            Assert.Null(PieceAt(run, 5, 5));
            Assert.Equal(carried, PieceAt(run, 6, 5));
            Assert.Contains("Moves\n    Count \"3\"", Top(run));
            Assert.Equal("not found: Tips\n", run.Do("tree Tips"));
        }

        [Fact]
        public void ALevelWithAMovingCellQuitsFromItsPauseToTheHall()
        {
            // Level 14: the hidden mask of the moving cell on 6,5 is a middle piece that the board's fade-out goes through.
            var run = InLevel(14);
            string output = run.Do("click GamePanel/Setting", "run 30", "click Quit", "run 200", "tree HUD");
            Assert.DoesNotContain("log error", output);
            Assert.Contains("MainPanel", output);
            Assert.DoesNotContain("GamePanel", output);
        }

        [Fact]
        public void ACollectFallsIntoItsPocketAndTheNextOneDropsIn()
        {
            // Level 15 (collect): a collect on 1,1 over the pocket at 1,0; one more comes in from the entries once it is out.
            var run = InLevel(15);
            Assert.Equal("collect", PieceAt(run, 1, 1));
            Assert.Equal(2, Target(run, 1));
            string output = run.Do("drag piece 2,1 0 -100", "run 200");
            Assert.DoesNotContain("log error", output);
            Assert.Equal(1, Target(run, 1));
            var collects = Enumerable.Range(0, 108).Where(i => PieceAt(run, i % 12, i / 12) == "collect").ToList();
            Assert.Single(collects);
            Assert.True(collects[0] / 12 > 1);   // a new one, up on the board
        }
    }
}
