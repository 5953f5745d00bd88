/*
 * Records the player's swaps together with the random seed so a level can be replayed, and replays
 * a stored record one swap per PlayOperation call. init must run before LogOperation, because it
 * creates the list and writes a SEED item followed by a LEVEL item. LoadOperation instead fills
 * the list from an embedded record, reseeds Unity's random generator from it and turns recording
 * off, so isRecord selects between recording and replay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ClientCore.MatchGame.Piece;

namespace ClientCore.MatchGame.Util
{
    public class OperationLogger : TSingleton<OperationLogger> 
	{

		public bool isRecord;
		public List<OperationItem> operation_list;
		public int random_seed;

        private OperationLogger()
        {
        }

		public void init(int level)
		{
			isRecord = true;
			operation_list = new List<OperationItem>();
			setRandomSeed(level);
		}

		public void LoadOperation()
		{

			string operation_data = "0|1464415791,0|0,0\r\n"
				+ @"1|3,8|-1,0" + "\r\n"
				+ @"1|1,3|1,0" + "\r\n"
				+ @"1|7,3|-1,0"+ "\r\n"
				+ @"1|2,1|0,-1"+ "\r\n"
				+ @"1|4,6|-1,0"+ "\r\n"
				+ @"1|6,6|-1,0"+ "\r\n"
				+ @"1|6,8|0,-1"+ "\r\n"
				+ @"1|5,1|0,-1"+ "\r\n"
				+ @"1|2,7|0,-1"+ "\r\n"
				+ @"1|2,6|0,-1"+ "\r\n"
                + @"1|6,7|-1,0" + "\r\n"
                + @"1|1,7|0,-1" + "\r\n"
                + @"1|4,6|0,-1" + "\r\n"
                + @"1|3,2|1,0" + "\r\n"
                + @"1|5,2|0,-1" + "\r\n"
                + @"1|6,6|0,-1" + "\r\n"
                + @"1|3,2|0,-1" + "\r\n"
                + @"1|5,2|0,-1" + "\r\n"
                + @"1|4,3|-1,0" + "\r\n"
                + @"1|6,4|-1,0" + "\r\n"
                + @"1|4,5|1,0" + "\r\n"
                + @"1|5,3|0,-1" + "\r\n"
                + @"1|1,3|1,0" + "\r\n"
                + @"1|5,2|0,-1" + "\r\n"
                + @"1|2,2|0,-1";


			operation_list = OperationItem.LoadFromString(operation_data);
			
			// The record's first item carries the seed in position.x, which is where setRandomSeed
			// writes it. That item and an optional LEVEL item after it are removed so only moves
			// remain.
			UnityEngine.Random.InitState(operation_list[0].position.x);

			operation_list.RemoveAt(0);
			if (operation_list[0].type == GAME_RECORD_ITEM_TYPE.LEVEL)
				operation_list.RemoveAt(0);

			isRecord = false;
		}

		public void LogOperation (Point position, Point direction)
		{
			if(isRecord)
			{
				operation_list.Add(new OperationItem(GAME_RECORD_ITEM_TYPE.MOVE,position,direction));
			}
		}

		public void PlayOperation()
		{
			// Each call consumes the oldest move; nothing happens while recording or once the list
			// is empty.
			if (!isRecord && operation_list.Count > 0) {
				OperationItem _item = operation_list[0];
				GridManager.Instance().SwapPiece(_item.position.x,_item.position.y,_item.direction);
				operation_list.RemoveAt(0);
			}
		}

		public void SaveOperation()
		{
			ToolsFunctions.LogRecord(ToolsFunctions.ListToString<OperationItem>(operation_list));
		}

		private void setRandomSeed (int level)
		{
			// The seed is the number of whole seconds since the Unix epoch, converted through a
			// string to an int. It is stored in the first item so a replay can reseed the same
			// way.
			TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
			string _id = Convert.ToInt32(ts.TotalSeconds).ToString();
			random_seed = StringUtils.StringToInt(_id);
			UnityEngine.Random.InitState(random_seed);
			operation_list.Add(new OperationItem(GAME_RECORD_ITEM_TYPE.SEED,new Point(random_seed,0),new Point(0,0)));

			// The LEVEL item stores the local date digits in position.x, the time digits in
			// position.y and the level in direction.x.
			string[] dates = DateTime.Now.ToString("yyyyMMdd-HHmmss").Split('-');
			operation_list.Add(new OperationItem(GAME_RECORD_ITEM_TYPE.LEVEL,new Point(StringUtils.StringToInt(dates[0]), StringUtils.StringToInt(dates[1])), new Point(level,0)));
		}


    }
}
