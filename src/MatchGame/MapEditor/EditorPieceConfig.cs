/*
 * Static tables of piece names and ids used by the editor, plus obstacle lists loaded from the
 * obstacle table. initBasic must run before initFromTable, since it creates the collections that
 * initFromTable fills.
 */
using System.Collections.Generic;
using ClientCore;

namespace MatchGame.MapEditor
{
	public class EditorPieceConfig
	{
		public static Dictionary<string, int> obstacle_layer;

		public static string[] piece_additional = new string[8]
		{
			"random",
			"random_1",
			"random_2",
			"random_3",
			"random_4",
			"random_5",
			"random_6",
			"rainbow"
		};

		/// <summary>
		/// Matched to piece_additional by index: random is -10, random_1 is -11, and rainbow is 7.
		/// </summary>
		public static int[] piece_additional_id = new int[8]
		{
			-10,
			-11,
			-12,
			-13,
			-14,
			-15,
			-16,
			7
		};

		public static string[] piece_colors = new string[7]
		{
			"blue",
			"green",
			"orange",
			"purple",
			"red",
			"yellow",
			"random"
		};

		public static string[] piece_specials = new string[9]
		{
			string.Empty,
			"_fish",
			"_striped_h",
			"_striped_v",
			"_striped_fish",
			"_wrapped",
			"_wrapped_fish",
			"_digitalBomb",
			"_crystalBall"
		};

		/// <summary>
		/// Matched to piece_specials by index; for example, _striped_h is 10 and the empty suffix
		/// is 0.
		/// </summary>
		public static int[] piece_specials_id = new int[9]
		{
			0,
			40,
			10,
			20,
			50,
			30,
			60,
			70,
			80
		};

		public static string[] specials_colors = new string[4]
		{
			"Little",
			"Small",
			"Middle",
			"Large"
		};

		public static int[] specials_piece_id = new int[1];

		public static List<string> obstacles;

		public static List<int> obstacles_id;

		/// <summary>
		/// Set to the level name by EditorRungame.runGame.
		/// </summary>
		public static string lastLevel = string.Empty;

		public EditorPieceConfig()
		{
		}

		public static void initBasic(EditorPieceManager manager)
		{
			obstacles = new List<string>();
			obstacles_id = new List<int>();
			obstacle_layer = new Dictionary<string, int>();
			manager.registerPieceNames("clear", "清");
			manager.registerPieceNames("floor", "开关");
			initFromTable();
		}

		public static void initFromTable()
		{
			TSingleton<TableDB>.Singleton.LoadTables();
			for (int i = 0; i < TSingleton<TableDB>.Singleton.ObstacleTable.RowCount(); i++)
			{
				TableObstacle rowByIndex = TSingleton<TableDB>.Singleton.ObstacleTable.GetRowByIndex(i);
				// Only rows with a layer below 4 are kept. obstacle_layer keeps the first layer
				// seen for each path, while obstacles and obstacles_id take every kept row, so
				// they can repeat a path.
				if (rowByIndex.m_ObstacleLayer < 4)
				{
					if (!obstacle_layer.ContainsKey(rowByIndex.m_ObstaclePath))
					{
						obstacle_layer.Add(rowByIndex.m_ObstaclePath, rowByIndex.m_ObstacleLayer);
					}
					obstacles.Add(rowByIndex.m_ObstaclePath);
					obstacles_id.Add(rowByIndex.m_ID);
				}
			}
		}
	}
}
