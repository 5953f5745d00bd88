/*
 * Serializable level-target record: level type, board size, grid string, piece layers, hidden
 * items, and collect and common goals.
 */
using System;

namespace MatchGame.MapEditor
{
    [Serializable]
    public class EditorModelTarget
    {
        public string leveltype;
        public int column;
        public int row;
        public string grid;
        public EditorModelPieceLayer[] piece;
        public EditorModelHidden[] hidden;
        public EditorModelCollectItem[] target_collect;
        public EditorModelPieceItem[] target_common;
    }
}
