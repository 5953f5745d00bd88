/*
 * Builds board pieces from level-config names and manages alternate sprite forms per piece type.
 * createPieceByConfigName handles "rainbow" itself and otherwise splits the name on '_'. A colour
 * or special first token leads to createPieceByColor, createPieceByColorGroup or
 * createSpecialPieceByParam, and an obstacle token leads to createObstacleByParam. Every non-null
 * result is refreshed and given an edge collider. Random colours come from getLegalRandomType,
 * which redraws until isPieceLegal finds no ready match, while switchPiece advances piece_index
 * for a type and refreshAllPieces pushes the new sprite to board and pooled objects.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientCore.MatchGame.Piece;

namespace ClientCore{
public class PieceCreater
{

	/// <summary>
	/// Per piece type, the 1-based position in piece_forms of the selected form; 0 means the
	/// PieceTable default prefab. Only types 0 to 7 fit.
	/// </summary>
	public static int[] piece_index = new int[8];
	/// <summary>
	/// Filled lazily by switchPiece with each type's comma-separated m_PieceForms list.
	/// </summary>
	public static System.Collections.Generic.Dictionary<int, string[]> piece_forms = new System.Collections.Generic.Dictionary<int, string[]>();

	/// <summary>
	/// Offsets to (x-1,y), (x,y-1) and (x-1,y-1), the cells the zs4grid branch checks for an
	/// existing piece anchored there.
	/// </summary>
	public static Point[] zsgrid_offset = new Point[]
	{ 
		new Point(-1, 0), 
		new Point(0, -1), 
		new Point(-1, -1), 
	};

	/// <summary>
	/// Acts only on cells whose left or right neighbour is off the board. The collider shrinks to
	/// 0.8 by 0.69, with the Vector3 z dropped on conversion to Vector2. It shifts 0.055 left when
	/// the left neighbour is missing and right otherwise, so a cell missing both shifts left.
	/// </summary>
	public static void checkEdgeBoxCollider(BasePiece piece)
	{
		if (!GridManager.Instance().getLevelConfig().isValid(piece.x - 1, piece.y) || !GridManager.Instance().getLevelConfig().isValid(piece.x + 1, piece.y))
		{
         	 if (piece.getGameObject().GetComponent<BoxCollider2D>() != null) 
			{ 
				bool left = !GridManager.Instance().getLevelConfig().isValid(piece.x - 1, piece.y);
				piece.getGameObject().GetComponent<BoxCollider2D>().size = new Vector3(0.8f, 0.69f, 0.2f); 
				piece.getGameObject().GetComponent<BoxCollider2D>().offset = new Vector3(left?-0.055f:0.055f, 0, 0); 
			} 
		} 
	} 

	/// <summary>
	/// Reads the effect id at index in the type's PieceTable row and maps it to an effect file
	/// name.
	/// </summary>
	public static string checkPieceEffectNeedChange(int fixed_type, int index) 
	{ 
		PIECE_EFFCT_TYPE etype = (PIECE_EFFCT_TYPE)TSingleton<TableDB>.Singleton.PieceTable[fixed_type].m_PieceEffect[index]; 
		return EffectManager.getFileNameFromPieceEffctTable(etype); 
	} 

	/// <summary>
	/// Swaps the sprite only when a non-default form is selected; types outside piece_index keep
	/// their sprite.
	/// </summary>
	public static void checkPieceNeedChange(int type, GameObject piece) 
	{ 
		if (type < PieceCreater.piece_index.Length && PieceCreater.piece_index[type] != 0) 
		{ 
			piece.GetComponent<SpriteRenderer>().sprite = TSingleton<RTexture>.Singleton.LoadSprite("Prefabs/Objects", PieceCreater.getPiecePrefabName(type)); 
		} 
	} 

	/// <summary>
	/// Unlike the GameObject overload this always reloads, so a default form resolves to the table
	/// prefab name.
	/// </summary>
	public static void checkPieceNeedChange(int type, Image image) 
	{ 
		image.sprite = TSingleton<RTexture>.Singleton.LoadSprite("Prefabs/Objects", PieceCreater.getPiecePrefabName(type)); 
	}

	/// <summary>
	/// param is the whole '_'-split name, so param[0] repeats type and param[1] is its first
	/// argument; "ice_2" builds Ice with 2. The ifs test distinct strings, so at most one matches,
	/// and an unknown type returns null.
	/// </summary>
	public static BasePiece createObstacleByParam(string type, int x, int y, params string[] param)
	{
		BasePiece newPiece = null;
		if(type == "cupcake")
		{
			newPiece = new Cupcake (x, y, StringUtils.StringToInt(param[1]));
		}
		if(type == "ice")
		{
			newPiece = new Ice (x, y, StringUtils.StringToInt(param[1]));
		}
		if(type == "cake")
		{
			newPiece = new Cake (x, y, StringUtils.StringToInt(param[1]));
		}
		if(type == "wifi")
		{
			newPiece = new Wifi (x, y, StringUtils.StringToInt(param[1]));
		}
		if(type == "lock")
		{
			// A bare "lock" gives 1; any extra token, whatever its value, gives 2.
			if(param.Length == 1)
			{
				newPiece = new Lock (x, y, 1);
			}
			else
			{
				newPiece = new Lock (x, y, 2);
			}
		}
		if(type == "chess")
		{
			newPiece = new Chess (x, y);
		}
		if(type == "jam")
		{
			newPiece = new Jam (x, y);
			GridManager.Instance().m_grids[x, y].jamPiece = newPiece;
		}
		if(type == "stream")
		{
			newPiece = new Stream (x, y);
		}
		if(type == "strawberry")
		{
			newPiece = new Strawberry (x, y, StringUtils.StringToInt(param[1]));
		}
		if(type == "biscuits")
		{
			newPiece = new Biscuits (x, y, StringUtils.StringToInt(param[1]));
		}
		if(type == "collect")
		{
			newPiece = new Collect (x, y, 1);
		}
		if(type == "blackchoc")
		{
			newPiece = new Blackchoc (x, y);
		}
		if(type == "shield")
		{
			newPiece = new Shield (x, y, 1);
		}
		if(type == "tree")
		{
			// Tree takes param[1] as a string and param[2] as a number, so it needs at least three
			// tokens.
			newPiece = new ClientCore.MatchGame.Piece.Tree (param[1], x, y, StringUtils.StringToInt(param[2]));
		}
		if(type == "coom")
		{
			newPiece = new Coom (x, y);
		}
		if(type == "yun")
		{
			newPiece = new Cloud (x, y, StringUtils.StringToInt(param[1]));
		}
		if(type == "zs4grid")
		{
			for(int i=0;i<zsgrid_offset.Length;i++)  
			{
				Point pos = zsgrid_offset[i] + new Point(x, y);
				// Reuses a zs4grid that is the middle piece of a neighbouring cell and anchored at
				// that very cell, so several cells share one object; a new ZsGrid is made only
				// when none is found.
				if(GridManager.Instance().getLevelConfig().isValid(pos.x,pos.y) && GridManager.Instance().m_grids[pos.x, pos.y].middlePiece != null && GridManager.Instance().m_grids[pos.x, pos.y].middlePiece.name == "zs4grid" && GridManager.Instance().m_grids[pos.x, pos.y].middlePiece.x == pos.x && GridManager.Instance().m_grids[pos.x, pos.y].middlePiece.y == pos.y)
				{
					newPiece = GridManager.Instance().m_grids[pos.x, pos.y].middlePiece;  
				}
			}
			if(newPiece == null)
			{
				newPiece = new ZsGrid (x, y);
			}
		}
		if(type == "whitechoc")
		{
			newPiece = new Whitechoc (x, y, StringUtils.StringToInt(param[1]));
		}
		if(type == "zs" && param[1] == "iceroad")
		{
			newPiece = new ZsRoad (x, y);
		}
		// The length check guards param[2]; the "yuansu" variants differ only by that third token,
		// with ZsPocket given 311 for add5 and 312 for jf.
		if(type == "zs" && param[1] == "yuansu" && param.Length > 2 && param[2] == "gift")
		{
			newPiece = new ZsGift (x, y);
		}
		if(type == "zs" && param[1] == "yuansu" && param.Length > 2 && param[2] == "add5")
		{
			newPiece = new ZsPocket (x, y, 1, 311);
		}
		if(type == "zs" && param[1] == "yuansu" && param.Length > 2 && param[2] == "jf")
		{
			newPiece = new ZsPocket (x, y, 1, 312);
		}
		if(type == "zs" && param[1] == "yuansu" && param.Length > 2 && param[2] == "pz")
		{
			newPiece = new ZsFirework (x, y);
		}
		if(type == "flipdoor")
		{ 
			newPiece = new FlipDoor (x, y, StringUtils.StringToInt (param [1])); 
		}
		if(type == "jellymachine")
		{
			newPiece = new JellyMachine (x, y);
		}
		if(type == "bees")
		{
			newPiece = new Bees (x, y);
		}
		if(type == "popsicle")
		{
			newPiece = new Popsicle (x, y, StringUtils.StringToInt(param[1]));
		}
		if(type == "honeyPot")
		{
			newPiece = new HoneyPot (x, y, StringUtils.StringToInt(param[1]));
		}
		if (type == "DaGongJi") 
		{
			newPiece = new DaGongJi (x, y, StringUtils.StringToInt(param [1]));
			// The same instance is stored as middle piece of (x+1,y), (x+1,y+1) and (x,y+1); the
			// cell (x,y) itself is not written here.
			GridManager.instance.m_grids[x + 1, y].middlePiece = newPiece;
			GridManager.instance.m_grids[x + 1, y + 1].middlePiece = newPiece;
			GridManager.instance.m_grids[x, y + 1].middlePiece = newPiece;
		}
		if(type == "mouse")
		{
			newPiece = new Mouse (x, y, StringUtils.StringToInt(param[1]));
		}
		if(type == "gasfish")
		{
			newPiece = new GasFish (x, y, StringUtils.StringToInt(param[1]));
		}
		return newPiece;
	}

	/// <summary>
	/// With "random", a legal colour is drawn and rebuilt through createPieceByConfigName.
	/// Otherwise, unless isRandomPiece is set, each piece_setting entry in the
	/// cryDianBeauty..cryShuiJing range whose prefab name splits into this colour plus digitalBomb
	/// or crystalBall is rolled. Each roll draws a fresh Random.value against count/100, so count
	/// 25 gives 25%, and the first hit returns.
	/// </summary>
	public static BasePiece createPieceByColor(string color, int x, int y)
	{
		if (color == "random") {
			string configColor = getLegalRandomType(x, y);
			return createPieceByConfigName (configColor, x, y);
		}
		if (!GridManager.Instance ().isRandomPiece) {
			char[] split = { '_' };
			for (int i = 0; i < GridManager.Instance ().level.config.piece_setting.Length; ++i) {
				if (GridManager.Instance ().level.config.piece_setting [i].piece >= (int)ePiece.cryDianBeauty && GridManager.Instance ().level.config.piece_setting [i].piece <= (int)ePiece.cryShuiJing) {
					string[] piece_config = Common.getPiecePrefabNameByID(GridManager.Instance ().level.config.piece_setting [i].piece).Split (split); 
					if (piece_config [0] == color) { 
						float rand = Random.value; 
						if (piece_config [1] == "digitalBomb" && rand < GridManager.Instance ().level.config.piece_setting [i].count / 100f) { 
							return new DigitalBomb (x, y, color); 
						} else if (piece_config [1] == "crystalBall" && rand < GridManager.Instance ().level.config.piece_setting [i].count / 100f) { 
							return new CrystalBall (x, y, color); 
						} 
					} 
				}
			}
		}
		return new NormalPiece(x, y, color);
	}

	public static BasePiece createPieceByColorGroup(int index, int x, int y)
	{
		// index is the number from a one-character second token, e.g. "<colour>_2" gives group 2.
		return new NormalPiece (x, y, GridManager.Instance ().pieceControl.getRandomGroupType (index));
	}

	public static BasePiece createPieceByConfigName(string name, int x, int y)
	{
		BasePiece newPiece = null;
		string normalKey = name;
		switch(normalKey)
		{
		case "rainbow":
			newPiece = new Rainbow(x, y, "rainbow", 10);
			break;
		default:
			newPiece = createPieceBySplitConfigName(name, x, y);
			break;
		}
		// Unrecognised names yield null and skip the refresh and collider step.
		if (newPiece != null) {
			newPiece.refreshComponent ();
			PieceCreater.checkEdgeBoxCollider (newPiece);
		}

		return newPiece;
	}

	public static BasePiece createPieceBySplitConfigName(string name, int x, int y)
	{
		BasePiece newPiece = null;
		char[] split = { '_' };
		string[] configAndState = name.Split (split);
		// A colour alone becomes a colour piece, plus one character a group piece, plus a special
		// word a special piece. A colour followed by any other longer token returns null, as does
		// a first token that is neither colour, special nor obstacle.
		if (Common.isStringAColor (configAndState [0]) || Common.isStringASpecial (configAndState [0])) {
			if (configAndState.Length == 1) {
				return createPieceByColor (configAndState [0], x, y);
			} else if (configAndState [1].Length == 1) {
				return createPieceByColorGroup (StringUtils.StringToInt (configAndState [1]), x, y);
			} 
			else if (Common.isStringASpecial (configAndState [1])) {
				return createSpecialPieceByParam (configAndState [1], configAndState [0], x, y, configAndState);
			}
		} else if (Common.isStringAObstacle (configAndState [0])) {
			newPiece = createObstacleByParam (configAndState [0], x, y,configAndState);
		}
		return newPiece;
	}

	public static BasePiece createSpecialPieceByParam(string type, string color, int x, int y, params string[] param)
	{
		BasePiece newPiece = null;
		// With "<colour>_wrapped_fish_v", type is "wrapped" and the fourth token "v" sets the flag
		// true; any other fourth token sets it false.
		if (param.Length > 2 && param [2] == "fish") {
			return new CombianFish(x, y, getColorByConfig(color, false), type, param [3] == "v");
		} 
		// All four sizes build the same Bomb; the size word is not passed on.
		if(type == "Little" || type == "Small" || type == "Middle" || type == "Large")
		{
			newPiece = new Bomb(x, y, getColorByConfig(color, false));
		}
		if(type == "fish")
		{
			newPiece = new Fish(x, y, getColorByConfig(color, false));
		}
		if(type == "wrapped")
		{
			newPiece = new Wrapped(x, y, getColorByConfig(color, false));
		}
		if(type == "xshape")
		{
			newPiece = new XShape(x, y, getColorByConfig(color, false));
		}
		if(type == "coloring")
		{
			newPiece = new Coloring(x, y, getColorByConfig(color, false));
		}
		if(type == "digitalBomb")
		{
			newPiece = new DigitalBomb(x, y, getColorByConfig(color, false));
		}
		if(type == "crystalBall")
		{
			newPiece = new CrystalBall(x, y, getColorByConfig(color, false));
		}
		return newPiece;
	}

	public static string getColorByConfig (string _color, bool needChess)
	{
		// The checks run in order, so a random draw returning "chess" is still replaced by
		// m_colors[0] when needChess is false.
		string color = _color;
		if (color == "random") {
			color = GridManager.Instance ().pieceControl.getRandomType ();
		}
		if (color == "chess" && !needChess) {
			color = GridManager.Instance ().pieceControl.m_colors [0];
		}
		return color;
	}

	public static string getLegalRandomType(int x, int y)
	{
		// Keeps drawing until isPieceLegal accepts the colour for (x,y); the loop has no other
		// exit.
		string random = GridManager.Instance ().pieceControl.getRandomType ();
		while (!isPieceLegal(x, y, random))
		{
			random = GridManager.Instance ().pieceControl.getRandomType ();
		}
		return random;
	}

   public static string getPiecePrefabName(int type) 
    { 
            // A stored index of 2 selects piece_forms[type][1], the second form.
            int getFromTable = piece_index[type]; 
            if (getFromTable != 0) 
            { 
                return TSingleton<PrefabPoolManager>.Singleton.GetPrefabName(piece_forms[type][getFromTable-1]); 
            } 
 
            return TSingleton<PrefabPoolManager>.Singleton.GetPrefabName(TSingleton<TableDB>.Singleton.PieceTable[type].m_PiecePrefab); 
    } 

	/// <summary>
	/// Rejects a colour that would complete, with existing middle-layer colours, a line of three or
	/// a 2x2 square in any corner around (x,y). Lines count two on one side or one on each side,
	/// with x bounded by the column count and y by the row count. Checks stop at the first
	/// rejection; e.g. (x-1,y) and (x+1,y) both that colour is rejected.
	/// </summary>
	public static bool isPieceLegal(int x, int y, string color)
	{
		int rows = GridManager.Instance().level.getRow();
		int cows = GridManager.Instance().level.getColumn();

		bool xResult = true;
		bool yResult = true;

		if (xResult && yResult)
		{
			if (x > 1 && color == GridManager.Instance ().m_grids [x - 1, y].getMiddlePieceColor () && color == GridManager.Instance ().m_grids [x - 2, y].getMiddlePieceColor ()) {
				xResult = false;
			}
		}
		if (xResult && yResult)
		{
			if (x < cows - 2 && color == GridManager.Instance ().m_grids [x + 1, y].getMiddlePieceColor () && color == GridManager.Instance ().m_grids [x + 2, y].getMiddlePieceColor ()) {
				xResult = false;
			}
		}
		if (xResult && yResult)
		{
			if (y > 1 && color == GridManager.Instance ().m_grids [x, y - 1].getMiddlePieceColor () && color == GridManager.Instance ().m_grids [x, y - 2].getMiddlePieceColor ()) {
				yResult = false;
			}
		}
		if (xResult && yResult)
		{
			if (y < rows - 2 && color == GridManager.Instance ().m_grids [x, y + 1].getMiddlePieceColor () && color == GridManager.Instance ().m_grids [x, y + 2].getMiddlePieceColor ()) {
				yResult = false;
			}
		}

		if (xResult && yResult)
		{
			if (x > 0 && y > 0 && color == GridManager.Instance ().m_grids [x, y - 1].getMiddlePieceColor () && color == GridManager.Instance ().m_grids [x - 1, y].getMiddlePieceColor () && color == GridManager.Instance ().m_grids [x - 1, y - 1].getMiddlePieceColor ()) {
				xResult = false;
			}
		}
		if (xResult && yResult)
		{
			if (x < cows-1 && y > 0 && color == GridManager.Instance ().m_grids [x+1, y].getMiddlePieceColor () && color == GridManager.Instance ().m_grids [x+1, y - 1].getMiddlePieceColor () && color == GridManager.Instance ().m_grids [x, y-1].getMiddlePieceColor ()) {
				xResult = false;
			}
		}
		if (xResult && yResult)
		{
			if (x < cows- 1 && y < rows-1 && color == GridManager.Instance ().m_grids [x + 1, y].getMiddlePieceColor () && color == GridManager.Instance ().m_grids [x, y + 1].getMiddlePieceColor () && color == GridManager.Instance ().m_grids [x+1, y + 1].getMiddlePieceColor ()) {
				xResult = false;
			}
		}
		if (xResult && yResult)
		{
			if (x > 0 && y < rows-1 && color == GridManager.Instance ().m_grids [x, y + 1].getMiddlePieceColor () && color == GridManager.Instance ().m_grids [x - 1, y].getMiddlePieceColor () && color == GridManager.Instance ().m_grids [x-1, y + 1].getMiddlePieceColor ()) {
				xResult = false;
			}
		}
		if (xResult && yResult)
		{
			if (x > 0 && x < cows - 1 && color == GridManager.Instance ().m_grids [x - 1, y].getMiddlePieceColor () && color == GridManager.Instance ().m_grids [x + 1, y].getMiddlePieceColor ()) {
				xResult = false;
			}
		}
		if (xResult && yResult)
		{
			if (y > 0 && y < rows - 1 && color == GridManager.Instance ().m_grids [x, y - 1].getMiddlePieceColor () && color == GridManager.Instance ().m_grids [x, y + 1].getMiddlePieceColor ()) {
				yResult = false;
			}
		}

		return (xResult && yResult);
	}

	public static void refreshAllPieces(int type) 
	{ 
		GridManager manager=GridManager.Instance(); 
		// Walks a fixed 12 by 9 block of cells rather than the level's row and column counts.
		for(int X=0; X < 12; X++) 
		{ 
			for(int Y=0; Y < 9; Y++) 
			{ 
				if(manager.m_grids[X, Y].middlePiece != null && manager.m_grids[X, Y].middlePiece.Type() == type) 
				{ 
					// Plain "normal" pieces get their sprite swapped directly; other pieces of
					// this type are cast to NormalPiece and refresh themselves.
					if(manager.m_grids[X, Y].middlePiece.name == "normal") 
					{ 
						manager.m_grids[X, Y].middlePiece.m_piece.GetComponent<SpriteRenderer>().sprite = TSingleton<RTexture>.Singleton.LoadSprite("Prefabs/Objects", getPiecePrefabName(type)); 
					} 
					else { 
						((NormalPiece)manager.m_grids[X, Y].middlePiece).refreshPiece(); 
					} 
				} 
			} 
		} 
		// For types below 7, objects waiting in the PIECE pool under this type's colour name also
		// get the new sprite, so reused objects match.
		if(type < 7) 
		{ 
			System.Collections.Generic.Dictionary<string, PrefabPool> pool_group = TSingleton<PrefabPoolManager>.Singleton.GetPoolByType(PREFAB_TYPE.PIECE); 
			for(int i=pool_group.Count - 1;i>=0;i--) 
			{ 
				string color = Common.getPieceColorByType(type); 
				if(pool_group.ContainsKey(Common.getPieceColorByType(type))) 
				{ 
					PrefabPool pool = pool_group[color]; 
					foreach(GameObject go in pool.GetQuere()) 
					{ 
						go.GetComponent<SpriteRenderer>().sprite = TSingleton<RTexture>.Singleton.LoadSprite("Prefabs/Objects", getPiecePrefabName(type)); 
					} 
				} 
			} 
		} 
	} 
 
	public static void switchPiece(int type) 
	{ 
		if(!piece_forms.ContainsKey(type)) 
		{ 
			char[] split = {','}; 
			PieceCreater.piece_forms.Add(type, TSingleton<TableDB>.Singleton.PieceTable[type].m_PieceForms.Split(split)); 
		} 
		// Cycles 0, 1, ..., Length, 0: with three forms the index goes 0,1,2,3,0, where 0 is the
		// table default and 1 to 3 pick piece_forms entries.
		if(PieceCreater.piece_index[type] == PieceCreater.piece_forms[type].Length) 
		{ 
			PieceCreater.piece_index[type] = 0; 
		} 
		else{ 
			PieceCreater.piece_index[type]++; 
		} 
		refreshAllPieces(type); 
	}

}
}
