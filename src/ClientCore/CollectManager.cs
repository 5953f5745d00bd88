/*
 * Decides when the collect objective may spawn a collectible, and drops collect pieces out after a
 * swap. The constructor copies the level's target_collect entries from GridManager's raw config
 * into collectList. getCollectType walks that list, removes the first entry whose
 * isAllConditionPass check succeeds and reports 1; otherwise it reports 0. isAllConditionPass
 * counts collect pieces on a 12 by 9 range of m_grids and compares the count with ItemManager's
 * _collectCount list. It keeps its outcome in lastCollect, which getCollectType clears after a
 * success.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using ClientCore.MatchGame;
using ClientCore.MatchGame.Piece;
using MatchGame.MapEditor;

namespace ClientCore {

    public class CollectManager
    {
        /// <summary>
        /// Set true by isAllConditionPass when the board holds fewer collect pieces than
        /// _collectCount has entries. It is cleared here only by getCollectType, so a pass carries
        /// over between calls; isPreviousPass also reads it.
        /// </summary>
        public bool lastCollect;
        private int collectcount;
        /// <summary>
        /// Pending collect targets, filled once from the level config. Entries are removed as they
        /// pass, so each target is consumed at most once.
        /// </summary>
        private List<EditorModelCollectItem> collectList = new List<EditorModelCollectItem>();

        /// <summary>
        /// GridManager's level config must already be available, because initCollects reads it
        /// during construction.
        /// </summary>
        public CollectManager()
        {
            initCollects();
        }

        /// <summary>
        /// Checks both cells of the last swap, selected and target. A collect piece in either cell
        /// gets dropOut, which moves it only if that cell is a pocket.
        /// </summary>
        public void checkPieceSwitchedDrop(){
            if (GridManager.Instance().m_selectedPiece != null)
            {
                Point point = GridManager.Instance().m_selectedPiece;
                if(GridManager.Instance().m_grids[point.x, point.y].middlePiece != null && GridManager.Instance().m_grids[point.x, point.y].middlePiece.name == "collect")
                {
                    ((Collect)GridManager.Instance().m_grids[point.x, point.y].middlePiece).dropOut();
                }
            }
            if (GridManager.Instance().m_targetPiece != null)
            {
                Point point = GridManager.Instance().m_targetPiece;
                if (GridManager.Instance().m_grids[point.x, point.y].middlePiece != null && GridManager.Instance().m_grids[point.x, point.y].middlePiece.name == "collect")
                {
                    ((Collect)GridManager.Instance().m_grids[point.x, point.y].middlePiece).dropOut();
                }
            }
        }

        /// <summary>
        /// Returns 0 at once for an empty list. Example: with two targets where only index 1
        /// passes, index 0 is tested first, then index 1 is removed, lastCollect is reset and 1 is
        /// returned.
        /// </summary>
        public int getCollectType()
        {
            if (collectList.Count == 0)
            {
                return 0;
            }
            for (int i = 0; i < collectList.Count; i++)
            {
                if (isAllConditionPass(i))
                {
                    // Removing inside the loop is harmless here because the method returns
                    // straight after.
                    collectList.RemoveAt(i);
                    lastCollect = false;
                    return 1;
                }
            }
            return 0;
        }

        private void initCollects()
        {
            EditorModelLevel conf = GridManager.Instance().getLevelConfig().getRawConfig();
            if (conf.target_collect != null)
            {
                for (int i = 0; i < conf.target_collect.Length; i++)
                {
                    collectList.Add(conf.target_collect[i]);
                }
            }
        }

        /// <summary>
        /// Passes when the current step from getStep() equals needStep exactly, or when the board
        /// count is below _collectCount.Count. Otherwise it returns whatever lastCollect already
        /// holds. The count is recomputed on every call, and index must be valid for collectList.
        /// </summary>
        public bool isAllConditionPass(int index)
        {
            collectcount = 0;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if(GridManager.Instance().m_grids[i,j].middlePiece != null && GridManager.Instance().m_grids[i, j].middlePiece.name == "collect")
                    {
                        collectcount++;
                    }
                }
            }
            if (GridManager.Instance().targetManager.getStep() == collectList[index].needStep)
            {
                return true;
            }
            if (collectcount < TSingleton<ItemManager>.Singleton._collectCount.Count)
            {
                lastCollect = true;
                return lastCollect;
            }
            return lastCollect;
        }

        /// <summary>
        /// needPrevious 0 means the previous-target rule does not apply, and the result rests on
        /// combineMode being 2. Any other value mirrors lastCollect.
        /// </summary>
        public bool isPreviousPass(int index)
        {
            if (collectList[index].needPrevious == 0)
            {
                return collectList[index].combineMode == 2;
            }
            return lastCollect;
        }

        /// <summary>
        /// True only when isRandom is -1 and combineMode is 2 together.
        /// </summary>
        public bool isRandomPass(int index)
        {
            return collectList[index].isRandom == -1 && collectList[index].combineMode == 2;
        }

        /// <summary>
        /// -1 switches the score rule off, leaving combineMode 2 as the answer. Otherwise the score
        /// must reach needScore; for example, a score of 500 against needScore 500 passes.
        /// </summary>
        public bool isScorePass(int index)
        {
            if (collectList[index].needScore == -1)
            {
                return collectList[index].combineMode == 2;
            }
            return GridManager.Instance().targetManager.getScore() >= collectList[index].needScore;
        }

        /// <summary>
        /// Compares stepUsed with &gt;=, whereas isAllConditionPass tests getStep() for equality
        /// with the same needStep.
        /// </summary>
        public bool isStepPass(int index)
        {
            if (collectList[index].needStep == -1)
            {
                return collectList[index].combineMode == 2;
            }
            return GridManager.Instance().targetManager.stepUsed >= collectList[index].needStep;
        }
    }
}
