/*
 * Implements an immovable tree obstacle whose hp, from 1 to 3, chooses its sprite and Spine
 * effect; crushes lower hp and redraw the tree. Once the tree is spent, dye regrows it to 3 and
 * throws pieces of its own colour at up to four random normal pieces of other colours, recolouring
 * them. generatePiece gathers targets with getPieces, shuffles them with refreshPieces and marks
 * each with isTargetByTree before changePiece animates it, so later selections skip cells already
 * claimed. Each landing recolours its target, clears its flags and moves the main state machine to
 * MainState_CheckAndCrush.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using ClientCore.MatchGame.Piece;

namespace ClientCore.MatchGame.Piece
{
    public class Tree : BaseObstacle
    {

        /// <summary>
        /// Maximum number of pieces recoloured per regrowth; generatePiece caps it at the candidate
        /// count.
        /// </summary>
        private int changeAmount;
        private bool _isFlying;
        /// <summary>
        /// aniName plays on each redraw and staticAni plays in FlowerShake; both are indexed by
        /// hp-1, so hp must be 1 to 3.
        /// </summary>
        private string[] aniName = { "huaduoshengzhang", "hualeishengzhang", "huaduojingtaidoudong" };
        private string[] staticAni = { "huaduodoudong", "hualeidoudong", "huaduojingtaidoudong" };

        public Tree(string color, int _x, int _y, int _hp) : base(_x, _y, _hp)
        {
            changeAmount = 4;
            name = "tree";
            layer = "middle";
            moveable = false;
            pieceColor = color;
            id = 231;
            AddDic();
        }


        /// <summary>
        /// Pooled Spine effect parented to the tree; each resizePieces call despawns the old one
        /// before spawning its replacement.
        /// </summary>
        private GameObject pieceEffect;


        public override void createPiece()
        {
            // refreshPiece creates m_piece when it is missing, so it runs before base.createPiece.
            refreshPiece();
            base.createPiece();
        }

        public bool isFlying
        {
            get
            {
                return _isFlying;
            }
        }

        private void AddDic()
        {
            Vector2 indexPos = new Vector2(x, y);
            // Only the first tree registered at a position is kept; a later tree at the same (x,
            // y) leaves the earlier entry in place.
            if (!gridManager.createManager._dicSkeleton.ContainsKey(indexPos))
            {
                GridManager.Instance().createManager._dicSkeleton.Add(indexPos, this.m_piece.GetComponentInChildren<SkeletonAnimation>());
            }
        }

        private void changePiece(Point to)
        {
            _isFlying = true;
            // The tree wobbles to 15 degrees, then -12, then back to 0 over about 0.33 s before
            // the thrown piece spawns.
            LeanTween.rotateZ(m_piece.gameObject, 15f, 0.1f).setOnComplete(() =>
            {
                LeanTween.rotateZ(m_piece.gameObject, -12f, 0.13f).setOnComplete(() =>
                {
                    LeanTween.rotateZ(m_piece.gameObject, 0f, 0.1f).setOnComplete(() =>
                    {
                        // The prefab comes from PieceTable for this tree's colour, so the thrown
                        // piece matches the colour the target will take.
                        GameObject piece = PrefabPoolManager.Singleton.SpawnObject(TSingleton<TableDB>.Singleton.PieceTable[Common.getPieceTypeByColor(pieceColor)].m_PiecePrefab, PREFAB_TYPE.PIECE, 1);
                        Vector3 _basePos = Common.getPiecePosition(x, y);
                        piece.transform.position = _basePos + new Vector3(0, 0, -0.5f);
                        piece.transform.GetComponentInChildren<SpriteRenderer>().sortingOrder = 10;

                        // The target's middle piece is flagged as crushing during the flight, and
                        // the flag is cleared on landing.
                        GridManager.Instance().m_grids[to.x, to.y].middlePiece.isCrushing = true;

                        Vector3 _otherPos = new Vector3(Common.getPiecePosition(to.x, to.y).x, piece.transform.position.y - Constants.gapoffest / 2, 0);
                        Vector3 _mePos = new Vector3(piece.transform.position.x, piece.transform.position.y - Constants.gapoffest / 2, 0);

                        if (piece.transform.position.y > Common.getPiecePosition(to.x, to.y).y)
                        {
                            _otherPos = new Vector3(Common.getPiecePosition(to.x, to.y).x, piece.transform.position.y + Constants.gapoffest / 2, 0);
                            _mePos = new Vector3(piece.transform.position.x, piece.transform.position.y + Constants.gapoffest / 2, 0);
                        }

                        // Same-column throws nudge the first control point half a gap to a random
                        // side so the Bezier path still arcs.
                        if (piece.transform.position.x == Common.getPiecePosition(to.x, to.y).x)
                        {
                            _otherPos.x += ToolsFunctions.GetRandom(0, 2) != 0 ? -Constants.gapoffest / 2 : Constants.gapoffest / 2;
                        }

                        Vector3[] path = new Vector3[] { piece.transform.position, _otherPos, _mePos, Common.getPiecePosition(to.x, to.y) };
                        LTBezierPath lp = new LTBezierPath(path);
                        GSoundManager.instance.PlayAudio(AudioEnum.Tree_Impact, 0, false);

                        LeanTween.move(piece, lp.pts, 0.6f).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
                        {
                            // On landing, the target takes the tree's colour and its
                            // isTargetByTree and isCrushing flags are released. The prefab returns
                            // to the pool and the state machine switches to
                            // MainState_CheckAndCrush, once for each thrown piece.
                            GridManager.Instance().m_grids[to.x, to.y].middlePiece.onColoring(pieceColor);
                            GridManager.Instance().m_grids[to.x, to.y].middlePiece.refreshComponent();
                            GridManager.Instance().m_grids[to.x, to.y].isTargetByTree = false;
                            GridManager.Instance().m_grids[to.x, to.y].middlePiece.isCrushing = false;
                            piece.transform.GetComponentInChildren<SpriteRenderer>().sortingOrder = 6;

                            PrefabPoolManager.Singleton.DespawnObject(piece,PREFAB_TYPE.PIECE);
                            _isFlying = false;

                            GridManager.Instance().main.GetFSM().ChangeState(MainState_CheckAndCrush.Instance()); 
                        });
                    });
                });
            });
        }

        public void dye()
        {
            // Regrows only a spent tree that is not already crushing: hp resets to 3 and scale to
            // 1 before redrawing, then the throw starts.
            if (hp <= 0 && !isCrushing)
            {
                hp = 3;
                getGameObject().transform.localScale = new Vector3(1, 1, 1);
                refreshPiece();
                generatePiece();
                EffectManager.playTreeFlyEffect(Common.getPiecePosition(x, y));
            }
        }

        public void FlowerShake()
        {
            if (pieceEffect != null && pieceEffect.GetComponent<SkeletonAnimation>())
            {
                // The shake plays only for hp 1 to 3, and only when the effect carries a
                // SkeletonAnimation.
                if (hp > 0 && hp <= 3)
                {
                    pieceEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, staticAni[hp - 1], false);
                    EffectManager.playTreeShakeEffect(Common.getPiecePosition(x, y));
                }
            }
        }

		private void generatePiece()
		{
			List<Point> list = getPieces();
			if (list.Count > 0) {
				refreshPieces(list);
				int num = Mathf.Min(list.Count,changeAmount);
				GridManager gm = GridManager.Instance();
				for(int i = 0; i< num ;i++)
				{
					// Claims the cell before animating, so another tree's getPieces, which
					// requires isTargetByTree to be false, skips it.
					gm.m_grids[list[i].x, list[i].y].isTargetByTree = true;
					changePiece(list[i]);
				}
			}
		}

		private List<Point> getPieces ()
		{
			List<Point> list = new List<Point>();
			GridManager gm = GridManager.Instance ();
			Level level = gm.getLevelConfig ();
			for (int i = 0; i < level.getColumn (); i++) {
				for (int j = 0; j < level.getRow (); j++) {
					// Candidates are valid cells whose highest piece is a normal piece of a
					// different colour, with a middle piece and no bottom, conveyor, top or under
					// piece; a piece of the same colour would not change when dyed.
					if (level.isValid (i, j)
						&& gm.m_grids [i,j].bottomPiece == null
						&& gm.m_grids [i,j].isTargetByTree == false
						&& gm.m_grids [i,j].middlePiece != null
						&& gm.m_grids [i,j].getHighestPiece().name == "normal"
						&& gm.m_grids [i,j].getHighestPiece().pieceColor != pieceColor
						&& gm.m_grids [i,j].conveyorPiece == null
						&& gm.m_grids [i,j].topPiece==null
						&& gm.m_grids [i,j].underPiece==null) {
						list.Add(new Point(i,j));
					}
				}
			}
			return list;
		}

		public override void onCrush (string origin)
		{
			base.onCrush (origin);
			// hp 0 passes this test, but refreshPiece draws nothing at 0, which leaves the spent
			// tree for dye.
			if (hp >= 0 && !isCrushing) {
				refreshPiece();
			}
		}

		public override void onNormalAffect ()
		{
			onCrush ("");
		}

		public override void refreshPiece ()
		{
			if (hp > 0) {
				if (m_piece == null) {
					m_piece = BasePiece.InstantiatePiece ("game_shucong");
				}
				setPosition(x,y);
				refreshComponent();
				resizePieces();
            }
		}

		private void refreshPieces (List<Point> list)
		{
			for (int i =0; i< list.Count;i++) {
				// Swaps each slot i with the one at GetRandom(i, list.Count), so the first num
				// entries form the random selection.
				int _index = ToolsFunctions.GetRandom (i,list.Count);
				Point _p = list[i];
				list[i] = list[_index];
				list[_index] = _p;
			}
		}

		private void resizePieces()
		{
			// Sprite and effect names follow hp: hp 2 loads tree_blue_2, spawns E_tree_2 and plays
			// aniName[1]. The sprite name does not change with pieceColor.
			m_piece.GetComponent<SpriteRenderer> ().sprite = TSingleton<RTexture>.Singleton.LoadObjSprite ("tree_blue_"+hp);

			if (pieceEffect != null) {
				PrefabPoolManager.Singleton.DespawnObject(pieceEffect,PREFAB_TYPE.EFFECT);
			}

			pieceEffect = PrefabPoolManager.Singleton.SpawnObject("E_tree_"+hp,PREFAB_TYPE.EFFECT,1);
			pieceEffect.transform.position = this.getGameObject().transform.position;
			pieceEffect.transform.SetParent(this.getGameObject().transform);
            if (pieceEffect.GetComponent<SkeletonAnimation>())
            {
                pieceEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, aniName[hp - 1], false);
            }
		}
    }
}
