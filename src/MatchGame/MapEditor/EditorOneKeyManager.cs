/*
 * Offers one-click reset buttons for each kind of board content on the 12-by-9 grid, plus
 * clearAll, which runs the individual clears in sequence. Grid-level clears loop over the cells
 * directly. Conveyor, grid-obstacle and hidden clears call into their owning modules and then ask
 * the layer manager to reselect the current layer so the board view is redrawn.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.Events;

namespace MatchGame.MapEditor
{
    public class EditorOneKeyManager : EditorModuleBase
    {
        /// <summary>
        /// Fetched once in the constructor and reused by every clear method.
        /// </summary>
        private EditorGridManager gridManager;

        public EditorOneKeyManager(EditorMain main) : base(main) {
            gridManager = main.moduleManager.GetModule<EditorGridManager>();
            createTitle();
            createButtons();
        }

        public void clearAll() {
            clearPieces();
            clearFloors();
            clearAllEntry();
            clearPortals();
            clearHiddens();
            clearGridObstacle();
            clearHiddens();
            clearConveyor();
        }

        public void clearAllEntry()
        {
            for(int i=0;i<9;i++)//去掉出口
            {
                for(int j=0;j<12;j++)
                {
                    // Turns off any entry and raises any drop pocket on each cell.
                    if(gridManager.m_grids[j,i].isEntry())
                        gridManager.m_grids[j, i].togglePort();
                    if(gridManager.m_grids[j,i].isDropPocket())
                        gridManager.m_grids[j, i].dropUp();
                }
            }
        }

        public void clearConveyor()
        {
            main.moduleManager.GetModule<EditorConveyorManager>().removeAllConveyor();
            main.moduleManager.GetModule<EditorLayerManager>().reselectLayer();

        }

        public void clearGridObstacle()
        {
            main.moduleManager.GetModule<EditorGridObstacleManager>().removeGridObstacle();
            main.moduleManager.GetModule<EditorLayerManager>().reselectLayer();
        }


        /// <summary>
        /// Removes every entry and drop pocket, then places an entry on every cell of row 8.
        /// </summary>
        public void clearEntry()
        {
            clearAllEntry();
            for (int j = 0; j < 12; j++)//添加出口
            {
                // The check turns an existing entry off first, so the unconditional call that
                // follows always acts on a cell that is not an entry.
                if (gridManager.m_grids[j, 8].isEntry())
                    gridManager.m_grids[j, 8].togglePort();
                gridManager.m_grids[j, 8].togglePort();
            }
        }

        public void clearFloors()
        {
            for(int i=0;i<9;i++)
            {
                for(int j=0;j<12;j++)
                {                    
                    // Enabling the floor on every cell restores a full board.
                    gridManager.m_grids[j, i].setFloorEnable(true);
                }
            }
        }

        public void clearHiddens()
        {
            main.moduleManager.GetModule<EditorHiddenManager>().removeAllHiddens();
            main.moduleManager.GetModule<EditorLayerManager>().reselectLayer();
        }

        public void clearPieces()
        {
            for(int i=0;i<9;i++)
            {
                for(int j=0;j<12;j++)
                {
                    // Only piece layers 0 to 3 are emptied; layer 8, used by grid obstacles, is
                    // left to clearGridObstacle.
                    for (int k = 0; k < 4; k++)
                    {
                        gridManager.m_grids[j, i].setPieceForLayer(k, 0, string.Empty);
                    }
                }
            }
        }

        public void clearPortals()
        {
            main.moduleManager.GetModule<EditorPortalManager>().removeAllPortal();
        }



        private void createButtons() {
            string[] names = {"棋子","底格","传送门","入口","埋藏物","传送带","格子"};
            // init buttons
            for (int i = 0; i < names.Length; i++) {
                // Buttons sit 80 units apart from x = 40, anchored to the bottom-left corner.
                UIButton btn = new UIButton(names[i],new Vector2(60,30),new Vector3(40+80*i,20,1),new Vector2(0.0f,0.0f),new Vector2(0.0f,0.0f),main.canvasParent);

                // Cases follow the index order of names, so both must change together. Index 3
                // calls clearEntry, which also adds the row-8 entries.
                switch(i)
                {
                    case 0:
                        btn.addOnClickListener(()=>clearPieces());
                        break;
                    case 1:
                        btn.addOnClickListener(() => clearFloors() );
                        break;
                    case 2:
                        btn.addOnClickListener(()=>clearPortals());
                        break;
                    case 3:
                        btn.addOnClickListener(()=>clearEntry());
                        break;
                    case 4:
                        btn.addOnClickListener(()=>clearHiddens());
                        break;
                    case 5:
                        btn.addOnClickListener(()=>clearConveyor());
                        break;
                    case 6:
                        btn.addOnClickListener(()=>clearGridObstacle());
                        break;
                    default:
                        break;
                }
            }
        }
        private void createTitle() {
            new UIText("一键清理",24,new Vector2(120,30),new Vector3(80,60,1),new Vector2(0.0f,0.0f),new Vector2(0.0f,0.0f),main.canvasParent);
        }
    }
}
