/*
 * Builds a level's goals from editor data: it loads the level config, marks which board cells are
 * valid and their bounds, then turns the configured common, collect and hidden targets into one
 * list of target entries and a target type.
 */
using System.Collections.Generic;
using ClientCore;
using MatchGame.MapEditor;

public class Targets
{
	public EditorModelTarget targetConfig;

	public GridRange gridRang;

	public string levelname;

	private string _levelType = "common";

	private List<HiddenType> hiddens;

	private bool[,] gridMap;

	private List<EditorModelPieceItem> targets;

	public ClientCore.TARGET_TYPE m_TargetType;

	/// <summary>
	/// initGridMap runs before initTargets because the STREAM case counts valid cells; initHiddens
	/// and initCollect run after initTargets because they add to the list it creates.
	/// </summary>
	public Targets(string _levelname, string _jsonStr = "")
	{
		levelname = _levelname;
		if (string.IsNullOrEmpty(_jsonStr))
		{
			loadJson(false);
		}
		else
		{
			targetConfig = UnityEngine.JsonUtility.FromJson<EditorModelTarget>(_jsonStr);
		}
		initGridMap();
		initTargets();
		initHiddens();
		initCollect();
	}

	/// <summary>
	/// Returns new entries, so callers can change counts without altering this object's targets.
	/// </summary>
	public EditorModelPieceItem[] getTargetCopy()
	{
		EditorModelPieceItem[] array = new EditorModelPieceItem[targets.Count];
		for (int i = 0; i < targets.Count; i++)
		{
			array[i] = new EditorModelPieceItem(targets[i].pet_id, targets[i].piece, targets[i].count);
		}
		return array;
	}

	private void initCollect()
	{
		if (!(_levelType == "collect") && (targetConfig.target_collect == null || targetConfig.target_collect.Length <= 0))
		{
			return;
		}
		EditorModelPieceItem editorModelPieceItem = null;
		for (int i = 0; i < targets.Count; i++)
		{
			if (targets[i].piece == 201)
			{
				editorModelPieceItem = targets[i];
			}
		}
		// Scans a fixed 12 by 9 area of layer 1, x first; each "collect" cell adds one to the
		// collect target, so 3 configured collect targets and 2 such cells give a count of 5.
		for (int j = 0; j < 12; j++)
		{
			for (int k = 0; k < 9; k++)
			{
				if (getPieceForLayer(1, j, k) == "collect")
				{
					if (editorModelPieceItem == null)
					{
						targets.Add(new EditorModelPieceItem(0, 201, (targetConfig.target_collect == null) ? 0 : targetConfig.target_collect.Length));
					}
					else
					{
						editorModelPieceItem.count++;
					}
				}
			}
		}
	}

	/// <summary>
	/// Zero means an empty cell; otherwise the number is looked up in the piece table and then the
	/// obstacle table, the obstacle path winning if both hold it, and an unknown number gives an
	/// empty string.
	/// </summary>
	public string getPieceForLayer(int layer, int x, int y)
	{
		if (targetConfig.piece[layer].row[y].col[x] == 0)
		{
			return "none";
		}
		string result = string.Empty;
		int num = targetConfig.piece[layer].row[y].col[x];
		if (TSingleton<TableDB>.Singleton.PieceTable.ContainsRow(num))
		{
			result = TSingleton<TableDB>.Singleton.PieceTable[num].m_PiecePrefab;
		}
		if (TSingleton<TableDB>.Singleton.ObstacleTable.ContainsRow(num))
		{
			result = TSingleton<TableDB>.Singleton.ObstacleTable[num].m_ObstaclePath;
		}
		return result;
	}

	/// <summary>
	/// COMMON reports the number of entries, COLLECT and HIDDEN the first entry's count; any other
	/// type returns 0.
	/// </summary>
	public int getTargetCount()
	{
		if (m_TargetType == ClientCore.TARGET_TYPE.COMMON)
		{
			return targets.Count;
		}
		if (m_TargetType == ClientCore.TARGET_TYPE.COLLECT)
		{
			return targets[0].count;
		}
		if (m_TargetType == ClientCore.TARGET_TYPE.HIDDEN)
		{
			return targets[0].count;
		}
		return 0;
	}

	public string getType()
	{
		return _levelType;
	}

	public void initHiddens()
	{
		hiddens = new List<HiddenType>();
		int num = 0;
		for (int i = 0; i < targetConfig.hidden.Length; i++)
		{
			EditorModelHidden editorModelHidden = targetConfig.hidden[i];
			HiddenType temp = new HiddenType
			{
				count = editorModelHidden.count,
				list = new List<Point>()
			};
			for (int j = 0; j < editorModelHidden.list.Length; j++)
			{
				// Each rectangle adds its two corners one after another, so the list holds two
				// points per rectangle.
				temp.list.Add(new Point(editorModelHidden.list[j].from.x, editorModelHidden.list[j].from.y));
				temp.list.Add(new Point(editorModelHidden.list[j].to.x, editorModelHidden.list[j].to.y));
			}
			hiddens.Add(temp);
			num += temp.count;
		}
		// Group counts 2 and 3 give one added target with count 5; with no hidden pieces nothing
		// is added, and WEEKLY levels keep their type.
		if (num <= 0)
		{
			return;
		}
		if (m_TargetType != ClientCore.TARGET_TYPE.WEEKLY)
		{
			m_TargetType = ClientCore.TARGET_TYPE.HIDDEN;
		}
		targets.Add(new EditorModelPieceItem(0, 191, num));
	}

	public int getGridCount()
	{
		int num = 0;
		for (int i = 0; i < getColumn(); i++)
		{
			for (int j = 0; j < getRow(); j++)
			{
				if (isValid(i, j))
				{
					num++;
				}
			}
		}
		return num;
	}

	public bool isValid(int x, int y)
	{
		return x >= 0 && x < getColumn() && y >= 0 && y < getRow() && gridMap[x, y];
	}

	public int getColumn()
	{
		return targetConfig.column;
	}

	public int getRow()
	{
		return targetConfig.row;
	}

	public void initGridMap()
	{
		gridMap = new bool[getColumn(), getRow()];
		gridRang = new GridRange();
		gridRang.minX = getColumn();
		gridRang.minY = getRow();
		gridRang.maxX = -1;
		gridRang.maxY = -1;
		for (int i = 0; i < getColumn(); i++)
		{
			for (int j = 0; j < getRow(); j++)
			{
				// The grid string is read row by row: with 9 columns, cell (2,1) is character
				// 1*9+2 = 11, and only '1' marks a valid cell.
				gridMap[i, j] = (targetConfig.grid.ToString().ToCharArray()[j * getColumn() + i] == '1');
				if (gridMap[i, j])
				{
					SetGridRange(i, j);
				}
			}
		}
	}

	/// <summary>
	/// Widens the stored bounds so that after initGridMap they enclose every valid cell.
	/// </summary>
	private void SetGridRange(int x, int y)
	{
		if (x < gridRang.minX)
		{
			gridRang.minX = x;
		}
		if (y < gridRang.minY)
		{
			gridRang.minY = y;
		}
		if (x > gridRang.maxX)
		{
			gridRang.maxX = x;
		}
		if (y > gridRang.maxY)
		{
			gridRang.maxY = y;
		}
	}

	private void initTargets()
	{
		targets = new List<EditorModelPieceItem>();
		if (targetConfig.leveltype != null)
		{
			_levelType = targetConfig.leveltype;
		}
		if (_levelType == "common")
		{
			m_TargetType = ClientCore.TARGET_TYPE.COMMON;
			for (int i = 0; i < targetConfig.target_common.Length; i++)
			{
				EditorModelPieceItem editorModelPieceItem = targetConfig.target_common[i];
				targets.Add(new EditorModelPieceItem(editorModelPieceItem.pet_id, editorModelPieceItem.piece, editorModelPieceItem.count));
			}
			// A single 181 or 161 target changes the type; for 161 the count becomes valid cells
			// minus the configured count, e.g. 72 cells and 10 give 62.
			if (targets.Count == 1 && targets[0].piece == 181)
			{
				m_TargetType = ClientCore.TARGET_TYPE.COOKY;
			}
			if (targets.Count == 1 && targets[0].piece == 161)
			{
				m_TargetType = ClientCore.TARGET_TYPE.STREAM;
				targets[0].count = getGridCount() - targets[0].count;
			}
		}
		// Collect overrides everything set above: the list is cleared and holds one 201 entry
		// counting the configured collect targets.
		if (_levelType == "collect" || (targetConfig.target_collect != null && targetConfig.target_collect.Length > 0))
		{
			_levelType = "collect";
			m_TargetType = ClientCore.TARGET_TYPE.COLLECT;
			targets.Clear();
			targets.Add(new EditorModelPieceItem(0, 201, (targetConfig.target_collect == null) ? 0 : targetConfig.target_collect.Length));
		}
	}

	public void loadJson(bool weeklyCache = false)
	{
		// A missing level falls back to the "level_temp" config and logs a warning.
		targetConfig = EditorFileManager.getTargetByName(levelname, weeklyCache);
		if (targetConfig == null)
		{
			targetConfig = EditorFileManager.getTargetByName("level_temp", false);
			ToolsFunctions.LogWarning(StringUtils.LinkText(new string[]
			{
				"Load level Error! level name ",
				levelname
			}));
		}
	}
}
