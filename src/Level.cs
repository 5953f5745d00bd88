/*
 * Loads an editor level config, by name or from a JSON string, and derives the runtime data from
 * it: a playable-cell map and its bounds, the target list and target type, portals, conveyors,
 * hidden items, grid obstacles, ports, collect counts and a piece generator. The constructor runs
 * these steps in a fixed order because several of them read or extend what earlier ones built. The
 * remaining methods are mostly getters over config, plus getReduceChioce and getReduceChioce2,
 * which choose normal piece ids from the targets and the piece_setting counts.
 */
using System;
using System.Collections.Generic;


using ClientCore;
using MatchGame.MapEditor;
using UnityEngine;


public class Level
{
    /// <summary>
    /// Filled only for boss levels by initTargets; 0 otherwise.
    /// </summary>
    private int _bossID = 0;
    private int _BossHp = 0;
    /// <summary>
    /// Stays "common" unless config.leveltype is set or initTargets detects collect, boss or weekly
    /// data.
    /// </summary>
    private string _levelType = "common";

    public EditorModelLevel config;
    private List<List<ClientCore.Point>> conveyors;

    /// <summary>
    /// Indexed [x, y] as column then row; true marks a playable cell.
    /// </summary>
    private bool[,] gridMap;
    private List<HiddenType> hiddens;
    private List<GridObstacleType> gridObstacles;
    
    public string levelname;

    public TARGET_TYPE m_TargetType;


    public int levelId { get; private set; }
    private List<ClientCore.PortalType> portals;
    private List<PortType> ports;
    private List<EditorModelPieceItem> targets;


    /// <summary>
    /// When _jsonStr is empty the config is loaded by levelname, which is the id as text.
    /// </summary>
    public Level(int id, string _jsonStr = "")
    {
        levelId = id;

        levelname = levelId.ToString();

        if (string.IsNullOrEmpty(_jsonStr))
            loadJson();
        else
            loadJsonFromStr(_jsonStr);

        // minX and minY are seeded with 12 and 9 so any valid cell found by initGridMap lowers
        // them.
        gridRang.minX = 12;
        gridRang.minY = 9;

        initGridMap();

        Debug.Log(gridRang.ToString());

        // Order matters: initGridMap must run before initTargets, whose stream target uses
        // getGridCount, and initTargets must run before initHiddens and initCollect, which append
        // to or update the targets list it creates.
        initTargets();

        initPortals();

        initConveyor();

        initHiddens();

        initGridObstacles();

        initPorts();

        initCollect();

        InitGenerator();
    }

    
    /// <summary>
    /// config.piece is indexed [layer].row[y].col[x]. A value of 0 gives "none"; otherwise the id
    /// is looked up in PieceTable and then ObstacleTable, the obstacle path wins when both hold the
    /// id, and an id in neither gives an empty string.
    /// </summary>
    public string getPieceForLayer(int layer, int x, int y)
    {
        if (config.piece[layer].row[y].col[x] == 0)
        {
            return "none";
        }

        string name = string.Empty;
        int gridValue = config.piece[layer].row[y].col[x];

        if (TSingleton<TableDB>.Singleton.PieceTable.ContainsRow(gridValue))
        {
            name = TSingleton<TableDB>.Singleton.PieceTable[gridValue].m_PiecePrefab;
        }
        if (TSingleton<TableDB>.Singleton.ObstacleTable.ContainsRow(gridValue))
        {
            name = TSingleton<TableDB>.Singleton.ObstacleTable[gridValue].m_ObstaclePath;
        }
        return name;
    }

    public int getPieceIDForLayer(int layer, int x, int y)
    {

        return config.piece[layer].row[y].col[x];
    }

    /// <summary>
    /// Non-positive step counts are returned as 99.
    /// </summary>
    public int getStep() {
        int stepNum = config.step;

        if (stepNum <= 0)
        {
            stepNum = 99;
        }

        return stepNum;
    }

    /// <summary>
    /// -1 when the level has no targets, else 0.
    /// </summary>
    public int getReduceDifficult()
    {
        if (targets.Count == 0)
        {
            return -1;
        }
        else
        {
            return 0;
        }

    }

    /// <summary>
    /// Set by getReduceChioce2; both flags are reset at its start.
    /// </summary>
    public bool IsChangeNormalPiece;

    public bool IsUseStep;

    /// <summary>
    /// Picks ids of 6 or less to reduce. If any normal target id also appears in piece_setting,
    /// every normal target id is returned and IsChangeNormalPiece is set. Otherwise it finds the
    /// highest count among normal piece_setting entries and returns the pieces with that count,
    /// keeping only the first and one random later one when more than two tie. Empty settings, a
    /// zero target count or no positive count give an empty list.
    /// </summary>
    public List<int> getReduceChioce2()
    {
        IsChangeNormalPiece = false;
        IsUseStep = false;

        if (config.piece_setting.Length == 0)
        {

            return new List<int>();
        }

        if (getTargetCount() == 0)
        {

            return new List<int>();
        }

        bool _isHadTargetNormalPiece = false;

        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].piece <= 6)
            {
                for (int j = 0; j < config.piece_setting.Length; j++)
                {
                    if (targets[i].piece == config.piece_setting[j].piece)
                    {
                        _isHadTargetNormalPiece = true;
                    }
                }
            }
        }

        List<int> id_list = new List<int>();

        if (_isHadTargetNormalPiece)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].piece <= 6)
                {
                    id_list.Add(targets[i].piece);
                    IsChangeNormalPiece = true;
                }
            }

        }
        else
        {

            int _checkAll = -1;
            bool sameCount = true;
            // After 5 or more continuous passes, a level whose normal piece_setting entries all
            // share one count gets no reduction, e.g. counts 12, 12, 12 return an empty list.
            if (PlayerData.instance.ContinuousPassLevels >= 5)
            {
                for (int i = 0; i < config.piece_setting.Length; i++)
                {
                    if (config.piece_setting[i].piece <= 6)
                    {
                        if (_checkAll == -1)
                        {
                            _checkAll = config.piece_setting[i].count;
                        }
                        else
                        {
                            if (_checkAll != config.piece_setting[i].count)
                            {
                                sameCount = false;
                            }
                        }
                    }
                }

                if (sameCount)
                {
                    return new List<int>();
                }
            }

            int _count = 0;
            for (int i = 0; i < config.piece_setting.Length; i++)
            {
                if (config.piece_setting[i].piece <= 6) //是否合法
                {
                    // The first normal entry seeds _count; later entries keep the larger, e.g.
                    // counts 10, 15, 15 give 15. getPieceSettingByID returns the first entry for
                    // an id, so duplicate ids use their first count.
                    if (_count == 0)
                        _count = config.piece_setting[i].count;
                    else
                        _count = _count > getPieceSettingByID(config.piece_setting[i].piece) ? _count : getPieceSettingByID(config.piece_setting[i].piece);
                }
            }

            if (_count > 0)
            {
                List<int> dic = new List<int>();
                for (int i = 0; i < config.piece_setting.Length; i++)
                {
                    if (config.piece_setting[i].count == _count && config.piece_setting[i].piece <= 6)
                    {
                        dic.Add(config.piece_setting[i].piece);

                    }
                }

                // With dic [2, 3, 4] the first id 2 is always kept and a second comes from
                // GetRandom(1, 3); with two or fewer ties, all of them are returned.
                if (dic.Count > 2)
                {
                    int min = 0;

                    int max = ToolsFunctions.GetRandom(1, dic.Count);
                    id_list.Add(dic[min]);
                    id_list.Add(dic[max]);
                }
                else
                {
                    id_list = dic;
                }
            }
            else
            {

                return new List<int>();
            }
        }


        if (id_list.Count > 0)
        {

            return id_list;
        }
        else
        {

            return new List<int>();
        }
    }

    /// <summary>
    /// Returns every normal piece_setting entry whose count equals a chosen count, held in _id.
    /// When all targets have ids of 6 or less, that count is the smallest setting count among the
    /// targets; otherwise it is the largest count among normal settings. Example: targets 1 and 2
    /// with settings 1:20, 2:12, 3:12 give 12 and return [2, 3].
    /// </summary>
    public List<int> getReduceChioce()
    {

        if (config.piece_setting.Length == 0)
        {
            return new List<int>();
        }

        if (getTargetCount() == 0)
        {

            return new List<int>();
        }

        bool _isJustNormalPiece = true;

        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].piece > 6)
            {
                _isJustNormalPiece = false;
            }
        }

        int _id = 0;
        if (_isJustNormalPiece)
        {
            _id = getTargetPieceId(true);
        }
        else
        {
            _id = getTargetPieceId(false);
        }

        if (_id > 0)
        {
            List<int> dic = new List<int>();
            for (int i = 0; i < config.piece_setting.Length; i++)
            {
                if (config.piece_setting[i].count == _id && config.piece_setting[i].piece <= 6)
                {
                    dic.Add(config.piece_setting[i].piece);
                }
            }

            return dic;
        }
        else
        {
            return new List<int>();
        }


    }

    /// <summary>
    /// Count of the first piece_setting entry with this piece id, or 0 when none matches.
    /// </summary>
    public int getPieceSettingByID(int _id)
    {
        for (int i = 0; i < config.piece_setting.Length; i++)
        {
            if (config.piece_setting[i].piece == _id)
            {
                return config.piece_setting[i].count;
            }
        }

        return 0;
    }

    /// <summary>
    /// Matches entries by the prefab name of their piece id; the first match wins, and 0 is
    /// returned when none matches.
    /// </summary>
    public int getPieceSettingByColor(string color)
    {
        for (int i = 0; i < config.piece_setting.Length; i++)
        {
            string prefabName = Common.getPiecePrefabNameByID(config.piece_setting[i].piece);

            if (prefabName == color)
            {
                return config.piece_setting[i].count;
            }
        }

        return 0;
    }

    /// <summary>
    /// In both modes a result of 0 counts as unset, so a target missing from piece_setting (count
    /// 0) is replaced by the next one instead of winning the minimum.
    /// </summary>
    private int getTargetPieceId(bool _min)
    {

        int result = 0;

        if (_min)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].piece <= 6) //是否合法
                {
                    if (result == 0)
                        result = getPieceSettingByID(targets[i].piece);
                    else
                        result = result < getPieceSettingByID(targets[i].piece) ? result : getPieceSettingByID(targets[i].piece);
                }
            }
        }
        else
        {
            for (int i = 0; i < config.piece_setting.Length; i++)
            {
                if (config.piece_setting[i].piece <= 6) //是否合法
                {
                    if (result == 0)
                        result = config.piece_setting[i].count;
                    else
                        result = result > getPieceSettingByID(config.piece_setting[i].piece) ? result : getPieceSettingByID(config.piece_setting[i].piece);
                }
            }
        }


        return result;
    }

    /// <summary>
    /// If the first target's count is 0 the number of targets is returned, else that first count;
    /// e.g. counts [0, 0, 0] give 3, a first count of 25 gives 25, and no targets give 0. Later
    /// targets' counts are never read.
    /// </summary>
    public int getTargetCount()
    {
        if (targets.Count != 0 && targets[0].count == 0)
            return targets.Count;
        else if (targets.Count != 0 && targets[0].count != 0)
            return targets[0].count;

        return 0;
    }

    public int getDifficultType()
    {
        return 0;
    }


    public int getRow()
    {
        return config.row;
    }

    public int getColumn()
    {
        return config.column;
    }

    public List<List<ClientCore.Point>> getConveyor()
    {
        return conveyors;
    }

    /// <summary>
    /// Builds a fresh list from config on each call and, unlike initHiddens, includes type 3
    /// entries; each from/to pair is flattened into two consecutive points.
    /// </summary>
    public List<HiddenType> getHidden()
    {
        List<HiddenType> result = new List<HiddenType>();
        for (var i = 0; i < config.hidden.Length; i++)
        {
            EditorModelHidden feditorModelHidden = config.hidden[i];
            HiddenType hidden = new HiddenType();
            hidden.count = feditorModelHidden.count;
            hidden.list = new List<ClientCore.Point>();
            for (var j = 0; j < feditorModelHidden.list.Length; j++)
            {
                hidden.list.Add(new ClientCore.Point(feditorModelHidden.list[j].from.x, feditorModelHidden.list[j].from.y));
                hidden.list.Add(new ClientCore.Point(feditorModelHidden.list[j].to.x, feditorModelHidden.list[j].to.y));
            }
            hidden.type = feditorModelHidden.type;
            result.Add(hidden);
        }
        return result;
    }

    public List<GridObstacleType> GetGridObstacle()
    {
        return gridObstacles;
    }

    public List<PortalType> getPortal()
    {
        return portals;
    }
    public List<PortType> getPortType()
    {
        return ports;
    }

    /// <summary>
    /// Boss levels return config.target_boss.target itself, so writes to it change the config;
    /// other levels get new items copied from targets.
    /// </summary>
    public EditorModelPieceItem[] getTargetCopy()
    {
        if (_levelType == "boss")
        {
            return config.target_boss.target;
        }
        else
        {
            
            EditorModelPieceItem[] tempArr = new EditorModelPieceItem[targets.Count];

            for (int i = 0; i < targets.Count; i++)
            {
                tempArr[i] = new EditorModelPieceItem(targets[i].pet_id, targets[i].piece, targets[i].count);
            }
            return tempArr;
        }
    }
    public bool isOpen()
    {
        return true;
    }

    /// <summary>
    /// Bounds are checked first, so out-of-range coordinates give false instead of indexing outside
    /// gridMap.
    /// </summary>
    public bool isValid(int x, int y)
    {

        if (x < 0 || x >= getColumn())
            return false;
        if (y < 0 || y >= getRow())
            return false;

        return gridMap[x, y];
    }

    public string getType()
    {
        return _levelType;
    }

    public int getBoss()
    {
        return _bossID;
    }

    public int getBossHp()
    {
        return _BossHp;
    }

    public int[] getStar()
    {
        return config.star;
    }

    public int getSavedStar()
    {
        return 0;

    }

    public EditorModelLevel getRawConfig()
    {
        return config;
    }

    /// <summary>
    /// -1 when StringToInt throws on levelname.
    /// </summary>
    public int getIntLevelName()
    {
        int result = -1;
        try
        {
            result = StringUtils.StringToInt(levelname);
        }
        catch (Exception)
        {

        }
        return result;
    }

    /// <summary>
    /// A missing level falls back to the "level_temp" config and logs a warning; weeklyCache is
    /// passed through to the lookup.
    /// </summary>
    public void loadJson(bool weeklyCache=false)
    {
        config = EditorFileManager.getLevelByName(levelname, weeklyCache);
        if (config == null)
        {
            config = EditorFileManager.getLevelByName("level_temp",false);
            ToolsFunctions.LogWarning(StringUtils.LinkText("Load level Error! level name ", levelname));
        }
    }
    private void loadJsonFromStr(string jsonStr)
    {
        config = EditorFileManager.getLevelByStr(jsonStr);
    }

    private PieceGenerator _pieceGenerator;

    public PieceGenerator pieceGenerator
    {
        get { return _pieceGenerator; }
    }

    /// <summary>
    /// Three conditions are registered with priorities 100, 200 and 150; the list order differs
    /// from priority order, and how priority is applied is left to PieceGenerator.
    /// </summary>
    private void InitGenerator()
    {

        List<IGenerateCondition> mlist = new List<IGenerateCondition>();

        GenerateConditionDefault mGenerateConditionDefault = new GenerateConditionDefault();
        mGenerateConditionDefault.priority = 100;
        mlist.Add(mGenerateConditionDefault);

        GenerateConditionShape mGenerateConditionShape = new GenerateConditionShape();
        mGenerateConditionShape.priority = 200;
        mlist.Add(mGenerateConditionShape);

        GenerateConditionDropRate mGenerateConditionDropRate = new GenerateConditionDropRate();
        mGenerateConditionDropRate.priority = 150;
        mlist.Add(mGenerateConditionDropRate);

        _pieceGenerator = new PieceGenerator(mlist);
        _pieceGenerator.Setup();
    }

    /// <summary>
    /// Changes playability only; gridRang and any counts already derived are not updated.
    /// </summary>
    public void setGridMap(int x, int y, bool enable)
    {
        gridMap[x, y] = enable;
    }

    /// <summary>
    /// config.grid is read as a row-major string at char index j * column + i, with '1' meaning
    /// playable; with 9 columns, cell (2, 1) reads char 11. The string must hold at least column *
    /// row chars or the indexing throws.
    /// </summary>
    public void initGridMap()
    {
        gridMap = new bool[getColumn(), getRow()];
        for (var i = 0; i < getColumn(); i++)
        {
            for (var j = 0; j < getRow(); j++)
            {
                gridMap[i, j] = config.grid.ToString().ToCharArray()[j * getColumn() + i] == '1';
                if (gridMap[i, j])
                {
                    SetGridRange(i, j);
                }
            }
        }
    }


    public void initPortals()
    {
        portals = new List<PortalType>();
        for (var i = 0; i < config.portal.Length; i++)
        {
            EditorModelPortal editorModelPortal = config.portal[i];
            PortalType portaltype = new PortalType();
            portaltype.portal_in = new Vector2(editorModelPortal.in_x, editorModelPortal.in_y);
            portaltype.portal_out = new Vector2(editorModelPortal.out_x, editorModelPortal.out_y);
            portaltype.isHidden = editorModelPortal.isHidden;
            portals.Add(portaltype);
        }
    }

    /// <summary>
    /// Each conveyor keeps its points in config order as one list.
    /// </summary>
    public void initConveyor()
    {
        conveyors = new List<List<ClientCore.Point>>();

        for (var i = 0; i < config.conveyor.Length; i++)
        {
            List<ClientCore.Point> _point = new List<ClientCore.Point>();

            for (var j = 0; j < config.conveyor[i].list.Length; j++)
            {
                EditorModelPoint editorModelPortal = config.conveyor[i].list[j];
                _point.Add(new ClientCore.Point(editorModelPortal.x, editorModelPortal.y));
            }

            conveyors.Add(_point);
        }
    }

    /// <summary>
    /// Type 3 entries are skipped. Counts of the rest are summed, and a positive total adds a
    /// target with piece 191 of that count, e.g. counts 2 and 3 add (0, 191, 5); the target type
    /// becomes HIDDEN unless the level is weekly.
    /// </summary>
    public void initHiddens()
    {
        hiddens = new List<HiddenType>();
        var maxHiddenCols = 0;
        for (var i = 0; i < config.hidden.Length; i++)
        {
            EditorModelHidden fEditorModelHidden = config.hidden[i];
            if (fEditorModelHidden.type != 3)
            {
                HiddenType hidden = new HiddenType();
                hidden.count = fEditorModelHidden.count;
                hidden.list = new List<ClientCore.Point>();
                for (var j = 0; j < fEditorModelHidden.list.Length; j++)
                {
                    hidden.list.Add(new ClientCore.Point(fEditorModelHidden.list[j].from.x, fEditorModelHidden.list[j].from.y));
                    hidden.list.Add(new ClientCore.Point(fEditorModelHidden.list[j].to.x, fEditorModelHidden.list[j].to.y));
                }

                hiddens.Add(hidden);
                maxHiddenCols += hidden.count;
            }
        }
        if (maxHiddenCols > 0)
        {
            if (m_TargetType != TARGET_TYPE.WEEKLY)
                m_TargetType = TARGET_TYPE.HIDDEN;
            targets.Add(new EditorModelPieceItem(0, 191, maxHiddenCols));
        }
    }

    public void initGridObstacles()
    {

        // When config.gridObstacle is null the list stays unset and GetGridObstacle returns null.
        if (config.gridObstacle != null)
        {
            gridObstacles = new List<GridObstacleType>();
            for (var i = 0; i < config.gridObstacle.Length; i++)
            {
                EditorModelGridObstacleItem fEditorModelHidden = config.gridObstacle[i];
                GridObstacleType mGridObstacleType = new GridObstacleType();

                mGridObstacleType.start = new ClientCore.Point(fEditorModelHidden.start.x, fEditorModelHidden.start.y);
                Debug.Log("DORBEZO——End——" + fEditorModelHidden.start.x + "——" + fEditorModelHidden.start.y);
                mGridObstacleType.end = new ClientCore.Point(fEditorModelHidden.end.x, fEditorModelHidden.end.y);
                Debug.Log("DORBEZO——End——" + fEditorModelHidden.end.x + "——" + fEditorModelHidden.end.y);
                gridObstacles.Add(mGridObstacleType);
            }
        }
    }

    /// <summary>
    /// Checks run in sequence and later ones override earlier ones: common fills targets from
    /// target_common, collect replaces them with one piece-201 target, boss only sets the boss id
    /// and hp, and weekly replaces them with one piece-40 target whose count is weekly_type.
    /// Collect, boss and weekly are also chosen when their data is present, whatever leveltype
    /// says.
    /// </summary>
    private void initTargets()
    {
        targets = new List<EditorModelPieceItem>();

        if (config.leveltype != null)
        {
            _levelType = config.leveltype;

        }

        if (_levelType == "common")
        {
            m_TargetType = TARGET_TYPE.COMMON;
            for (int i = 0; i < config.target_common.Length; i++)
            {
                EditorModelPieceItem temp = config.target_common[i];
                targets.Add(new EditorModelPieceItem(temp.pet_id, temp.piece, temp.count));
            }
            // A lone 181 target marks a COOKY level and a lone 161 target a STREAM level.
            if (targets.Count == 1 && targets[0].piece == 181)
            {
                m_TargetType = TARGET_TYPE.COOKY;
            }
            if (targets.Count == 1 && targets[0].piece == 161)
            {
                m_TargetType = TARGET_TYPE.STREAM;
                // For stream levels the count becomes playable cells minus the configured count,
                // e.g. 60 cells and 10 give 50.
                targets[0].count = getGridCount() - targets[0].count;
            }
        }

        if (_levelType == "collect" || (config.target_collect != null && config.target_collect.Length > 0))
        {
            _levelType = "collect";
            m_TargetType = TARGET_TYPE.COLLECT;
            targets.Clear();
            targets.Add(new EditorModelPieceItem(0, 201, (config.target_collect == null) ? 0 : config.target_collect.Length));
        }

        if (_levelType == "boss" || (config.target_boss != null && config.target_boss.target.Length > 0))
        {
            _levelType = "boss";
            m_TargetType = TARGET_TYPE.BOSS;
            _bossID = StringUtils.StringToInt(config.target_boss.boss);
            _BossHp = config.target_boss.hp;

        }
        // A nonzero weekly_next alone makes the level weekly.
        if (_levelType == "weekly" || config.weekly_next != 0)
        {
            _levelType = "weekly";
            m_TargetType = TARGET_TYPE.WEEKLY;
            targets.Clear();
            targets.Add(new EditorModelPieceItem(0, 40, config.weekly_type));
        }
    }

    public int getWeeklyNextMap()
    {
        return config.weekly_next;
    }

    public int getWeeklyType()
    {
        return config.weekly_type;
    }

    public EditorWeeklyParams[] getWeeklyParams()
    {
        if (config.weekly_params != null)
        {
            return config.weekly_params;
        }
        // Returns an empty array rather than null.
        return new EditorWeeklyParams[0];
    }

    public GridRange gridRang;
    /// <summary>
    /// Widens gridRang to include (x, y); mins only decrease and maxes only increase.
    /// </summary>
    void SetGridRange(int x, int y)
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

    /// <summary>
    /// Counts the cells for which isValid is true.
    /// </summary>
    public int getGridCount()
    {
        int cout = 0;
        for (var i = 0; i < getColumn(); i++)
        {
            for (var j = 0; j < getRow(); j++)
            {
                if (isValid(i, j))
                {
                    cout++;
                }
            }
        }
        return cout;
    }

    private void initPorts()
    {
        ports = new List<PortType>();
        for (var i = 0; i < config.portType.Length; i++)
        {
            EditorModelPort editorModelPortal = config.portType[i];
            PortType portaltype = new PortType();
            // postion[1] becomes x and postion[0] becomes y.
            portaltype.position = new Vector2(editorModelPortal.postion[1], editorModelPortal.postion[0]);
            portaltype.type = editorModelPortal.type;
            portaltype.pieces = new List<int>();
            portaltype.counts = new List<int>();
            // Ports without pieces keep empty pieces and counts lists, which stay index-aligned.
            if (editorModelPortal.pieces != null)
            {
                for (var j = 0; j < editorModelPortal.pieces.Length; j++)
                {
                    portaltype.pieces.Add(editorModelPortal.pieces[j].piece);
                    portaltype.counts.Add(editorModelPortal.pieces[j].count);
                }
            }
            ports.Add(portaltype);
        }
    }

    /// <summary>
    /// For collect levels, scans layer 1 over a fixed 12-by-9 area, not the config's size, and adds
    /// one to the piece-201 target for every cell holding a "collect" piece; e.g. 3 entries in
    /// target_collect plus 4 such cells give 7. If there is no 201 target, each such cell adds a
    /// new one.
    /// </summary>
    private void initCollect()
    {
        if (_levelType == "collect" || (config.target_collect != null && config.target_collect.Length > 0))
        {
            EditorModelPieceItem tempTarget = null;
            for (var i = 0; i < targets.Count; i++)
            {
                if (targets[i].piece == 201)
                {
                    tempTarget = targets[i];
                }
            }
            for (var i = 0; i < 12; i++)
            {
                for (var j = 0; j < 9; j++)
                {

                    if (getPieceForLayer(1, i, j) == "collect")
                    {
                        if (tempTarget == null)
                        {
                            targets.Add(new EditorModelPieceItem(0, 201, (config.target_collect == null) ? 0 : config.target_collect.Length));
                        }
                        else
                        {
                            tempTarget.count++;
                        }
                    }
                }
            }
        }
    }
}
