/*
 * Serializable data shapes for levels made in the map editor. GridManager's raw level config is an
 * EditorModelLevel: CollectManager reads target_collect from it, and Collect reads pocketType.
 */
#pragma warning disable 0649
using System;

namespace MatchGame.MapEditor
{
    /// <summary>
    /// CollectManager interprets these fields. A value of -1 in needScore or needStep turns that
    /// rule off, after which combineMode 2 decides the result. needStep is also compared for exact
    /// equality with the current step.
    /// </summary>
    [Serializable]
    public class EditorModelCollectItem
    {
        public int combineMode;
        public int isRandom;
        public int needPrevious;
        public int needScore;
        public int needStep;
        public int type;
    }

    [Serializable]
    public class EditorModelLevel
    {
        public int column;
        public EditorModelConveyorItem[] conveyor;
        public EditorModelExtendPiece[] extend_piece;
        public string grid;
        public EditorModelHidden[] hidden;
        public EditorModelGridObstacleItem[] gridObstacle;
        public string leveltype;
        public EditorModelPieceLayer[] piece;
        public EditorModelPieceItem[] piece_setting;
        public EditorModelPortal[] portal;
        public EditorModelPort[] portType;
        public EditorModelPocket[] pocketType;
        public int row;
        public int[] star;
        public int step;
        public EditorModelBossItem target_boss;
        /// <summary>
        /// May be null, and CollectManager checks for that before copying the entries.
        /// </summary>
        public EditorModelCollectItem[] target_collect;
        public EditorModelPieceItem[] target_common;
        public int weekly_next;
        public EditorWeeklyParams[] weekly_params;           // 一周新增
        public int weekly_type;
        public int weight;
        public EditorModelDigital[] digital_piece;              // 共享相邻操作的棋子索引, 数量不定
    }
}
