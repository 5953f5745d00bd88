/*
 * Builds and retunes the weighted pools that decide which piece kind drops next in a match-three
 * level. A kind appears in a pool once per unit of weight, so a uniform random index returns each
 * kind in proportion to its weight; m_colorsFull holds every kept kind and m_colors only those
 * that Common.isStringAColor accepts. The constructor runs initConfig2, which sets the starting
 * weights from the level config and difficulty tables, and then initColorGroup.
 * initPieceDropInGame later rebuilds m_colorsFull from the base weights, scaled by how far each of
 * the first three goals lags behind the steps spent, and may queue a one-off special piece that
 * getFullRandomType hands out next. InitDropPieceInBuyStep, initConfig, reduceDifficult,
 * addANewColor and onEndCrush replace or extend the same pools.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore.MatchGame.Util
{
	/// <summary>
	/// State is shared across calls: initPieceDropInGame reads _pieceList, _baseItemList,
	/// _changePieceList and _baseMinPieceItem, which only a full run of initConfig2 sets.
	/// </summary>
	public class PieceControl{
		/// <summary>
		/// Pool of color kinds only, one entry per weight unit; getRandomType picks from it
		/// uniformly.
		/// </summary>
		public List<string> m_colors;
		/// <summary>
		/// Pool of every kind with positive weight, one entry per weight unit; weights 300 and 100
		/// give 400 entries and a 75% to 25% split. getFullRandomType picks from it.
		/// </summary>
		public List<string> m_colorsFull;
		/// <summary>
		/// Six slots filled by initColorGroup with the shuffled colors that have a positive
		/// setting; slots past that count stay null.
		/// </summary>
		public string[] m_colorGroup;

		/// <summary>
		/// Counts onEndCrush calls; from the fourth call on, each call runs addANewColor.
		/// </summary>
		public int endCrushCount=0;
        /// <summary>
        /// IDs from getReduceChioce2, held by reference to the list that call returned; kinds whose
        /// prefab name matches one of them get the difficulty-scaled weight.
        /// </summary>
        private List<int> _changePieceList;
        /// <summary>
        /// Kinds with a positive weight, in Constants.piece_controls order; index-aligned with
        /// _itemList and _baseItemList.
        /// </summary>
        private List<string> _pieceList;
        /// <summary>
        /// Current weights, index-aligned with _pieceList; initPieceDropInGame replaces it with a
        /// fresh copy of _baseItemList before adjusting it.
        /// </summary>
        private List<int> _itemList;
        /// <summary>
        /// Copy of the weights from initConfig2, left unchanged so each initPieceDropInGame call
        /// starts from the same values.
        /// </summary>
        private List<int> _baseItemList;


        /// <summary>
        /// Smallest weight among color kinds, used as the floor when weights are scaled down; the
        /// redistribution step in initPieceDropInGame can lower it.
        /// </summary>
        private int _MinPieceItem;
        /// <summary>
        /// Value of _MinPieceItem as initConfig2 set it, restored at the start of each
        /// initPieceDropInGame call.
        /// </summary>
        private int _baseMinPieceItem;
        /// <summary>
        /// One pending special piece name such as "Small_Small" chosen by initPieceDropInGame;
        /// empty means none is pending. getFullRandomType returns it once and clears it.
        /// </summary>
        private string _pieceColor = string.Empty;
        /// <summary>
        /// Reset to false at the start of each initPieceDropInGame call, then set when a scaled
        /// weight reaches the _MinPieceItem floor under the conditions there, when goals have on
        /// average at most one unit left, or when a raised kind still holds a share below bigNum3.
        /// </summary>
        public bool IsIncDifficulty = false;
        /// <summary>
        /// Kind picked at random in initConfig2, only on levels with IsChangeNormalPiece, whose
        /// weight initPieceDropInGame scales for unfinished non-color goals.
        /// </summary>
        private string obsColor = string.Empty;

        /// <summary>
        /// Holds the pool that initConfig2 built; later rebuilds assign new lists to m_colorsFull,
        /// so this reference keeps the starting pool for InitDropPieceInBuyStep.
        /// </summary>
        private List<string> _pieceDrop = new List<string>();

        /// <summary>
        /// Both steps read GridManager's level config, so that config must be loaded before a
        /// PieceControl is built.
        /// </summary>
        public PieceControl()
		{
			// Returns early, leaving the pools null, when the level has no difficulty entry; the
			// random getters then fall back to Constants.normal_colors.
			initConfig2();
			initColorGroup();
		}

		/// <summary>
		/// Looks at the first six kinds of Constants.piece_controls and adds each one whose level
		/// setting is zero to both pools, so a kind the level left out starts dropping with a
		/// weight of one entry.
		/// </summary>
		public void addANewColor(){
			for (int i = 0; i < 6; i++) {
				int num=GridManager.Instance().getLevelConfig().getPieceSettingByColor(Constants.piece_controls[i]);
				// The Contains checks add each missing kind at most once however often this runs;
				// both pools must be non-null, and m_colors gets the kind without the color check
				// used elsewhere.
				if(num==0 && !m_colors.Contains(Constants.piece_controls[i])){
					m_colors.Add(Constants.piece_controls[i]);
				}
				if(num==0 && !m_colorsFull.Contains(Constants.piece_controls[i])){
					m_colorsFull.Add(Constants.piece_controls[i]);
				}
			}
		}

		/// <summary>
		/// 全部随机.
		/// </summary>
		public string getFullRandomType(){
              
              // A queued special piece wins over the pool and is handed out exactly once, because
              // the field is cleared before returning.
              if (_pieceColor != string.Empty)
              {
                  var pieceColor = _pieceColor;
                  _pieceColor = string.Empty;
                  Debug.Log("_pieceColor: " + pieceColor);
                  return pieceColor;
              }

              // Uniform index into m_colorsFull, so each kind comes out in proportion to its entry
              // count; without a pool the pick falls back to an unweighted choice from
              // Constants.normal_colors.
              if (m_colorsFull != null)
			{
				return m_colorsFull[ToolsFunctions.GetRandom(0,m_colorsFull.Count)];
			}
			else
			{
				return Constants.normal_colors[ToolsFunctions.GetRandom(0,Constants.normal_colors.Length)];
			}
		}

		/// <summary>
		/// 颜色不重复.
		/// </summary>
		public string getRandomGroupType(int index){
			// index is one-based: 1 returns slot 0 and 6 returns slot 5. Slots beyond the number
			// of configured colors hold null, and values outside 1 to 6 go past the array bounds.
			return m_colorGroup[index-1];
		}

		/// <summary>
		/// 颜色有重复.
		/// </summary>
		public string getRandomType(){
			// Weighted pick among color kinds only; the fallback is used when no init step has
			// built m_colors.
			if(m_colors!=null){
				return m_colors[ToolsFunctions.GetRandom(0,m_colors.Count)];
			}
			return Constants.normal_colors[ToolsFunctions.GetRandom(0,Constants.normal_colors.Length)];
		}

		//初始化每次的消除组颜色，保证6个颜色都被消除.
		public void initColorGroup(){
			// Works on a copy so the shuffle never reorders Constants.normal_colors itself.
			string[] temp=(string[])Constants.normal_colors.Clone();
			// Fixed at six slots, so at most six normal colors may have a positive setting or the
			// fill below runs past the array.
			m_colorGroup=new string[6];
			int _ind = 0;
			for(int i=0;i<temp.Length;i++){
				// Keeps only colors the level config gives a positive setting, packed from slot 0;
				// _ind ends as their count.
				if(GridManager.Instance().getLevelConfig().getPieceSettingByColor(temp[i])>0){
					m_colorGroup[_ind]=temp[i];
					_ind++;
				}
			}
			// Two swap passes over the filled slots: step i swaps slot i with a slot drawn by
			// GetRandom(0, _ind-i), so the drawn range shrinks as i grows; for _ind of 4 the
			// bounds are 4, 3, 2 and 1 in each pass.
			for(int _transpose=0;_transpose<2;_transpose++){
				for(int i=0;i<_ind;i++){
					int num=ToolsFunctions.GetRandom(0,_ind-i);
					string _temp=m_colorGroup[num];
					m_colorGroup[num]=m_colorGroup[i];
					m_colorGroup[i]=_temp;
				}
			}
		}

		/// <summary>
		/// 初始化shuffle相关配置.
		/// </summary>
		public void initConfig2()
		{
			// _isColor collects the weight of every kept kind, _colors their names (later trimmed
			// to pick obsColor), and _items only the weights of color kinds, for the _MinPieceItem
			// floor.
			List<int> _isColor=new List<int>();
			
			
			List<string> _colors=new List<string>();
			List<int> _items=new List<int>();
			
			// Difficulty row for this level, looked up by its numeric level name; with no row the
			// method stops before any field is set.
			TableDifficultControl dateTmpTest=TSingleton<TableDB>.Singleton.DifficultControl[GridManager.Instance().getLevelConfig().getIntLevelName()];
			if(dateTmpTest == null)
			{
				Debug.LogWarning("此关没有配置动态难度");
				return;
			} 
			
			// S2 of the row: zero turns off the scaling for reduce-list kinds, and otherwise it is
			// the divisor of the ability term below and of every lag factor in
			// initPieceDropInGame.
			int _difficultLevel =  TSingleton<TableDB>.Singleton.DifficultControl[GridManager.Instance().getLevelConfig().getIntLevelName()].m_difficult_s2; 
			// Per-unit multiplier from row 2 of LevelDifficultTable, used for reduce-list kinds
			// once the player has passed five or more levels in a row.
			int dynamicNum = TSingleton<TableDB>.Singleton.LevelDifficultTable[2].m_Num;
			
			List<int> _changePieceList2 = new List<int>();
			
			_changePieceList2 = GridManager.Instance().getLevelConfig().getReduceChioce2();

            _changePieceList = new List<int>();
            // Kept for initPieceDropInGame, which matches the same IDs against _pieceList.
            _changePieceList = _changePieceList2;
			
			// Cleared here and refilled below with the color kinds of this level, so GoodsManager
			// holds only the current level's colors.
			TSingleton<GoodsManager>.Singleton._pieceColor.Clear();
			
			List<string> _pieces=new List<string>();
			// Walks every kind in Constants.piece_controls in order; that order fixes the index
			// alignment of _pieceList and the weight lists.
			for(int i=0;i<Constants.piece_controls.Length;i++){
				
				bool _bIsChangePiece = false;
				// A kind counts as adjustable only when S2 is non-zero and its prefab name matches
				// an ID in the reduce list.
				if (_difficultLevel != 0)
				{
					for (int changeNum=0; changeNum<_changePieceList2.Count; changeNum++)
					{
						if (Common.getPiecePrefabNameByID(_changePieceList2[changeNum]) == Constants.piece_controls[i])
						{	
							Debug.Log("调整难度棋子:   " + Common.getPiecePrefabNameByID(_changePieceList2[changeNum]));
							_bIsChangePiece = true;
						}
					}
				}
				
				int num = 0;
				
				if (_bIsChangePiece) 
				{
					// With five or more consecutive passes the weight is the level setting times
					// dynamicNum, ignoring player ability.
					if (PlayerData.instance.ContinuousPassLevels >= 5)
					{
						num = GridManager.Instance().getLevelConfig().getPieceSettingByColor(Constants.piece_controls[i]) * dynamicNum;
					}
					else
					{
						// Otherwise the setting is scaled by 100 and raised by num times the
						// ability capped at 2*S2, divided by S2 in integer math. Setting 3, S2 4,
						// ability 2: 300 + 600/4 = 450; any ability of 8 or more gives the maximum
						// 300 + 600 = 900.
						num = GridManager.Instance().getLevelConfig().getPieceSettingByColor(Constants.piece_controls[i]) * 100;
						num += num * Mathf.Min(PlayerData.instance.PlayerAbility, 2*_difficultLevel) / _difficultLevel;		
					}
				}
				else
				{
					// Kinds outside the reduce list, or every kind when S2 is zero, get their
					// setting times 100; a setting of 2 becomes 200 entries.
					num = GridManager.Instance().getLevelConfig().getPieceSettingByColor(Constants.piece_controls[i]) * 100;
				}  
				
				// Zero or negative weights drop the kind entirely: it is missing from every list
				// and never drops.
				if (num > 0) {
					_colors.Add(Constants.piece_controls[i]);
					
					_pieces.Add(Constants.piece_controls[i]);
					
					_isColor.Add(num);
					
					if (Common.isStringAColor(Constants.piece_controls[i])){
						_items.Add (num);
					}
				}
			}
              
			// _pieceList and _itemList end up as references to _pieces and _isColor, not copies;
			// _baseItemList is a real copy, so later edits to _itemList leave it intact.
			_pieceList = new List<string>();
			_itemList = new List<int>();
              
              _pieceList = _pieces;
			_itemList = _isColor;
			_baseItemList = new List<int>(_isColor);
			
			m_colors=new List<string>();
			m_colorsFull=new List<string>();
			// Expands weights into pools: each kind is appended once per weight unit, and color
			// kinds also go into m_colors; weights 450 and 200 give 650 entries in m_colorsFull.
			for(int j=0;j<_pieceList.Count;j++){
				for(int i=0;i<_isColor[j];i++){
					m_colorsFull.Add(_pieceList[j]);
					if(Common.isStringAColor(_pieceList[j])){
						m_colors.Add(_pieceList[j]);
					}
				}
			}
			
			foreach(string _color in _pieceList)
			{
				if(Common.isStringAColor(_color))
				{
					TSingleton<GoodsManager>.Singleton._pieceColor.Add(_color);
				}	
			}

			// obsColor is chosen only when the level allows changing normal pieces; otherwise it
			// keeps whatever value it already had.
			if (GridManager.Instance().getLevelConfig().IsChangeNormalPiece)
			{

				// With a reduce list, obsColor comes from the kept kinds not named in it, so it
				// never matches an adjustable kind; at least one such kind must remain for the
				// pick.
				if (_changePieceList2.Count > 0)
				{
                    for (int changeNum = 0; changeNum < _changePieceList2.Count; changeNum++)
                    {
                        if (_colors.Contains(Common.getPiecePrefabNameByID(_changePieceList2[changeNum])))
                        {
                            _colors.Remove(Common.getPiecePrefabNameByID(_changePieceList2[changeNum]));
                        }
                    }

                    obsColor = _colors[ToolsFunctions.GetRandom(0, _colors.Count)];
				}
				else
				{
				    
					// Without a reduce list, any kept kind can become obsColor.
					obsColor = _pieceList[ToolsFunctions.GetRandom(0, _pieceList.Count)];
				}
			}
			
			
			Debug.Log ("开始--------------------------------------");
			Debug.Log ("连续通关次数 = " + PlayerData.instance.ContinuousPassLevels+ " 连续失败次数 = "+ PlayerData.instance.ContinuousFailLevels);
			// Logs the inputs of the weighting: pass and fail streaks, player ability, and the N,
			// S1 and S2 values of the difficulty row.
			Debug.Log (" P = " + PlayerData.instance.PlayerAbility + " N = "+ TSingleton<TableDB>.Singleton.DifficultControl[GridManager.Instance ().getLevelConfig ().getIntLevelName ()].m_difficult_n + 
				" S1 = " + TSingleton<TableDB>.Singleton.DifficultControl[GridManager.Instance ().getLevelConfig ().getIntLevelName ()].m_difficult_s1 + 
				" S2 = " + _difficultLevel);
			for(int j=0;j<_pieceList.Count;j++){
				// Logs each kind's share in percent as weight over pool size; 450 of 650 logs
				// 69.2%.
				Debug.Log (_pieceList[j]+ "----------------" + (100f * _isColor [j] / m_colorsFull.Count).ToString ("f1") + "%");
			}
			Debug.Log ("结束--------------------------------------");
              
              _pieceDrop = new List<string>();
              // Shares the list object with m_colorsFull, so it holds the starting pool after
              // m_colorsFull is reassigned.
              _pieceDrop = m_colorsFull;

            // Sorted ascending so index 0 is the smallest color weight; at least one color kind
            // must have a positive weight, or List throws on index 0.
            _items.Sort();
			_MinPieceItem = _items[0];
			_baseMinPieceItem = _MinPieceItem;
              Debug.Log(_MinPieceItem);
		}
		
		/// <summary>
		/// Recomputes m_colorsFull mid-level from the base weights and the progress of up to three
		/// goals, then may queue a special piece. It needs a completed initConfig2 plus
		/// GridManager's target, hidden-piece and grid state, and at least one goal, because
		/// several averages divide by the goal count Num.
		/// </summary>
		public void initPieceDropInGame()
		{		
			// Starts from a fresh copy of the base weights every call, so adjustments never
			// compound across calls.
			_itemList = new List<int>(_baseItemList);
			_MinPieceItem = _baseMinPieceItem;
			List<string> _pieceList1 = new List<string>();
			List<int> _isColor1=new List<int>();
			
			int _difficultLevel =  TSingleton<TableDB>.Singleton.DifficultControl[GridManager.Instance().getLevelConfig().getIntLevelName()].m_difficult_s2; 
			// N threshold from GridManager; it decides whether negative lags are clamped to zero
			// and when reaching the weight floor sets IsIncDifficulty.
			int _m_difficult_n = GridManager.instance.DynamicChangeN1();
			                            
			// Builds _pieceList1 and _isColor1: the kept kinds named in the reduce list, with
			// their base weights, in _pieceList order; an ID listed twice gives the kind two
			// entries.
			for(int j=0;j<_itemList.Count;j++){ //遍历目标，替换棋子
				for (int changeNum=0; changeNum<_changePieceList.Count; changeNum++)
				{
					if (Common.getPiecePrefabNameByID(_changePieceList[changeNum]) == _pieceList[j])
					{	
						_pieceList1.Add(Common.getPiecePrefabNameByID(_changePieceList[changeNum]));
						_isColor1.Add(_itemList[j]);
					}
				}
			}
			
			bool _bIsChangeobs = false;
			bool _bIsPieceObs = false;
			IsIncDifficulty = false;
			GridManager gm = GridManager.Instance();
			// Scale from row 8 that turns progress fractions into lag points; with 100, a gap of
			// 0.2 becomes 20.
			int pieceRate = TSingleton<TableDB>.Singleton.LevelDifficultTable[8].m_Num;

			// Mathf.Log(value, base) is the logarithm of row 9 in base steps-left plus 2; row 9
			// equal to 100 with 8 steps left gives log base 10 of 100, which is 2. Negative lags
			// are multiplied by it.
			float bishu = Mathf.Log(TSingleton<TableDB>.Singleton.LevelDifficultTable[9].m_Num, gm.targetManager.getStep()+2);

			Debug.Log("对数： "+bishu + "      ==================");
			
			int A1 = 0;  //目标
			int A2 = 0;  //地物
			int A3 = 0;  //障碍
			
			// graA values hold the remaining units of each goal, averaged later to spot a nearly
			// finished level.
			int graA1 = 0;
			int graA2 = 0;
			int graA3 = 0;
			
			int Num = 0;
			
			// A0 over A4 is the fraction of steps used; 10 used of 20 gives 0.5.
			int A0 = gm.targetManager.StartStep - gm.targetManager.getStep();   //A0  代表已经走的步数
			int A4 = gm.targetManager.StartStep; //A4  代表步数
			
			// bigNum floors an unfinished color goal's weight as a share of the pool, bigNum2 caps
			// any one kind's share, and bigNum3 is the share under which a raised kind flags
			// IsIncDifficulty.
			float bigNum = TSingleton<TableDB>.Singleton.LevelDifficultTable[10].m_floatNum;
			float bigNum2 = TSingleton<TableDB>.Singleton.LevelDifficultTable[11].m_floatNum;
			float bigNum3 = TSingleton<TableDB>.Singleton.LevelDifficultTable[12].m_floatNum;
			
			// Abear and Atarget divide a goal's total into the per-layer and per-blocked-side
			// extras used by the remaining-work estimates.
			int Abear = TSingleton<TableDB>.Singleton.LevelDifficultTable[13].m_Num;
			int Atarget = TSingleton<TableDB>.Singleton.LevelDifficultTable[14].m_Num;
			
			
			
			// Color goals whose weight was raised, checked again at the end against bigNum3.
			List<string> _changedColors = new List<string>();
			
			// Set when any of the first three goals is "collect"; that blocks the queued special
			// piece at the end.
			int _collect = 0; //是否有收集目标
			
			
			// Per-bomb reductions from rows 15 to 18 for Little, Small, Middle and Large bombs,
			// with row 19 for those named bomb; each bomb on the board lowers every lag.
			int A0_1 = TSingleton<TableDB>.Singleton.LevelDifficultTable[15].m_Num;
			int A0_2 = TSingleton<TableDB>.Singleton.LevelDifficultTable[16].m_Num;
			int A0_3 = TSingleton<TableDB>.Singleton.LevelDifficultTable[17].m_Num;
			int A0_4 = TSingleton<TableDB>.Singleton.LevelDifficultTable[18].m_Num;
			
			
			
			int XstripedBomb = TSingleton<TableDB>.Singleton.LevelDifficultTable[19].m_Num;

			int littleNum = 0;
			int smallNum = 0;
			int middleNum = 0;
			int largeNum = 0;
			int bombNum = 0;
			

			// Counts bombs by exact, case-sensitive pieceColor strings.
			List<BasePiece> _changeBombPieceList = gm.GetAllBombPieceList();

			for(int i=0; i<_changeBombPieceList.Count; i++)
			{
				if(_changeBombPieceList[i].pieceColor ==  "Little")
					littleNum ++;
				
				if(_changeBombPieceList[i].pieceColor ==  "Small")
					smallNum ++;
				
				if(_changeBombPieceList[i].pieceColor ==  "Middle")
					middleNum ++;
				
				if(_changeBombPieceList[i].pieceColor ==  "Large")
					largeNum ++;

				if(_changeBombPieceList[i].pieceColor ==  "bomb")
					bombNum ++;
			}



			
			// Only the first three keys in the dictionary's enumeration order take the A1, A2 and
			// A3 branches; later keys are skipped but still add to Num, which lowers the averages.
			foreach (string key in gm.targetManager.targetsDic.Keys) 
			{
				if(Num==0){
					// Lag in points: used-step fraction minus goal-completion fraction, times
					// pieceRate. 10 of 20 steps, goal 3 of 10, pieceRate 100 give 50 - 30 = 20;
					// positive means the goal trails the steps spent.
					A1 = (int)(A0 * 1.0f / A4  * pieceRate - gm.targetManager.targetsDic[key].curVal*1.0f/gm.targetManager.targetsDic[key].targetVal * pieceRate);  //计算剩余所需步数

					graA1 = gm.targetManager.targetsDic[key].leftValue;

					if( key == "collect")
					{
						_collect = 1;
					}
					
					// Ice goals replace the lag with one based on hidden ice: the detailed
					// estimate runs near the end (fewer than 10 steps left or at most 20% of the
					// ice left) with more than one ice piece; otherwise the plain fraction of ice
					// cleared is used.
					if (key == "bear")
					{
						bool _bIsIceCounted = false;
						if (gm.targetManager.getStep() < 10 || (float)gm.hiddenManager.icePiece.Count/(float)gm.hiddenManager.iceCount <= 0.2f)
						{
							if (gm.hiddenManager.icePiece.Count > 1)
							{
								
								
								float _ice = gm.hiddenManager.iceCount*1.0f/Abear;   //冰每层占比
								float _ice1 = gm.hiddenManager.iceCount*1.0f/Atarget;  //冰不能够直接消除的会产生周围的冰块，这里考虑最坏情况
								
								float _bear = 0.0f;
								
								for (int i=0; i<gm.hiddenManager.icePiece.Count; i++)   //计算视野范围内冰的总生命
								{
									// Each ice piece counts 1 plus (hp-1) times iceCount/Abear;
									// with iceCount 20 and Abear 10, a piece with hp 3 counts 1 +
									// 2*2 = 5.
									_bear = _bear + 1.0f + (gm.hiddenManager.icePiece[i].hp-1)*_ice;
									for (int j=0; j<4;j++){ //周围4个方向.
										Point p = Constants.direction_offset[j] + new Point(gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y);//3,3冰块的方向
										
										// Every side of the piece that leads off the valid board
										// adds iceCount/Atarget more.
										if (!gm.getLevelConfig().isValid(p.x, p.y))
										{
											_bear = _bear + _ice1;
										}
									}
									
									// A non-moving obstacle on top of the ice adds its hp times
									// the per-layer amount.
									if(gm.m_grids[gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y].getHighestPiece()!= null && 
										gm.m_grids[gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y].getHighestPiece().isObstacle && 
										Common.isObstacle_NoMoveName(gm.m_grids[gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y].getHighestPiece().name))
									{
										_bear += gm.m_grids[gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y].getHighestPiece().hp*_ice;
									}
								}
								
								Debug.Log(key + " 数量： "+_bear);
								
								// _bear stands in for uncleared ice, so the cleared fraction is
								// (iceCount - _bear)/iceCount; since the extras can push _bear
								// past iceCount, this fraction can go negative and raise the lag.
								A1 = (int)(A0 * 1.0f /A4*pieceRate - (gm.hiddenManager.iceCount-_bear)/gm.hiddenManager.iceCount * pieceRate);
								graA1 = (int)_bear;
								_bIsIceCounted = true;
							}
						}
						if (!_bIsIceCounted)
						{
							// Plain form: cleared fraction is (iceCount - pieces left)/iceCount;
							// 20 ice with 5 left gives 0.75.
							A1 = (int)(A0 * 1.0f /A4*pieceRate - (gm.hiddenManager.iceCount - gm.hiddenManager.icePiece.Count)*1.0f/gm.hiddenManager.iceCount * pieceRate);
							graA1 = gm.hiddenManager.icePiece.Count;
						}
					}
					
					// Bottom-layer goals use the same near-end test on the goal's own left and
					// target values and need more than one unit left.
					if (Common.isObstacle_BottomPiece(key))
					{
						if (gm.targetManager.getStep() < 10 || (float)gm.targetManager.targetsDic[key].leftValue/(float)gm.targetManager.targetsDic[key].targetVal <= 0.2f)
						{
							if (gm.targetManager.targetsDic[key].leftValue > 1)
							{
								float _bottom = gm.targetManager.targetsDic [key].targetVal*1.0f/Abear;   //冰每层占比
								float _bottom1 = gm.targetManager.targetsDic [key].targetVal*1.0f/Atarget;  //冰不能够直接消除的会产生周围的冰块，这里考虑最坏情况
								
								float _bear = 0.0f;
								// For "stream", remaining work is each valid cell in the 12 by 9
								// scan that still has no bottom piece, one per cell, plus the
								// blocked-side and obstacle extras.
								if (key == "stream")
								{
									for(int _ix=0;_ix<12;_ix++){
										for(int _iy=0;_iy<9;_iy++){
											if(gm.m_grids[_ix,_iy].bottomPiece==null && gm.getLevelConfig().isValid(_ix,_iy))
											{
												_bear ++;
												for (int j=0; j<4;j++){ //周围4个方向.
													Point p = Constants.direction_offset[j] + new Point(gm.m_grids[_ix,_iy].x, gm.m_grids[_ix,_iy].y);//3,3冰块的方向
													
													if (!gm.getLevelConfig().isValid(p.x, p.y))
													{
														_bear = _bear + _bottom1;
													}
												}
												
												if(gm.m_grids[_ix, _iy].getHighestPiece()!= null && 
													gm.m_grids[_ix, _iy].getHighestPiece().isObstacle && 
													Common.isObstacle_NoMoveName(gm.m_grids[_ix, _iy].getHighestPiece().name))
												{
													_bear += gm.m_grids[_ix, _iy].getHighestPiece().hp*_bottom;
												}
											}
										}
									}
								}
								else
								{
									// Other bottom goals count each bottom piece as 1 plus (hp-1)
									// times targetVal/Abear, plus the same extras.
									for(int _ix=0;_ix<12;_ix++){
										for(int _iy=0;_iy<9;_iy++){
											if(gm.m_grids[_ix,_iy].bottomPiece!=null)
											{
												_bear = _bear + 1.0f + (gm.m_grids[_ix,_iy].bottomPiece.hp-1)*_bottom;
												for (int j=0; j<4;j++){ //周围4个方向.
													Point p = Constants.direction_offset[j] + new Point(gm.m_grids[_ix,_iy].bottomPiece.x, gm.m_grids[_ix,_iy].bottomPiece.y);//3,3冰块的方向
													
													if (!gm.getLevelConfig().isValid(p.x, p.y))
													{
														_bear = _bear + _bottom1;
													}
												}
												
												if(gm.m_grids[_ix, _iy].getHighestPiece()!= null && 
													gm.m_grids[_ix, _iy].getHighestPiece().isObstacle && 
													Common.isObstacle_NoMoveName(gm.m_grids[_ix, _iy].getHighestPiece().name))
												{
													_bear += gm.m_grids[_ix, _iy].getHighestPiece().hp*_bottom;
												}
											}
										}
									}
								}
								
								Debug.Log(key + " 数量： "+_bear);
								
								// Same lag formula as for ice, with targetVal in place of
								// iceCount.
								A1 = (int)(A0 * 1.0f / A4*pieceRate - (gm.targetManager.targetsDic [key].targetVal-_bear)/gm.targetManager.targetsDic [key].targetVal * pieceRate);
								graA1 = (int)_bear;
							}
						}
					}                                                                                                                                                                                           
					
					// Middle-layer goals count only middle pieces that are non-moving obstacles,
					// and a non-moving obstacle top piece over one adds its hp times the layer
					// amount; the lag changes only when something was counted.
					if (Common.isObstacle_MiddlePiece(key))
					{
						if (gm.targetManager.getStep() < 10 || (float)gm.targetManager.targetsDic[key].leftValue/(float)gm.targetManager.targetsDic[key].targetVal <= 0.2f)
						{
							if (gm.targetManager.targetsDic[key].leftValue > 1)
							{
								float _middle = gm.targetManager.targetsDic [key].targetVal*1.0f/Abear;   //冰每层占比
								float _middle1 = gm.targetManager.targetsDic [key].targetVal*1.0f/Atarget;  //冰不能够直接消除的会产生周围的冰块，这里考虑最坏情况
								
								float _bear = 0.0f;
								
								for(int _ix=0;_ix<12;_ix++){
									for(int _iy=0;_iy<9;_iy++){
										if(gm.m_grids[_ix,_iy].middlePiece!=null && Common.isObstacle_NoMoveName(gm.m_grids[_ix,_iy].middlePiece.name))
										{
											_bear = _bear + 1.0f + (gm.m_grids[_ix,_iy].middlePiece.hp-1)*_middle;
											for (int j=0; j<4;j++){ //周围4个方向.
												Point p = Constants.direction_offset[j] + new Point(gm.m_grids[_ix,_iy].middlePiece.x, gm.m_grids[_ix,_iy].middlePiece.y);//3,3冰块的方向
												
												if (!gm.getLevelConfig().isValid(p.x, p.y))
												{
													_bear = _bear + _middle1;
												}
											}
											
											if(gm.m_grids[_ix, _iy].topPiece != null && 
												gm.m_grids[_ix, _iy].topPiece.isObstacle && 
												Common.isObstacle_NoMoveName(gm.m_grids[_ix, _iy].topPiece.name))
											{
												_bear += gm.m_grids[_ix, _iy].topPiece.hp*_middle;
											}
										}
									}
								}
								
								Debug.Log(key + " 数量： "+_bear);
								if (_bear>0.0f)
								{
									A1 = (int)(A0 * 1.0f / A4*pieceRate - (gm.targetManager.targetsDic [key].targetVal-_bear)/gm.targetManager.targetsDic [key].targetVal * pieceRate);
									graA1 = (int)_bear;
								}
							}
						}
					}
					
					// Top-layer goals count non-moving obstacle top pieces with layer and
					// blocked-side extras but no covering piece; the lag again changes only when
					// _bear is above zero.
					if( Common.isObstacle_TopPiece(key))
					{
						if (gm.targetManager.getStep() < 10 || (float)gm.targetManager.targetsDic[key].leftValue/(float)gm.targetManager.targetsDic[key].targetVal <= 0.2f)
						{
							if (gm.targetManager.targetsDic[key].leftValue > 1)
							{
								float _top = gm.targetManager.targetsDic [key].targetVal*1.0f/Abear;   //冰每层占比
								float _top1 = gm.targetManager.targetsDic [key].targetVal*1.0f/Atarget;  //冰不能够直接消除的会产生周围的冰块，这里考虑最坏情况
								
								float _bear = 0.0f;
								
								for(int _ix=0;_ix<12;_ix++){
									for(int _iy=0;_iy<9;_iy++){
										if(gm.m_grids[_ix,_iy].topPiece!=null && Common.isObstacle_NoMoveName(gm.m_grids[_ix,_iy].topPiece.name))
										{
											_bear = _bear + 1.0f + (gm.m_grids[_ix,_iy].topPiece.hp-1)*_top;
											for (int j=0; j<4;j++){ //周围4个方向.
												Point p = Constants.direction_offset[j] + new Point(gm.m_grids[_ix,_iy].topPiece.x, gm.m_grids[_ix,_iy].topPiece.y);//3,3冰块的方向
												
												if (!gm.getLevelConfig().isValid(p.x, p.y))
												{
													_bear = _bear + _top1;
												}
											}
										}
									}
								}
								
								Debug.Log(key + " 数量： "+_bear);
								if (_bear>0.0f)
								{
									A1 = (int)(A0 * 1.0f / A4*pieceRate - (gm.targetManager.targetsDic [key].targetVal-_bear)/gm.targetManager.targetsDic [key].targetVal * pieceRate);
									graA1 = (int)_bear;
								}
							}
						}
					}
					
					// A goal ahead of schedule gives a negative lag, scaled by bishu; -10 with
					// bishu 2 becomes -20.
					if (A1 < 0)  //隐藏目标的 用多出来的步数A3
					{
						A1 = (int)(A1 * bishu);
					}

                    Debug.Log("A1： "+A1 + "  炸弹改变难度前=================");

                    // Each bomb on the board subtracts its table amount; with 2 Small bombs worth
                    // 5 each, a lag of 20 drops to 10.
                    A1 = A1 - A0_1 * littleNum - A0_2 * smallNum - A0_3 * middleNum - A0_4 * largeNum - XstripedBomb * bombNum;

                    Debug.Log("A1： " + A1 + "  炸弹改变难度后=================");

                    // Negative lag is clamped to zero when N is zero, when the fail streak has
                    // reached N, or for levels up to 20; otherwise it stays negative and can
                    // shrink weights below base.
                    if (_m_difficult_n == 0 || PlayerData.instance.ContinuousFailLevels >= _m_difficult_n || GridManager.Instance().getLevelConfig().getIntLevelName() <= 20)
					{
						if (A1 < 0)
						{
							A1 = 0;						
						}
					}

                    Debug.Log("A1： " + A1 + "  最终=================");
					
					// Per-goal weight changes happen only on levels that allow changing normal
					// pieces; other levels get the averaged change after the loop.
					if (GridManager.Instance().getLevelConfig().IsChangeNormalPiece) //删除地物
					{
						// A color goal adjusts its own entry in _isColor1: a finished goal drops
						// to the _MinPieceItem floor, an unfinished one is scaled by 1 + A1/S2 but
						// kept at least bigNum of the pool; weight 300, A1 20, S2 40 give 450.
						if (Common.isStringAColor(key ))
						{		
							for(int i=0;i<_pieceList1.Count;i++){ //遍历目标，替换棋子
                                if (_pieceList1[i] == key)
                                {
                                    // _bIsChangeobs records whether the last matched color goal
                                    // was finished; the obsColor step of this and later goals
                                    // reads it.
                                    if (gm.targetManager.targetsDic[key].finish)
									{				
									    _isColor1[i] = _MinPieceItem;

										_bIsChangeobs = true;
									}
									else
									{
										// Pool size here is m_colorsFull as it stood before this
										// call rebuilds it.
										if (_difficultLevel != 0) _isColor1[i] = Mathf.Max((int)(m_colorsFull.Count * bigNum), (int)(_isColor1[i] * (1 + A1 * 1.0f / _difficultLevel))); 

										_bIsChangeobs = false;
										_changedColors.Add (_pieceList1[i]);
									}
								}
							}	
						
				          }
				          
				          // An unfinished non-color goal scales the first obsColor entry by 1 +
				          // A1/S2, floored at _MinPieceItem; _bIsPieceObs limits this to once per
				          // call across all goals.
				          if (!Common.isStringAColor(key ))
				          {
				          	if (gm.targetManager.targetsDic[key].finish){}
				          	else
				          	{
				          		for(int i=0; _difficultLevel != 0 && i<_pieceList.Count;i++){ //遍历目标，替换棋子
				          			if (_pieceList[i] == obsColor && _bIsPieceObs == false)
				          			{
				          				_bIsPieceObs = true;
				          				int _obsItem = (int)(_itemList[i] * (1 + A1*1.0f/_difficultLevel));
				          				_itemList[i] = Mathf.Max(_MinPieceItem, _obsItem);
				          				
				          				// Reaching the floor flags IsIncDifficulty only if a color
				          				// goal handled earlier was finished and the fail streak is
				          				// at most N.
				          				if (_obsItem <= _MinPieceItem 
				          				    && _bIsChangeobs && PlayerData.instance.ContinuousFailLevels <= _m_difficult_n
				          				    )
				          				{
				          					IsIncDifficulty = true;
				          				}
				          			}
				          		}
				          	}
				          }
					} 
				}
				else if (Num == 1)  //棋子种类
				{
					// Second goal: the same steps as the first, writing A2 and graA2.
					A2 = (int)(A0 * 1.0f  / A4 * pieceRate - gm.targetManager.targetsDic[key].curVal * 1.0f / gm.targetManager.targetsDic[key].targetVal * pieceRate);	
					graA2 = gm.targetManager.targetsDic[key].leftValue;
				
					
					if( key == "collect")
					{
						_collect = 1;
					}
					
					if (key == "bear")
					{
						bool _bIsIceCounted = false;
						if (gm.targetManager.getStep() < 10 || (float)gm.hiddenManager.icePiece.Count/(float)gm.hiddenManager.iceCount <= 0.2f)
						{
							if (gm.hiddenManager.icePiece.Count > 1)
							{
								
								float _ice = gm.hiddenManager.iceCount*1.0f/Abear;   //冰每层占比
								float _ice1 = gm.hiddenManager.iceCount*1.0f/Atarget;  //冰不能够直接消除的会产生周围的冰块，这里考虑最坏情况
								
								float _bear = 0.0f;
								
								for (int i=0; i<gm.hiddenManager.icePiece.Count; i++)   //计算视野范围内冰的总生命
								{
									_bear = _bear + 1.0f + (gm.hiddenManager.icePiece[i].hp-1)*_ice;
									for (int j=0; j<4;j++){ //周围4个方向.
										Point p = Constants.direction_offset[j] + new Point(gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y);//3,3冰块的方向
										
										if (!gm.getLevelConfig().isValid(p.x, p.y))
										{
											_bear = _bear + _ice1;
										}
									}
									
									if(gm.m_grids[gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y].getHighestPiece()!= null && 
										gm.m_grids[gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y].getHighestPiece().isObstacle && 
										Common.isObstacle_NoMoveName(gm.m_grids[gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y].getHighestPiece().name))
									{
										_bear += gm.m_grids[gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y].getHighestPiece().hp*_ice;
									}
								}
								
								Debug.Log(key + " 数量： "+_bear);

								A2 = (int)(A0 * 1.0f /A4*pieceRate - (gm.hiddenManager.iceCount-_bear)/gm.hiddenManager.iceCount * pieceRate);
								graA2 = (int)_bear;
								_bIsIceCounted = true;
							}
						}
						if (!_bIsIceCounted)
						{
							A2 = (int)(A0 * 1.0f /A4*pieceRate - (gm.hiddenManager.iceCount - gm.hiddenManager.icePiece.Count)*1.0f/gm.hiddenManager.iceCount * pieceRate);
							graA2 = gm.hiddenManager.icePiece.Count;
						}

					}
					
					if (Common.isObstacle_BottomPiece(key))
					{
						if (gm.targetManager.getStep() < 10 || (float)gm.targetManager.targetsDic[key].leftValue/(float)gm.targetManager.targetsDic[key].targetVal <= 0.2f)
						{
							if (gm.targetManager.targetsDic[key].leftValue > 1)
							{
								float _bottom = gm.targetManager.targetsDic [key].targetVal*1.0f/Abear;   //冰每层占比
								float _bottom1 = gm.targetManager.targetsDic [key].targetVal*1.0f/Atarget;  //冰不能够直接消除的会产生周围的冰块，这里考虑最坏情况
								
								float _bear = 0.0f;
								if (key == "stream")
								{
									for(int _ix=0;_ix<12;_ix++){
										for(int _iy=0;_iy<9;_iy++){
											if(gm.m_grids[_ix,_iy].bottomPiece==null && gm.getLevelConfig().isValid(_ix,_iy))
											{
												_bear ++;
												for (int j=0; j<4;j++){ //周围4个方向.
													Point p = Constants.direction_offset[j] + new Point(gm.m_grids[_ix,_iy].x, gm.m_grids[_ix,_iy].y);//3,3冰块的方向
													
													if (!gm.getLevelConfig().isValid(p.x, p.y))
													{
														_bear = _bear + _bottom1;
													}
												}
												
												if(gm.m_grids[_ix, _iy].getHighestPiece()!= null && 
													gm.m_grids[_ix, _iy].getHighestPiece().isObstacle && 
													Common.isObstacle_NoMoveName(gm.m_grids[_ix, _iy].getHighestPiece().name))
												{
													_bear += gm.m_grids[_ix, _iy].getHighestPiece().hp*_bottom;
												}
											}
										}
									}
								}
								else
								{
									for(int _ix=0;_ix<12;_ix++){
										for(int _iy=0;_iy<9;_iy++){
											if(gm.m_grids[_ix,_iy].bottomPiece!=null)
											{
												_bear = _bear + 1.0f + (gm.m_grids[_ix,_iy].bottomPiece.hp-1)*_bottom;
												for (int j=0; j<4;j++){ //周围4个方向.
													Point p = Constants.direction_offset[j] + new Point(gm.m_grids[_ix,_iy].bottomPiece.x, gm.m_grids[_ix,_iy].bottomPiece.y);//3,3冰块的方向
													
													if (!gm.getLevelConfig().isValid(p.x, p.y))
													{
														_bear = _bear + _bottom1;
													}
												}
												
												if(gm.m_grids[_ix, _iy].getHighestPiece()!= null && 
													gm.m_grids[_ix, _iy].getHighestPiece().isObstacle && 
													Common.isObstacle_NoMoveName(gm.m_grids[_ix, _iy].getHighestPiece().name))
												{
													_bear += gm.m_grids[_ix, _iy].getHighestPiece().hp*_bottom;
												}
											}
										}
									}
								}
								
								Debug.Log(key + " 数量： "+_bear);
								
								A2 = (int)(A0 * 1.0f / A4*pieceRate - (gm.targetManager.targetsDic [key].targetVal-_bear)/gm.targetManager.targetsDic [key].targetVal * pieceRate);
								graA2 = (int)_bear;
							}
						}
					}
					
					if (Common.isObstacle_MiddlePiece(key))
					{
						if (gm.targetManager.getStep() < 10 || (float)gm.targetManager.targetsDic[key].leftValue/(float)gm.targetManager.targetsDic[key].targetVal <= 0.2f)
						{
							if (gm.targetManager.targetsDic[key].leftValue > 1)
							{
								float _middle = gm.targetManager.targetsDic [key].targetVal*1.0f/Abear;   //冰每层占比
								float _middle1 = gm.targetManager.targetsDic [key].targetVal*1.0f/Atarget;  //冰不能够直接消除的会产生周围的冰块，这里考虑最坏情况
								
								float _bear = 0.0f;
								
								for(int _ix=0;_ix<12;_ix++){
									for(int _iy=0;_iy<9;_iy++){
										if(gm.m_grids[_ix,_iy].middlePiece!=null && Common.isObstacle_NoMoveName(gm.m_grids[_ix,_iy].middlePiece.name))
										{
											_bear = _bear + 1.0f + (gm.m_grids[_ix,_iy].middlePiece.hp-1)*_middle;
											for (int j=0; j<4;j++){ //周围4个方向.
												Point p = Constants.direction_offset[j] + new Point(gm.m_grids[_ix,_iy].middlePiece.x, gm.m_grids[_ix,_iy].middlePiece.y);//3,3冰块的方向
												
												if (!gm.getLevelConfig().isValid(p.x, p.y))
												{
													_bear = _bear + _middle1;
												}
											}
											
											if(gm.m_grids[_ix, _iy].topPiece != null && 
												gm.m_grids[_ix, _iy].topPiece.isObstacle && 
												Common.isObstacle_NoMoveName(gm.m_grids[_ix, _iy].topPiece.name))
											{
												_bear += gm.m_grids[_ix, _iy].topPiece.hp*_middle;
											}
										}
									}
								}
								
								Debug.Log(key + " 数量： "+_bear);
								if (_bear>0.0f)
								{
									A2 = (int)(A0 * 1.0f / A4*pieceRate - (gm.targetManager.targetsDic [key].targetVal-_bear)/gm.targetManager.targetsDic [key].targetVal * pieceRate);
									graA2 = (int)_bear;
								}
							}
						}
					}
					
					if( Common.isObstacle_TopPiece(key))
					{
						if (gm.targetManager.getStep() < 10 || (float)gm.targetManager.targetsDic[key].leftValue/(float)gm.targetManager.targetsDic[key].targetVal <= 0.2f)
						{
							if (gm.targetManager.targetsDic[key].leftValue > 1)
							{
								float _top = gm.targetManager.targetsDic [key].targetVal*1.0f/Abear;   //冰每层占比
								float _top1 = gm.targetManager.targetsDic [key].targetVal*1.0f/Atarget;  //冰不能够直接消除的会产生周围的冰块，这里考虑最坏情况
								
								float _bear = 0.0f;
								
								for(int _ix=0;_ix<12;_ix++){
									for(int _iy=0;_iy<9;_iy++){
										if(gm.m_grids[_ix,_iy].topPiece!=null && Common.isObstacle_NoMoveName(gm.m_grids[_ix,_iy].topPiece.name))
										{
											_bear = _bear + 1.0f + (gm.m_grids[_ix,_iy].topPiece.hp-1)*_top;
											for (int j=0; j<4;j++){ //周围4个方向.
												Point p = Constants.direction_offset[j] + new Point(gm.m_grids[_ix,_iy].topPiece.x, gm.m_grids[_ix,_iy].topPiece.y);//3,3冰块的方向
												
												if (!gm.getLevelConfig().isValid(p.x, p.y))
												{
													_bear = _bear + _top1;
												}
											}
										}
									}
								}
								
								Debug.Log(key + " 数量： "+_bear);
								if (_bear>0.0f)
								{
									A2 = (int)(A0 * 1.0f / A4*pieceRate - (gm.targetManager.targetsDic [key].targetVal-_bear)/gm.targetManager.targetsDic [key].targetVal * pieceRate);
									graA2 = (int)_bear;
								}
							}
						}
					}
					
					if (A2 < 0)  //隐藏目标的 用多出来的步数A3
					{
						A2 = (int)(A2 * bishu);
					}



                        Debug.Log("A2： " + A2 + "  炸弹改变难度前=================");

                        // Same bomb reduction and clamping as for A1.
                        A2 = A2 - A0_1 * littleNum - A0_2 * smallNum - A0_3 * middleNum - A0_4 * largeNum - XstripedBomb * bombNum;

                        Debug.Log("A2： " + A2 + "  炸弹改变难度后=================");

                      if (_m_difficult_n == 0 || PlayerData.instance.ContinuousFailLevels >= _m_difficult_n || GridManager.Instance().getLevelConfig().getIntLevelName() <= 20)
					{
						if (A2 < 0)
						{
							A2 = 0;						
						}	
					}


                        Debug.Log("A2： " + A2 + "  最终=================");
					
					if (GridManager.Instance().getLevelConfig().IsChangeNormalPiece) //删除地物
					{
						if (Common.isStringAColor(key ))
						{					
							for(int i=0;i<_pieceList1.Count;i++){ //遍历目标，替换棋子
								if (_pieceList1[i] == key)
								{
									if (gm.targetManager.targetsDic[key].finish)
									{	
									    _isColor1[i] = _MinPieceItem;

										_bIsChangeobs = true;
									}
									else
									{
										// Same color-goal scaling as for the first goal, using A2.
										if (_difficultLevel != 0) _isColor1[i] = Mathf.Max((int)(m_colorsFull.Count * bigNum), (int)(_isColor1[i] * (1 + A2 * 1.0f / _difficultLevel))); 

										_bIsChangeobs = false;
										_changedColors.Add (_pieceList1[i]);
									}
								}
							}
				          }

				          if (!Common.isStringAColor(key ))
				          {
				          	if (gm.targetManager.targetsDic[key].finish){}
				          	else
				          	{
				          		for(int i=0; _difficultLevel != 0 && i<_pieceList.Count;i++){ //遍历目标，替换棋子
				          			if (_pieceList[i] == obsColor && _bIsPieceObs == false)
				          			{
				          				_bIsPieceObs = true;
				          				// Same obsColor scaling, skipped if an earlier goal
				          				// already scaled it in this call.
				          				int _obsItem = (int)(_itemList[i] * (1 + A2*1.0f/_difficultLevel));
				          				_itemList[i] = Mathf.Max(_MinPieceItem, _obsItem);
				          				
				          				if (_obsItem <= _MinPieceItem 
				          				    && _bIsChangeobs && PlayerData.instance.ContinuousFailLevels <= _m_difficult_n
				          				    )
				          				{
				          					IsIncDifficulty = true;
				          				}
				          			}
				          		}
				          	}
				          }
						
					} 
				}
				
				else if(Num == 2)
				{
					// Third goal: the same steps again, writing A3 and graA3.
					A3 = (int)(A0 * 1.0f  / A4 *pieceRate - gm.targetManager.targetsDic[key].curVal * 1.0f / gm.targetManager.targetsDic[key].targetVal * pieceRate);	
					graA3 = gm.targetManager.targetsDic[key].leftValue;
				
					
					if( key == "collect")
					{
						_collect = 1;
					}
					
					if (key == "bear")
					{
						bool _bIsIceCounted = false;
						if (gm.targetManager.getStep() < 10 || (float)gm.hiddenManager.icePiece.Count/(float)gm.hiddenManager.iceCount <= 0.2f)
						{
							if (gm.hiddenManager.icePiece.Count > 1)
							{
								
								float _ice = gm.hiddenManager.iceCount*1.0f/Abear;   //冰每层占比
								float _ice1 = gm.hiddenManager.iceCount*1.0f/Atarget;  //冰不能够直接消除的会产生周围的冰块，这里考虑最坏情况
								
								float _bear = 0.0f;
								
								for (int i=0; i<gm.hiddenManager.icePiece.Count; i++)   //计算视野范围内冰的总生命
								{
									_bear = _bear + 1.0f + (gm.hiddenManager.icePiece[i].hp-1)*_ice;
									for (int j=0; j<4;j++){ //周围4个方向.
										Point p = Constants.direction_offset[j] + new Point(gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y);//3,3冰块的方向
										
										if (!gm.getLevelConfig().isValid(p.x, p.y))
										{
											_bear = _bear + _ice1;
										}
									}
									
									if(gm.m_grids[gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y].getHighestPiece()!= null && 
										gm.m_grids[gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y].getHighestPiece().isObstacle && 
										Common.isObstacle_NoMoveName(gm.m_grids[gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y].getHighestPiece().name))
									{
										_bear += gm.m_grids[gm.hiddenManager.icePiece[i].x, gm.hiddenManager.icePiece[i].y].getHighestPiece().hp*_ice;
									}
								}
								
								Debug.Log(key + " 数量： "+_bear);

								A3 = (int)(A0 * 1.0f /A4*pieceRate - (gm.hiddenManager.iceCount-_bear)/gm.hiddenManager.iceCount * pieceRate);
								graA3 = (int)_bear;
								_bIsIceCounted = true;
							}
						}
						if (!_bIsIceCounted)
						{
							A3 = (int)(A0 * 1.0f /A4*pieceRate - (gm.hiddenManager.iceCount - gm.hiddenManager.icePiece.Count)*1.0f/gm.hiddenManager.iceCount * pieceRate);
							graA3 = gm.hiddenManager.icePiece.Count;
						}
					}
					
					if (Common.isObstacle_BottomPiece(key))
					{
						if (gm.targetManager.getStep() < 10 || (float)gm.targetManager.targetsDic[key].leftValue/(float)gm.targetManager.targetsDic[key].targetVal <= 0.2f)
						{
							if (gm.targetManager.targetsDic[key].leftValue > 1)
							{
								float _bottom = gm.targetManager.targetsDic [key].targetVal*1.0f/Abear;   //冰每层占比
								float _bottom1 = gm.targetManager.targetsDic [key].targetVal*1.0f/Atarget;  //冰不能够直接消除的会产生周围的冰块，这里考虑最坏情况
								
								float _bear = 0.0f;
								if (key == "stream")
								{
									for(int _ix=0;_ix<12;_ix++){
										for(int _iy=0;_iy<9;_iy++){
											if(gm.m_grids[_ix,_iy].bottomPiece==null && gm.getLevelConfig().isValid(_ix,_iy))
											{
												_bear ++;
												for (int j=0; j<4;j++){ //周围4个方向.
													Point p = Constants.direction_offset[j] + new Point(gm.m_grids[_ix,_iy].x, gm.m_grids[_ix,_iy].y);//3,3冰块的方向
													
													if (!gm.getLevelConfig().isValid(p.x, p.y))
													{
														_bear = _bear + _bottom1;
													}
												}
												
												if(gm.m_grids[_ix, _iy].getHighestPiece()!= null && 
													gm.m_grids[_ix, _iy].getHighestPiece().isObstacle && 
													Common.isObstacle_NoMoveName(gm.m_grids[_ix, _iy].getHighestPiece().name))
												{
													_bear += gm.m_grids[_ix, _iy].getHighestPiece().hp*_bottom;
												}
											}
										}
									}
								}
								else
								{
									for(int _ix=0;_ix<12;_ix++){
										for(int _iy=0;_iy<9;_iy++){
											if(gm.m_grids[_ix,_iy].bottomPiece!=null)
											{
												_bear = _bear + 1.0f + (gm.m_grids[_ix,_iy].bottomPiece.hp-1)*_bottom;
												for (int j=0; j<4;j++){ //周围4个方向.
													Point p = Constants.direction_offset[j] + new Point(gm.m_grids[_ix,_iy].bottomPiece.x, gm.m_grids[_ix,_iy].bottomPiece.y);//3,3冰块的方向
													
													if (!gm.getLevelConfig().isValid(p.x, p.y))
													{
														_bear = _bear + _bottom1;
													}
												}
												
												if(gm.m_grids[_ix, _iy].getHighestPiece()!= null && 
													gm.m_grids[_ix, _iy].getHighestPiece().isObstacle && 
													Common.isObstacle_NoMoveName(gm.m_grids[_ix, _iy].getHighestPiece().name))
												{
													_bear += gm.m_grids[_ix, _iy].getHighestPiece().hp*_bottom;
												}
											}
										}
									}
								}
								
								Debug.Log(key + " 数量： "+_bear);
								
								A3 = (int)(A0 * 1.0f / A4*pieceRate - (gm.targetManager.targetsDic [key].targetVal-_bear)/gm.targetManager.targetsDic [key].targetVal * pieceRate);
								graA3 = (int)_bear;
							}
						}
					}
					
					if (Common.isObstacle_MiddlePiece(key))
					{
						if (gm.targetManager.getStep() < 10 || (float)gm.targetManager.targetsDic[key].leftValue/(float)gm.targetManager.targetsDic[key].targetVal <= 0.2f)
						{
							if (gm.targetManager.targetsDic[key].leftValue > 1)
							{
								float _middle = gm.targetManager.targetsDic [key].targetVal*1.0f/Abear;   //冰每层占比
								float _middle1 = gm.targetManager.targetsDic [key].targetVal*1.0f/Atarget;  //冰不能够直接消除的会产生周围的冰块，这里考虑最坏情况
								
								float _bear = 0.0f;
								
								for(int _ix=0;_ix<12;_ix++){
									for(int _iy=0;_iy<9;_iy++){
										if(gm.m_grids[_ix,_iy].middlePiece!=null && Common.isObstacle_NoMoveName(gm.m_grids[_ix,_iy].middlePiece.name))
										{
											_bear = _bear + 1.0f + (gm.m_grids[_ix,_iy].middlePiece.hp-1)*_middle;
											for (int j=0; j<4;j++){ //周围4个方向.
												Point p = Constants.direction_offset[j] + new Point(gm.m_grids[_ix,_iy].middlePiece.x, gm.m_grids[_ix,_iy].middlePiece.y);//3,3冰块的方向
												
												if (!gm.getLevelConfig().isValid(p.x, p.y))
												{
													_bear = _bear + _middle1;
												}
											}
											
											if(gm.m_grids[_ix, _iy].topPiece != null && 
												gm.m_grids[_ix, _iy].topPiece.isObstacle && 
												Common.isObstacle_NoMoveName(gm.m_grids[_ix, _iy].topPiece.name))
											{
												_bear += gm.m_grids[_ix, _iy].topPiece.hp*_middle;
											}
										}
									}
								}
								
								Debug.Log(key + " 数量： "+_bear);
								if (_bear > 0.0f)
								{
									A3 = (int)(A0 * 1.0f / A4*pieceRate - (gm.targetManager.targetsDic [key].targetVal-_bear)/gm.targetManager.targetsDic [key].targetVal * pieceRate);
									graA3 = (int)_bear;
								}
							}
						}
					}
					
					if( Common.isObstacle_TopPiece(key))
					{
						if (gm.targetManager.getStep() < 10 || (float)gm.targetManager.targetsDic[key].leftValue/(float)gm.targetManager.targetsDic[key].targetVal <= 0.2f)
						{
							if (gm.targetManager.targetsDic[key].leftValue > 1)
							{
								float _top = gm.targetManager.targetsDic [key].targetVal*1.0f/Abear;   //冰每层占比
								float _top1 = gm.targetManager.targetsDic [key].targetVal*1.0f/Atarget;  //冰不能够直接消除的会产生周围的冰块，这里考虑最坏情况
								
								float _bear = 0.0f;
								
								for(int _ix=0;_ix<12;_ix++){
									for(int _iy=0;_iy<9;_iy++){
										if(gm.m_grids[_ix,_iy].topPiece!=null && Common.isObstacle_NoMoveName(gm.m_grids[_ix,_iy].topPiece.name))
										{
											_bear = _bear + 1.0f + (gm.m_grids[_ix,_iy].topPiece.hp-1)*_top;
											for (int j=0; j<4;j++){ //周围4个方向.
												Point p = Constants.direction_offset[j] + new Point(gm.m_grids[_ix,_iy].topPiece.x, gm.m_grids[_ix,_iy].topPiece.y);//3,3冰块的方向
												
												if (!gm.getLevelConfig().isValid(p.x, p.y))
												{
													_bear = _bear + _top1;
												}
											}
										}
									}
								}
								
								Debug.Log(key + " 数量： "+_bear);
								if (_bear > 0.0f)
								{
									A3 = (int)(A0 * 1.0f / A4*pieceRate - (gm.targetManager.targetsDic [key].targetVal-_bear)/gm.targetManager.targetsDic [key].targetVal * pieceRate);
									graA3 = (int)_bear;
								}
							}
						}
					}
					
					if (A3 < 0)  //隐藏目标的 用多出来的步数A3
					{
						A3 = (int)(A3 * bishu);
					}

                        Debug.Log("A3： " + A3 + "  炸弹改变难度前=================");

                        // Same bomb reduction and clamping as for A1.
                        A3 = A3 - A0_1 * littleNum - A0_2 * smallNum - A0_3 * middleNum - A0_4 * largeNum - XstripedBomb * bombNum;

                        Debug.Log("A3： " + A3 + "  炸弹改变难度后=================");

                     if (_m_difficult_n == 0 || PlayerData.instance.ContinuousFailLevels >= _m_difficult_n || GridManager.Instance().getLevelConfig().getIntLevelName() <= 20)
					{
						if (A3 < 0)
						{
							A3 = 0;						
						}	
					}


                        Debug.Log("A3： " + A3 + "  最终=================");
					
					if (GridManager.Instance().getLevelConfig().IsChangeNormalPiece) //删除地物
					{
						if (Common.isStringAColor(key ))
						{					
							for(int i=0;i<_pieceList1.Count;i++){ //遍历目标，替换棋子
								if (_pieceList1[i] == key)
								{
									if (gm.targetManager.targetsDic[key].finish)
									{				
									    _isColor1[i] = _MinPieceItem;
										_bIsChangeobs = true;
									}
									else
									{
										if (_difficultLevel != 0) _isColor1[i] = Mathf.Max((int)(m_colorsFull.Count * bigNum), (int)(_isColor1[i] * (1 + A3 * 1.0f / _difficultLevel))); 

										_bIsChangeobs = false;
										_changedColors.Add (_pieceList1[i]);
									}
								}
							}	
                          
				          }
				          
				          if (!Common.isStringAColor(key ))
				          {
				          	if (gm.targetManager.targetsDic[key].finish){}
				          	else
				          	{
				          		for(int i=0; _difficultLevel != 0 && i<_pieceList.Count;i++){ //遍历目标，替换棋子
				          			if (_pieceList[i] == obsColor && _bIsPieceObs == false)
				          			{
				          				_bIsPieceObs = true;
				          				int _obsItem = (int)(_itemList[i] * (1 + A3*1.0f/_difficultLevel));
				          				_itemList[i] = Mathf.Max(_MinPieceItem, _obsItem);
				          				
				          				if (_obsItem <= _MinPieceItem 
				          				    && _bIsChangeobs && PlayerData.instance.ContinuousFailLevels <= _m_difficult_n
				          				    )
				          				{
				          					IsIncDifficulty = true;
				          				}
				          			}
				          		}
				          	}
				          }
						

					} 
				}
				
				
				// Num counts every goal key, including any past the third.
				Num ++;
			}
			
			// Levels that do not change normal pieces per goal apply the average lag here instead.
			if (!gm.getLevelConfig().IsChangeNormalPiece)
			{
				if(_isColor1.Count > 0)
				{
					for (int i=0; _difficultLevel != 0 && i<_isColor1.Count;i++){ //遍历目标，替换棋子
						// Average lag uses integer division before the float math: lags 20, 10 and
						// 20 over 3 goals give 16, so with S2 32 each reduce-list weight is
						// multiplied by 1.5.
						_isColor1[i] = Mathf.Max(_MinPieceItem, (int)(_isColor1[i] * (1 + (A1+A2+A3)/Num*1.0f/_difficultLevel)));
						
						if ((int)(_isColor1[i] * (1 + (A1+A2+A3)/Num*1.0f/(_difficultLevel))) <= _MinPieceItem && PlayerData.instance.ContinuousFailLevels <= _m_difficult_n)
						{
							IsIncDifficulty = true;
						}
					}
				}
				else
				{
					// Without reduce-list kinds, the average lag scales only the first and last
					// color kinds in _pieceList order; with a single color kind both are the same
					// kind, scaled once.
					List<string> _tempcolor = new List<string>();
					for (int i=0; i<_pieceList.Count;i++){ //遍历目标，替换棋子
						if (Common.isStringAColor(_pieceList[i]))
						{
							_tempcolor.Add (_pieceList[i]);
						}
					}
					
					for (int i=0; _difficultLevel != 0 && i<_tempcolor.Count;i++){ //遍历目标，替换棋子
						for (int j=0; j<_pieceList.Count;j++){ //遍历目标，替换棋子
							if (_tempcolor[i] == _pieceList[j])
							{
								if (i == 0 || i == _tempcolor.Count-1)
								{
									_itemList[j] = Mathf.Max(_MinPieceItem, (int)(_itemList[j] * (1 + (A1+A2+A3)/Num*1.0f/_difficultLevel)));
									
									if ((int)(_itemList[j] * (1 + (A1+A2+A3)/Num*1.0f/(_difficultLevel))) <= _MinPieceItem && PlayerData.instance.ContinuousFailLevels <= _m_difficult_n)
									{
										IsIncDifficulty = true;
									}
									
								}
							}
						}
					}
				}
			}
			
			
			
			// Writes the reduce-list weights back into _itemList by kind name.
			for (int i=0; i<_pieceList.Count;i++){ //遍历目标，替换棋子
				for (int j=0; j<_isColor1.Count;j++){ //遍历目标，替换棋子
					if (_pieceList[i] == _pieceList1[j])
					{
						_itemList[i] = _isColor1[j];
					}
				}
			}
			
			// When goals have on average at most one unit left (integer average), every color kind
			// gets weight 100 and the others are rescaled to weight/pool*kinds*100; with 4 kinds,
			// 200 of a 1000-entry pool becomes 80.
			if ((graA1+graA2+graA3)/Num <= 1)
			{
				IsIncDifficulty = true;
			
				
				for (int i=0; i<_itemList.Count;i++){ //遍历目标，替换棋子
					if (Common.isStringAColor(_pieceList[i]))
					{
						_itemList[i] = 100;
					}
					else
					{
						// Pool size here is still the one from before this call's rebuild.
						_itemList[i] = (int)(_itemList[i] * 1.0f / m_colorsFull.Count * _pieceList.Count * 100);
					}
				}
			}
			
			// Rebuilds the pool from the adjusted weights; a weight of zero or less adds no
			// entries.
			m_colorsFull = new List<string>();
			for(int j=0;j<_pieceList.Count;j++){
				for(int i=0;i<_itemList[j];i++){
					m_colorsFull.Add(_pieceList[j]);
				}
			}
			
			bool _bIsExMapLine = false;
			bool _bIsExMapWaterDrum = false;
			List<int> _graNum = new List<int>();
			List<int> _ind = new List<int>();
			// Caps any kind whose share passes bigNum2 at pool size times bigNum2, recording the
			// excess and its index; the pool size stays that of the pool just built throughout.
			for (int i=0; i<_itemList.Count; i++) //目标总数大于50%
			{
				if( (float)_itemList[i]/ (float)m_colorsFull.Count > bigNum2 && _bIsExMapWaterDrum == false)
				{			
					_graNum.Add(_itemList[i] - (int)(m_colorsFull.Count * bigNum2));
					_ind.Add(i);
					_itemList[i] = (int)(m_colorsFull.Count * bigNum2);
					_bIsExMapLine = true;
				}
			}
			

			// Spreads the total excess evenly, with integer division, over the kinds not capped,
			// lowering _MinPieceItem to any result below it. Pool 1000, bigNum2 0.5, one weight
			// 700: capped at 500, excess 200, three other kinds gain 66 each. Only uncapped kinds
			// divide, so the divisor is at least 1.
			if (_bIsExMapLine)
			{
				for (int i=0; i<_itemList.Count; i++)
				{
					if (_graNum.Count == _ind.Count)
					{
						int _grasum = 0;
						for (int j=0; j<_graNum.Count; j++)
						{
							_grasum = _grasum + _graNum[j];
						}						

						if (!_ind.Contains(i))
						{
							_itemList[i] = _itemList[i] + _grasum/(_itemList.Count - _ind.Count);
							_MinPieceItem = Mathf.Min(_MinPieceItem, _itemList[i]);
						}						
					}
				}
				
				// Second rebuild with the capped and redistributed weights.
				m_colorsFull = new List<string>();
				for(int j=0;j<_pieceList.Count;j++){
					for(int i=0;i<_itemList[j];i++){
						m_colorsFull.Add(_pieceList[j]);
					}
				}
			}

			
			// A special piece still queued from an earlier call is dropped before deciding anew.
			_pieceColor = string.Empty;
			
			// Same integer average lag as above, used to pick the special piece.
			int _difficid = (A1+A2+A3)/Num;
			
			int stripedBomb = 0;
			bool _bIsBom = false;
			// Scans the 12 by 9 grid for middle pieces named "striped"; one with a Large or Middle
			// pieceColor blocks the two biggest special pieces.
			for (int _ix=0; _ix<12; _ix++){
				for (int _iy=0; _iy<9; _iy++){
					if (gm.m_grids[_ix,_iy].middlePiece != null && gm.m_grids[_ix,_iy].middlePiece.name == "striped" )
					{
						stripedBomb ++;

						if(gm.m_grids[_ix,_iy].middlePiece.pieceColor == "Large" || gm.m_grids[_ix,_iy].middlePiece.pieceColor == "Middle")
							_bIsBom = true;
					}
				}	
			}
			
			// A special piece is queued only with fewer than 4 striped pieces and no collect goal;
			// the row 6, 5, 4 and 3 thresholds are tested from largest down, row 6 inclusive and
			// the rest strict.
			if(stripedBomb<4 && _collect == 0)
			{
				if (_difficid >= TSingleton<TableDB>.Singleton.LevelDifficultTable[6].m_Num && !_bIsBom)
				{			
					_pieceColor = "Large_Large";
				}
				else if (_difficid > TSingleton<TableDB>.Singleton.LevelDifficultTable[5].m_Num && !_bIsBom)
				{
					_pieceColor = "Middle_Middle";
				}
				else if (_difficid > TSingleton<TableDB>.Singleton.LevelDifficultTable[4].m_Num)
				{
					_pieceColor = "Small_Small";
				}
				else if (_difficid > TSingleton<TableDB>.Singleton.LevelDifficultTable[3].m_Num)
				{
					_pieceColor = "Little_Little";
				}
			}
			
			Debug.Log ("obsColor: " + obsColor);
			Debug.Log ("开始--------------------------------------");
			Debug.Log ("连续失败次数 = "+ PlayerData.instance.ContinuousFailLevels);
			for(int i=0;i<_pieceList.Count;i++){
                  for (int _index = 0; _index < _changePieceList.Count; _index++)
                  {
                      if (_pieceList[i] == Common.getPiecePrefabNameByID(_changePieceList[_index]))
                      {
                          // A reduce-list kind raised for an unfinished color goal that still
                          // holds less than bigNum3 of the pool flags IsIncDifficulty.
                          if(_changedColors.Contains(_pieceList[i]) && (float)_itemList[i] / (float)m_colorsFull.Count < bigNum3)
                          {
                              IsIncDifficulty = true;
                          }
                      }
                  }
				
				// Logs each kind's final share of the rebuilt pool in percent.
				Debug.Log (_pieceList[i]+ "----------------" + (100f * _itemList [i] / m_colorsFull.Count).ToString ("f1") + "%");

			}
			Debug.Log ("结束--------------------------------------");
		}

        /// <summary>
        /// Restores the pool built by initConfig2 by sharing that list again; nothing changes when
        /// it is empty.
        /// </summary>
        public void InitDropPieceInBuyStep()
        {
            if (_pieceDrop.Count > 0)
                m_colorsFull = _pieceDrop;
        }

		//initConfig的简单配置版本.
		public void initConfig(){
			// Simpler setup without the difficulty tables: each kind's setting times 10 becomes
			// its entry count, so a setting of 3 gives 30 entries.
			List<string> _colors=new List<string>();
			List<int> _items=new List<int>();
			for(int i=0;i<Constants.piece_controls.Length;i++){
				int num=GridManager.Instance().getLevelConfig().getPieceSettingByColor(Constants.piece_controls[i]);
				if(num>0){
					_colors.Add(Constants.piece_controls[i]);
					_items.Add(num);
				}
			}
			m_colors=new List<string>();
			m_colorsFull=new List<string>();
			for(int i=0;i<_colors.Count;i++){
				for(int j=_items[i]*10;j>0;j--){
					m_colorsFull.Add(_colors[i]);
					if(Common.isStringAColor(_colors[i])){
						m_colors.Add(_colors[i]);
					}
				}
			}

			// After three or more stuck counts, one reduce-choice kind gains weight at level
			// stuckCount/3 capped by the level's difficult type; stuckCount 7 with type 1 gives
			// min(2, 1) = 1.
			if(GameRecord.User.stuckCount>=3){
				int d=GameRecord.User.stuckCount/3;
				int dType =GridManager.Instance().getLevelConfig().getDifficultType();
				int my = d>dType?dType:d;
				reduceDifficult(my);
			}
		}

		/// <summary>
		/// Adds copies of one random kind from getReduceChioce to both pools; a type of 0 changes
		/// nothing. The chosen ID serves directly as an index into Constants.piece_controls, and
		/// m_colors gets the kind without a color check.
		/// </summary>
		private void reduceDifficult(int _diff_type){
			if(_diff_type == 0){
				return;
			}else{
				List<int> _arr=GridManager.Instance().getLevelConfig().getReduceChioce();
				int num;
				if(_arr.Count>0){
					num=ToolsFunctions.GetRandom(0,_arr.Count);
					int num2=GridManager.Instance().getLevelConfig().getPieceSettingByID(_arr[num]);
					// Copy count is floor(setting * difficult_rate[type] * 10); a setting of 4
					// with a rate of 0.5 adds 20 entries.
					int num3=Mathf.FloorToInt(num2 * Constants.difficult_rate[_diff_type]*10);
					for(int i=0;i<num3;i++){
						m_colorsFull.Add(Constants.piece_controls[_arr[num]]);
						m_colors.Add(Constants.piece_controls[_arr[num]]);
					}
				}
			}
		}

		/// <summary>
		/// Runs once per end of a crush; from the fourth call on, addANewColor runs every time, but
		/// its Contains checks add each missing kind only once.
		/// </summary>
		public void onEndCrush(){
			endCrushCount++;
			if(endCrushCount>3){
				addANewColor();
			}
		}
	}
}
