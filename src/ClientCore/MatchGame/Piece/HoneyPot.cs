/*
 * Implements a multi-hit middle-layer obstacle whose hit points choose its sprite. While hits
 * remain, each crush plays a damage effect and redraws the pot. Once CheckCrush finds hp at zero,
 * the pot hides itself, launches up to createCount cake pieces onto random eligible cells and
 * disappears when its effect ends. CreateObstacle gathers candidates with getPieces, shuffles them
 * with refreshPieces and sends each one through changePiece. The tween callback in changePiece
 * either places a cake_1 top piece or picks another cell by calling CreateObstacle(1) again.
 * isHoneyFlying is raised when the pot breaks and lowered when a cake lands.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientCore.MatchGame.Piece;

namespace ClientCore.MatchGame.Piece
{
	public class HoneyPot : BaseObstacle
	{
		/// <summary>
		/// Number of cakes launched when the pot breaks, set to 4 by the constructor;
		/// CreateObstacle caps it at the number of eligible cells.
		/// </summary>
		private int createCount;
        private bool _isHoneyFlying;
        private bool _hasFly;

		public HoneyPot(int _x,int _y,int _hp) : base(_x,_y,_hp)
		{
			createCount = 4;
			name = "honeyPot";
			layer ="middle";
			moveable = true;
			id = 371;
		}

		public override void createPiece ()
		{
			// pieceColor encodes hp, so hp 3 gives honeyPot_3; refreshPiece rewrites it whenever
			// it redraws.
			pieceColor = "honeyPot" + "_" + hp;

			m_piece = PrefabPoolManager.Singleton.SpawnObject("honeyPot", PREFAB_TYPE.PIECE, 1);
			
			setPosition(x,y);
			refreshComponent();

			base.createPiece();
			refreshPiece();
		}

        public bool isHoneyFlying
        {
            get
            {
                return _isHoneyFlying;
            }
        }

        public override void onCrush(string origin)
        {
            base.onCrush(origin);
            // Only reacts while hits remain after base.onCrush, because the final break is handled
            // by CheckCrush. The effect receives hp+1, so a pot left at hp 2 plays stage 3, and
            // the sprite stays hidden until that effect calls back.
            if (hp >0)
            {
                m_piece.GetComponentInChildren<SpriteRenderer>().enabled = false;
                GSoundManager.instance.PlayAudio(AudioEnum.HoneyPot_Damage, 0, false);
                EffectManager.playHoneyPotEffect(Common.getPiecePosition(x, y), hp+1, () =>
                {
                    m_piece.GetComponentInChildren<SpriteRenderer>().enabled = true;
                    refreshPiece();
                });
            }
        }

        public void CheckCrush()
        {
            // isCrushing blocks a second break: the first call with hp at or below zero sets it,
            // so later calls do nothing.
            if(hp <= 0 && !isCrushing)
            {
                isCrushing = true;
                _isHoneyFlying = true;
                m_piece.GetComponentInChildren<SpriteRenderer>().enabled = false;
                CreateObstacle(createCount);
                GSoundManager.instance.PlayAudio(AudioEnum.HoneyPot_Crush, 0, false);
                EffectManager.playHoneyPotEffect(Common.getPiecePosition(x, y), 1, () =>
                {
                    m_piece.GetComponentInChildren<SpriteRenderer>().enabled = true;
                    onDisappear();
                });
            }
        }


        public void HoneyPotFly()
        {
            // _hasFly limits this launch to one per pot, and it does not look at hp.
            if(!_hasFly)
            {
                isCrushing = true;
                CreateObstacle(createCount);
                _hasFly = true;
            }
        }

		public override void onNormalAffect ()
		{
			onCrush ("");
		}

		private void changePiece(Point to)
		{
			GameObject piece= PrefabPoolManager.Singleton.SpawnObject ("cake_1",PREFAB_TYPE.PIECE, 1);
			Vector3 _basePos = Common.getPiecePosition (x,y);
			piece.transform.position = _basePos+ new Vector3 (0,0,-0.5f);
			piece.transform.GetComponentInChildren<SpriteRenderer> ().sortingOrder = 10;

			// Builds a four-point Bezier path: the start, a control point half a gap below the
			// start at the target's column, a control point half a gap below at the start's
			// column, then the target. When the start is higher than the target, both offsets go
			// up instead.
			Vector3 _otherPos = new Vector3(Common.getPiecePosition(to.x,to.y).x,piece.transform.position.y - Constants.gapoffest / 2,0);
			Vector3 _mePos = new Vector3(piece.transform.position.x,piece.transform.position.y - Constants.gapoffest / 2,0);

			if (piece.transform.position.y > Common.getPiecePosition(to.x,to.y).y) {
				_otherPos = new Vector3(Common.getPiecePosition(to.x,to.y).x,piece.transform.position.y + Constants.gapoffest / 2,0);
				_mePos = new Vector3(piece.transform.position.x,piece.transform.position.y + Constants.gapoffest / 2,0);
			}

			// When source and target share a column the path would be a straight line, so the
			// first control point is pushed half a gap to a randomly chosen side.
			if (piece.transform.position.x == Common.getPiecePosition(to.x,to.y).x) {
				_otherPos.x = piece.transform.position.x + (ToolsFunctions.GetRandom(0,2)!=0 ? - Constants.gapoffest / 2 : Constants.gapoffest / 2);
			}

			Vector3[] path = new Vector3[]{piece.transform.position,_otherPos,_mePos,Common.getPiecePosition(to.x,to.y)};

			LTBezierPath lp = new LTBezierPath(path);
			LeanTween.move(piece,lp.pts,0.6f).setEase(LeanTweenType.easeInQuad).setOnComplete(()=>{
                piece.transform.GetComponentInChildren<SpriteRenderer>().sortingOrder = 6;
				PrefabPoolManager.Singleton.DespawnObject(piece,PREFAB_TYPE.PIECE);
                // The cell is checked again on landing because it may have changed during the 0.6
                // s flight: a dropping middle piece or an existing cake sends a replacement cake
                // to another random cell through CreateObstacle(1).
                if (gridManager.m_grids[to.x, to.y].middlePiece != null && gridManager.m_grids[to.x, to.y].middlePiece.isDroping)
                {
                    CreateObstacle(1);
                }
                else if(gridManager.m_grids[to.x, to.y].topPiece!=null && gridManager.m_grids[to.x, to.y].topPiece.name == "cake")
                {
                    CreateObstacle(1);
                }
                else
                {
                    gridManager.m_grids[to.x, to.y].topPiece = PieceCreater.createPieceByConfigName("cake_1", to.x, to.y);
                    _isHoneyFlying = false;
                }
			});
		}
		
		private void CreateObstacle(int count)
		{
			List<Point> list = getPieces();
			if (list.Count > 0) {
				refreshPieces(list);
				// Launches min(candidates, count) cakes: asking for 4 with 2 eligible cells
				// launches 2, and an empty list launches none.
				int num = Mathf.Min(list.Count,count);

				for(int i = 0; i< num ;i++)
				{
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
                    // A cell qualifies only if it is valid and has no under or top piece. Its
                    // middle piece must exist, must not be an obstacle, must pass
                    // isPiece_CanhoneyPot and must not be dropping. The cell must also not be a
                    // port.
                    if (level.isValid (i, j) 
						&& gm.m_grids [i, j].underPiece == null
						&& gm.m_grids [i, j].topPiece == null
						&& gm.m_grids [i, j].middlePiece != null
						&& !Common.isStringAObstacle (gm.m_grids [i, j].middlePiece.name)
						&& Common.isPiece_CanhoneyPot(gm.m_grids[i, j].middlePiece.name))
                    {
                        if(gm.m_grids [i, j].middlePiece.isDroping)
                        {
                            Debug.Log("is droiping");
                        }
						if (!gm.m_grids [i, j].isPort && !gm.m_grids [i, j].middlePiece.isDroping) {
							list.Add(new Point(i,j));
                        }
					}
				}
			}
			return list;
		}

		private void refreshPieces (List<Point> list)
		{
			// Shuffles in place by swapping each slot i with an index from GetRandom(i,
			// list.Count), so CreateObstacle can take the first entries as its random picks.
			for (int i =0; i< list.Count;i++) {
				int _index = ToolsFunctions.GetRandom (i,list.Count);
				Point _p = list[i];
				list[i] = list[_index];
				list[_index] = _p;
			}
		}

		public override void refreshPiece ()
		{
			if (hp > 0) {
                pieceColor = "honeyPot" + "_" + hp;
				// The sprite index is hp-1, so hp 1 uses the first sprite; nothing is redrawn once
				// hp reaches zero.
				spriteRender.sprite = blh.sprites [hp - 1];
			}

		}
	}
}
