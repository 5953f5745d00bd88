/*
 * Turns a batch of bees pieces into coom pieces and spreads one more coom to a random neighbour of
 * each. Callers fill _beesPiece and _effect and set isOnCrush. SplitCoom then runs CreatCoom once,
 * which plays a split effect per bees cell and places coom there when the effect ends. It also
 * picks an eligible neighbour through getBeesGrids and applyBeesToRandomGrid. isBeesSplit and
 * isBeesSecond stay true while those effect callbacks are pending.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ClientCore
{
	public class BeesManager{
		private bool _isBeesSplit = false;
		private bool _isBeesSecond = false;
		public bool isOnCrush;
		public List<BasePiece> _beesPiece;
		public List<GameObject> _effect;
		/// <summary>
		/// Neighbour offsets (x-1,y), (x,y+1), (x+1,y), (x,y-1); getBeesGrids stores the index into
		/// this array as each neighbour's value.
		/// </summary>
		private Point[] directions = 
		{ 
			new Point(-1, 0), 
			new Point(0, 1), 
			new Point(1, 0), 
			new Point(0, -1), 
		};
		public BeesManager ()
		{
			_beesPiece = new List<BasePiece> ();
			_effect = new List<GameObject> ();
		}
		public bool isBeesSplit{
			get{ 
				return _isBeesSplit;
			}
		}

		public bool isBeesSecond{
			get{ 
				return _isBeesSecond;
			}
		}

		private void CreatCoom(){
			for (int i = 0; i < _effect.Count; i++) {
				if (_effect [i] != null)
					TSingleton<PrefabPoolManager>.Singleton.DespawnObject (_effect [i],PREFAB_TYPE.EFFECT);
			}
			for (int i = 0; i < _beesPiece.Count; i++) {
				// Declared inside the loop so each effect callback captures its own cell rather
				// than the last one visited.
				Grid targetGrid = null;
				targetGrid = _beesPiece [i].getGrid();       
				UnityEngine.Object.Destroy(_beesPiece [i].getGameObject());
				_isBeesSplit = true;
				EffectManager.playBeesSplitEffect(Common.getPiecePosition(targetGrid.x, targetGrid.y), Vector3.zero, () =>{
					if (targetGrid.topPiece != null)
						UnityEngine.Object.Destroy(targetGrid.topPiece.getGameObject());
					_isBeesSplit = false;
					targetGrid.topPiece = PieceCreater.createPieceByConfigName("coom", targetGrid.x, targetGrid.y);
				});
				CreatAnother(_beesPiece [i].getGrid());
			}
			// Clearing isOnCrush and both lists makes the next SplitCoom do nothing until new bees
			// are queued.
			isOnCrush = false;
			_beesPiece.Clear();
			_effect.Clear();
		}

		private void CreatAnother(Grid grid){
			Dictionary<Grid,int> normalList = getBeesGrids(grid);
			applyBeesToRandomGrid(normalList,grid);
		}

		private Dictionary<Grid,int> getBeesGrids(Grid list){
			Dictionary<Grid,int> normalList = new Dictionary<Grid,int>();
			GridManager manager=GridManager.Instance();
			// A neighbour qualifies only if it is on the board, has a highest piece that is
			// neither coom nor bees, and is not an obstacle.
			for (int i = 0; i < 4; i++) {
				Point point = new Point(list.x + directions [i].x, list.y + directions [i].y);
				if (manager.getLevelConfig().isValid(point.x, point.y)
					&& !normalList.ContainsKey(manager.m_grids[point.x, point.y]) 
					&& manager.m_grids[point.x, point.y].getHighestPiece() != null && manager.m_grids[point.x, point.y].getHighestPiece().name != "coom"
					&& manager.m_grids[point.x, point.y].getHighestPiece().name != "bees" && !manager.m_grids[point.x,point.y].isObstacle())
					normalList.Add(manager.m_grids[point.x, point.y],i);
			}
			return normalList;
		}

		private void applyBeesToRandomGrid(Dictionary<Grid,int> normalList,Grid grid){
			Grid list = null;
			if(list == null && normalList.Count > 0)
			{
				Dictionary<Grid,int>.Enumerator iter = normalList.GetEnumerator ();
				// Advances the enumerator pick+1 times to land on the pick-th entry; if pick runs
				// past the end, list keeps the last entry reached.
				int pick = ToolsFunctions.GetRandom(0, normalList.Count);
				for(int i = 0; i <= pick; ++i)
				{     
					if(iter.MoveNext())
					{
						KeyValuePair<Grid,int> pair = iter.Current;
						list = pair.Key;
					}              
				}
			}
			if (list != null && !list.isObstacle()) {
				// Neighbours differ on one axis only, so exactly one branch below fires; for cell
				// (3,4) and neighbour (3,3) the y difference is -1, giving BEES_FENLIEXIA.
				PIECE_EFFCT_TYPE type = PIECE_EFFCT_TYPE.BEES_FENLIESHANG;
				if (list.x - grid.x > 0)
					type = PIECE_EFFCT_TYPE.BEES_FENLIEYOU;
				if (list.x - grid.x < 0)
					type = PIECE_EFFCT_TYPE.BEES_FENLIEZUO;
				if (list.y - grid.y >0)
					type = PIECE_EFFCT_TYPE.BEES_FENLIESHANG;
				if (list.y - grid.y <0)
					type = PIECE_EFFCT_TYPE.BEES_FENLIEXIA;
				_isBeesSecond = true;
				EffectManager.playBeesFenlieEffect(Common.getPiecePosition(grid.x, grid.y), Vector3.zero, () =>{
					// A coom already there has its object destroyed and another random neighbour
					// is tried before a new coom is placed here; a bees piece there ends the
					// callback with _isBeesSecond left true.
					if (list.topPiece != null && list.topPiece.name == "coom") {
						UnityEngine.Object.Destroy (list.topPiece.getGameObject ());
						applyBeesToRandomGrid(normalList,grid);
					}
					if (list.topPiece != null && list.topPiece.name == "bees") {
						return;
					}
					_isBeesSecond = false;
					list.topPiece = PieceCreater.createPieceByConfigName ("coom", list.x, list.y);	
				},type);
			}
		}
		public void SplitCoom(){
			if (isOnCrush) {
				CreatCoom ();
			}
		}
   }
}
