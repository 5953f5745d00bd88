/*
 * Implements an immovable obstacle that ignores ordinary crushes. When bombed, it throws a black
 * chocolate onto a neighbouring cell, but only if no black chocolate remains on the board. onBomb
 * checks a skip flag on the shared jellyManager and scans the board for existing chocolate.
 * CreatBlackchoc collects this machine's four neighbours through getNormalGrids; if none qualifies
 * and other machines are registered, it hands the throw to jellyManager.
 * applyBlackChocToRandomGrid picks a random target, tweens a small chocolate prefab to it and
 * replaces the target's middle piece with a blackchoc piece.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientCore.MatchGame.Piece;


namespace ClientCore.MatchGame.Piece
{
    public class JellyMachine : BaseObstacle
    {
        private bool _isCreateChoc;
        /// <summary>
        /// Rotations for the chocolate split effect, in the same order as directions, so a target
        /// found through directions[j] uses animation_direction[j].
        /// </summary>
        private Vector3[] animation_direction = { new Vector3(0, 180, 0), new Vector3(0, 0, 90), new Vector3(0, 0, 0), new Vector3(0, 0, 270) };

        /// <summary>
        /// Four orthogonal neighbour offsets; getNormalGrids stores each offset's index with the
        /// cell it finds, and that index later orients the split effect.
        /// </summary>
        private Point[] directions = { new Point(-1, 0), new Point(0, 1), new Point(1, 0), new Point(0, -1) };

        public JellyMachine(int _x, int _y) : base(_x, _y, 1)
        {
            name = "jellymachine";
            layer = "middle";
            moveable = false;
            pieceColor = "jellymachine";
            id = 341;
        }

        public override void createPiece()
        {
            m_piece = BasePiece.InstantiatePiece("jellymachine");
            setPosition(x, y);
            base.createPiece();
        }

        
        public bool isCreateChoc
        {
            get
            {
                return _isCreateChoc;
            }
        }

        /// <summary>
        /// Ordinary crushes leave the machine untouched; only onBomb reacts.
        /// </summary>
        public override void onCrush(string origin)
        {
        }
        public override void onBomb()
        {
            // isChocCrush works as a one-shot skip: when it is set, this bomb only clears it and
            // throws nothing.
            if (GridManager.Instance().jellyManager.isChocCrush)
            {
                GridManager.Instance().jellyManager.isChocCrush = false;
                return;
            }
            List<Grid> allChocList = new List<Grid>();
            // Scans a fixed 12 by 9 block for any cell whose highest piece is blackchoc; a throw
            // happens only when none is found.
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (GridManager.Instance().m_grids[i, j].getHighestPiece() != null)
                    {
                        if (GridManager.Instance().m_grids[i, j].getHighestPiece().name == "blackchoc")
                        {
                            allChocList.Add(GridManager.Instance().m_grids[i, j]);
                        }
                    }
                }
            }
            if (allChocList.Count == 0)
            {
                _isCreateChoc = true;
                CreatBlackchoc();
            }
        }

        private void CreatBlackchoc()
        {

            List<Grid> list = new List<Grid>();
            // The machine's own cell is the only search origin, and only while its highest piece
            // is still the jellymachine. Otherwise the list stays empty and both candidate sets
            // come back empty.
            if (GridManager.Instance().m_grids[x, y].getHighestPiece() != null)
            {
                if (GridManager.Instance().m_grids[x, y].getHighestPiece().name == "jellymachine")
                {
                    list.Add(GridManager.Instance().m_grids[x, y]);
                }
            }

            Dictionary<Grid, int> normalList = getNormalGrids(list, false);

            Dictionary<Grid, int> specialList = getNormalGrids(list, true);

            // If no empty or normal neighbour exists and other machines are registered, this
            // machine is removed from jellyMachinePieces before jellyManager.CreateBlackchoc runs.
            // If it is the only machine, execution falls through and a special neighbour may still
            // be used.
            if (normalList.Count == 0)
            {
                _isCreateChoc = false;
                if (gridManager.jellyManager.jellyMachinePieces.Count > 1)
                {
                    gridManager.jellyManager.jellyMachinePieces.Remove(gridManager.m_grids[x, y].middlePiece);
                    gridManager.jellyManager.CreateBlackchoc();
                    return;
                }
            }
            applyBlackChocToRandomGrid(normalList, specialList);
        }

        private Dictionary<Grid, int> getNormalGrids(List<Grid> list, bool isSpecial)
        {
            Dictionary<Grid, int> targetList = new Dictionary<Grid, int>();
            GridManager manager = GridManager.Instance();
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    Point p = new Point(list[i].x + directions[j].x, list[i].y + directions[j].y);
                    // ContainsKey stops a cell from being added twice when several origins share a
                    // neighbour.
                    if (manager.getLevelConfig().isValid(p.x, p.y) && !targetList.ContainsKey(manager.m_grids[p.x, p.y]))
                    {
                        if (manager.m_grids[p.x, p.y].getHighestPiece() != null)
                        {
                            // An occupied cell qualifies when its highest piece is normal (or
                            // special, in the second pass) and its middle piece's object is
                            // active. An empty cell qualifies in both passes, so it can appear in
                            // both sets.
                            if ((isSpecial ?Common.isStringASpecial(manager.m_grids[p.x, p.y].getHighestPiece().name) : manager.m_grids[p.x, p.y].getHighestPiece().name == "normal")
                                && manager.m_grids[p.x, p.y].middlePiece.getGameObject().activeInHierarchy)
                            {
                                targetList.Add(manager.m_grids[p.x, p.y],j);
                            }
                        }
                        else
                        {
                            targetList.Add(manager.m_grids[p.x, p.y],j);
                        }
                    }
                }
            }
            return targetList;
        }

        private void applyBlackChocToRandomGrid(Dictionary<Grid,int> normalList, Dictionary<Grid, int> specialList)
        {
            Grid target = null;


            int index = 0;
            if (normalList.Count > 0)
            {
                Dictionary<Grid, int>.Enumerator normalEnum = normalList.GetEnumerator();
                int normalPick = ToolsFunctions.GetRandom(0, normalList.Count);
                // Advances the enumerator normalPick+1 times, so target ends on the entry at
                // position normalPick in enumeration order; for example, a pick of 2 makes three
                // MoveNext calls and keeps the third entry.
                for (int i = 0; i <= normalPick; i++)
                {
                    if (normalEnum.MoveNext())
                    {
                        target = normalEnum.Current.Key;
                        index = normalEnum.Current.Value;
                    }
                }
            }
            // Special neighbours are a fallback, used only when no normal or empty neighbour was
            // chosen.
            if (target == null && specialList.Count > 0)
            {
                Dictionary<Grid, int>.Enumerator specialEnum = specialList.GetEnumerator();
                int specialPick = ToolsFunctions.GetRandom(0, specialList.Count);
                for (int i = 0; i <= specialPick; i++)
                {
                    if (specialEnum.MoveNext())
                    {
                        target = specialEnum.Current.Key;
                        index = specialEnum.Current.Value;
                    }
                }
            }

            if (target != null)
            {
                // The machine sprite is hidden during its effect and shown again in the callback
                // before the chocolate is spawned.
                m_piece.GetComponentInChildren <SpriteRenderer>().enabled = false;
                EffectManager.playJellyMachineEffect(Common.getPiecePosition(x, y), () =>
                {

                    m_piece.GetComponentInChildren<SpriteRenderer>().enabled = true;

                    GameObject piece = PrefabPoolManager.Singleton.SpawnObject("blackchoc", PREFAB_TYPE.PIECE, 1);
                    Vector3 _basePos = Common.getPiecePosition(x, y);
                    // The thrown chocolate starts half a unit above and in front of the machine at
                    // one fifth scale, drawn at sorting order 10. Its order is reset to 6 before
                    // it returns to the pool.
                    piece.transform.position = _basePos + new Vector3(0, 0.5f, -0.5f);
                    piece.transform.GetComponentInChildren<SpriteRenderer>().sortingOrder = 10;
                    piece.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);


                    LeanTween.move(piece, Common.getPiecePosition(target.x, target.y), 0.2f).setOnComplete(() =>
                    {

                        piece.transform.GetComponentInChildren<SpriteRenderer>().sortingOrder = 6;
                        PrefabPoolManager.Singleton.DespawnObject(piece, PREFAB_TYPE.PIECE);
                        GSoundManager.instance.PlayAudio(AudioEnum.JellyMachine_Impact, 0, false);
                        EffectManager.playChocolateSplitEffect(Common.getPiecePosition(target.x, target.y), animation_direction[index],()=>
                        {
                            // After the split effect, any existing middle piece object on the
                            // target is destroyed and replaced by a new blackchoc piece, then
                            // chocManager is reinitialised. _isCreateChoc is lowered only here.
                            _isCreateChoc = false;
                            if (target.middlePiece != null)
                            {
                                GameObject.Destroy(target.middlePiece.getGameObject());
                            }
                            target.middlePiece = PieceCreater.createPieceByConfigName("blackchoc", target.x, target.y);
                            GridManager.Instance().chocManager.InitJellyMachine();
                        });
                    });
                });
            
            }
        }
    }
}
