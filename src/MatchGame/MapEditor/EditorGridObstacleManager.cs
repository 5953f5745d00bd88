/*
 * Lets the editor mark pairs of grid cells on board layer 8 as obstacle endpoints and keeps each
 * completed pair for saving. Cell clicks reach setGridObstacle through a callback registered with
 * the grid module. The first unmarked cell clicked becomes a green start and the next becomes a
 * red end, after which the pair is appended to the list. updateToJson copies the list into the
 * level, refreshFromJson replays stored pairs through the same click path, and removeGridObstacle
 * empties the list and unmarks the cells.
 */
using System.Collections.Generic;
using ClientCore;
using UnityEngine;

namespace MatchGame.MapEditor
{
    public class EditorGridObstacleManager : EditorModuleBase
    {
        /// <summary>
        /// Start point of the pair being built; null means the next unmarked cell clicked begins a
        /// new pair.
        /// </summary>
        EditorModelPoint first;
        EditorModelPoint second;
        Color color;
        List<EditorModelGridObstacleItem> list;
        public EditorGridObstacleManager(EditorMain main) : base(main)
        {
            list = new List<EditorModelGridObstacleItem>();
            registerPieces();
        }

        void registerPieces()
        {
            var module = main.moduleManager.GetModule<EditorPieceManager>();
            var gridModule = main.moduleManager.GetModule<EditorGridManager>();
            string[] blocks = { "_start"};
            // Layer 8 here is the same layer that setGridObstacle writes the piece to and colors.
            module.registerPiece("gridObstacle",8,blocks);
            module.registerPieceNames("gridObstacle_start", "移动开始点");
            // The grid module calls this back with the affected cell, which feeds clicks into the
            // pairing logic below.
            gridModule.registerBlockFunction("gridObstacle_start", (grid)=>setGridObstacle(grid));

        }

        public void setGridObstacle(EditorGrid grid)
        {
            // Cells that are already marked are ignored, so clicking one neither starts nor
            // completes a pair.
            if(!grid.isGridObstacle){
                if(first==null){
                    first = new EditorModelPoint(grid.x,grid.y);
                    setGridObstacle(grid,Color.green);
                }
                else{
                    second = new EditorModelPoint(grid.x,grid.y);
                    setGridObstacle(grid,Color.red);
                    // Example: a click on (2,3) sets first and paints it green. A click on (5,3)
                    // sets second, paints it red and stores {start=(2,3), end=(5,3)}.
                    addGridObstacleToList();

                }

            }
        }

        /// <summary>
        /// The defaults mark a cell; removeGridObstacle passes an empty piece, white and false to
        /// unmark one.
        /// </summary>
        void setGridObstacle(EditorGrid grid,Color color,string piece = "gridObstacle",bool tag = true)
        {
            grid.isGridObstacle = tag;
            grid.setPieceForLayer(8,0,piece);
            grid.getBlockForLayer(8).setColor(color);
        }

        void addGridObstacleToList()
        {
            EditorModelGridObstacleItem item = new EditorModelGridObstacleItem(){start=first,end=second};
            list.Add(item);
            // Clearing both points makes the next click start a fresh pair.
            first = null;
            second = null;
        }

        public override void updateToJson()
        {
            // A new array sized to the list replaces whatever the level held, so an empty list
            // writes a zero-length array.
            main.level.gridObstacle = new EditorModelGridObstacleItem[list.Count];
            for(int i=0;i<list.Count;i++) {
                main.level.gridObstacle[i] = list[i];
            }
        }

        public override void refreshFromJson()
        {
            var gridModule = main.moduleManager.GetModule<EditorGridManager>();
            // This local shadows the field and holds the saved pairs read from the level.
            var list  = main.level.gridObstacle;
            if(list!= null) {
                for(int i=0;i<list.Length;i++) {
                    // Each saved pair is replayed as two clicks, start then end, so the pairing
                    // logic adds it back to the list. The grid is indexed [x, y].
                    setGridObstacle(gridModule.m_grids[list[i].start.x,list[i].start.y]);
                    setGridObstacle(gridModule.m_grids[list[i].end.x,list[i].end.y]);
                }
            }
        }
        public void removeGridObstacle()
        {
            list.Clear();
            var gridModule = main.moduleManager.GetModule<EditorGridManager>();
            // Walks 9 rows by 12 columns with the grid indexed [column, row]; only cells whose
            // floor is enabled are reset.
            for(int i=0;i<9;i++)
            {
                for(int j=0;j<12;j++)
                {
                    if(gridModule.m_grids[j, i].getFloorEnabled())
                        setGridObstacle(gridModule.m_grids[j, i],new Color(1,1,1),string.Empty,false);
                }
            }
        }
    }
}
