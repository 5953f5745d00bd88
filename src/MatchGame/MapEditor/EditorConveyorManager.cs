/*
 * Builds conveyor paths in the map editor and keeps them in step with the level data. Clicks with
 * the start piece add grids, in click order, to the path being drawn. The end piece copies that
 * path into the finished list and clears it. Each conveyor grid shows a marker on layer 7.
 * updateToJson writes the finished paths into the level, and refreshFromJson rebuilds them by
 * replaying each saved path through the same start and end steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MatchGame.MapEditor
{
    public class EditorConveyorManager : EditorModuleBase
    {
        /// <summary>
        /// Finished conveyors, each an ordered array of points; the source for updateToJson.
        /// </summary>
        private List<EditorModelConveyorItem> conveyors;
        /// <summary>
        /// Points of the conveyor being drawn, in click order; emptied by endConveyor and
        /// removeAllConveyor.
        /// </summary>
        private List<EditorModelPoint> list;
        /// <summary>
        /// Registers pieces while it is being built, so EditorPieceManager and EditorGridManager
        /// must already be in main's module list.
        /// </summary>
        public EditorConveyorManager(EditorMain main) : base(main)
        {
            conveyors = new List<EditorModelConveyorItem>();
            list = new List<EditorModelPoint>();
            registerPieces();
        }
        public void endConveyor()
        {
            // Ending with no points does nothing, so pressing end twice adds no empty conveyor.
            if (list.Count == 0)
            {
                return;
            }
            EditorModelConveyorItem item = new EditorModelConveyorItem();
            // Copies the points into a new array so the Clear below doesn't empty the stored
            // conveyor.
            item.list = new EditorModelPoint[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                item.list[i] = list[i];
            }

            conveyors.Add(item);
            list.Clear();
        }
        public override void refreshFromJson()
        {
            EditorGridManager gs = main.moduleManager.GetModule<EditorGridManager>();
            // Each saved path is replayed point by point, then closed with endConveyor; a point
            // whose grid is already flagged is skipped by setConveyor.
            for (int i = 0; i < main.level.conveyor.Length; i++)
            {
                for (int j = 0; j < main.level.conveyor[i].list.Length; j++)
                {
                    EditorModelPoint point = main.level.conveyor[i].list[j];
                    setConveyor(gs.m_grids[point.x, point.y]);
                }
                endConveyor();
            }
        }
        private void registerPieces()
        {
            EditorPieceManager m = main.moduleManager.GetModule<EditorPieceManager>();
            EditorGridManager gs = main.moduleManager.GetModule<EditorGridManager>();
            string[] names = { "_start", "_end", "_remove" };
            // Layer 7 is the same layer setConveyorForGrid draws the marker on.
            m.registerPiece("conveyor", 7, names);
            m.registerPieceNames("conveyor_start", "传送带开始");
            m.registerPieceNames("conveyor_end", "传送带结束");
            m.registerPieceNames("conveyor_remove", "传送带删除");

            gs.registerBlockFunction("conveyor_start", (EditorGrid grid) =>
            {
                setConveyor(grid);
            });
            // End is a click action, not a grid action: it closes the current path and shows a
            // confirmation popup.
            m.registerClickFunction("conveyor_end", () => {
                endConveyor();
                showEndPopup();
            });
            gs.registerBlockFunction("conveyor_remove", (EditorGrid grid) =>
            {
                removeConveyor(grid);
            });
        }
        public void removeAllConveyor()
        {
            conveyors.Clear();
            list.Clear();
            EditorGridManager gs = main.moduleManager.GetModule<EditorGridManager>();
            // Walks all 12 by 9 grids (m_grids is indexed [column, row]) and clears the marker on
            // every floor-enabled grid.
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 12; j++)
                {
                    if (gs.m_grids[j, i].getFloorEnabled())
                    {
                        setConveyorForGrid(gs.m_grids[j, i], true);
                    }
                }
            }
        }
        /// <summary>
        /// 传送带
        /// </summary>
        /// <param name="grid"></param>
        public void removeConveyor(EditorGrid grid)
        {
            // Finds the finished conveyor holding this grid; if several match, the last one wins.
            // A grid that is only in the unfinished path matches nothing and is left alone.
            int _index = -1;
            if (grid.isConveyor)
            {
                for (int i = 0; i < conveyors.Count; i++)
                {
                    for (int j = 0; j < conveyors[i].list.Length; j++)
                    {
                        EditorModelPoint point = conveyors[i].list[j];
                        if (point.x == grid.x && point.y == grid.y)
                        {
                            _index = i;
                        }
                    }
                }
            }
            if (_index != -1)
            {
                EditorGridManager gs = main.moduleManager.GetModule<EditorGridManager>();
                for (int i = 0; i < conveyors[_index].list.Length; i++)
                {
                    EditorModelPoint point = conveyors[_index].list[i];
                    setConveyorForGrid(gs.m_grids[point.x, point.y], true);
                }
                conveyors.RemoveAt(_index);
            }
        }
        public void setConveyor(EditorGrid grid)
        {
            // Skipping flagged grids keeps a grid out of two paths and stops a repeat click from
            // adding it twice.
            if (!grid.isConveyor)
            {
                EditorModelPoint point = new EditorModelPoint(grid.x, grid.y);
                list.Add(point);
                setConveyorForGrid(grid, false);

            }
        }
        private void setConveyorForGrid(EditorGrid grid, bool isRemove)
        {
            // An empty name clears the layer-7 marker; otherwise moveup_up is drawn with id -1.
            grid.setPieceForLayer(7, -1, (!isRemove ? "moveup_up" : string.Empty));
            grid.isConveyor = !isRemove;
        }
        public void showEndPopup()
        {
            UIPanel panel = new UIPanel(new Vector2(200, 150), new Vector3(0, 0, 1), main.canvasParent);
            UIButton btn = new UIButton("OK!", new Vector2(60, 30), new Vector3(0, 0, 1), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), panel.getTransform());
            btn.addOnClickListener(() =>
            {
                panel.destroy();
            });
        }
        public override void updateToJson()
        {
            // Stores the same item objects, not copies, so the level and this manager share them.
            main.level.conveyor = new EditorModelConveyorItem[conveyors.Count];
            for (int i = 0; i < conveyors.Count; i++)
            {
                main.level.conveyor[i] = conveyors[i];
            }
        }
    }
}
