/*
 * Loads the client tables from the game's Assets folder through the TableDB singleton. The tests
 * check lookup by ID and by position, check that a second LoadTables adds no duplicate rows, and
 * check that missing rows or files add entries to Player.Errors instead of throwing.
 */
using System.IO;
using ClientCore;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The client tables under the rules of the text format: rows by ID and in file order, reloads, missing rows and files.
    public class TableTests
    {
        static TableDB Load()
        {
            Player.Reset();
            Player.DataPath = Path.Combine(GameRun.Root, "Assets");
            var db = TSingleton<TableDB>.Singleton;
            db.LoadTables();
            return db;
        }

        [Fact]
        public void TablesLoadFromTheirFilesAndReloadWithoutDuplicates()
        {
            var db = Load();
            int scenes = db.SceneConfigTable.RowCount();
            Assert.Equal("MainScene", db.SceneConfigTable[2].m_SceneName);
            // Indexing by 2 looks up a row ID, while GetRowByIndex(0) takes the first row in file
            // order, whose ID is 1.
            Assert.Equal(1, db.SceneConfigTable.GetRowByIndex(0).GetIndex());
            Assert.True(db.GameCofnigTable.ContainsRow(1));
            db.LoadTables();
            Assert.Equal(scenes, db.SceneConfigTable.RowCount());
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void AMissingRowOrFileIsLoggedNotThrown()
        {
            var db = Load();
            Assert.Null(db.SceneConfigTable[99]);
            // Looking up the absent ID 99 returns null and records exactly one error.
            Assert.Single(Player.Errors);
            var table = new Table<TableRowSceneConfig>();
            table.Load(PathUtils.CombinePath(PathUtils.ClientTableWWWPath, "NoSuchTable.txt"));
            Assert.Equal(0, table.RowCount());
            // The missing file leaves the table empty and adds a second error.
            Assert.Equal(2, Player.Errors.Count);
        }
    }
}
