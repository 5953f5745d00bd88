/*
 * Records one player move as a type, a board position and a direction, and converts it to and from
 * text. ToString writes the three parts joined by "|". LoadFromString takes newline-separated
 * lines in that layout, where each point part holds two comma-separated integers, and rebuilds one
 * item per line in order.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using TagLog;

namespace ClientCore.MatchGame.Util
{
    /// <summary>
    /// 长度固定
    /// </summary>
    public struct OperationItem
    {
        //操作类型
        public GAME_RECORD_ITEM_TYPE type;
        /// <summary>
        /// 所要操作的位置
        /// </summary>
        public Point position;

        /// <summary>
        /// 所要操作的方向
        /// </summary>
        public Point direction;

        public OperationItem(GAME_RECORD_ITEM_TYPE _type, Point _pos, Point _direct)
        {
            type = _type;
            position = _pos;
            direction = _direct;
        } 

        /// <summary>
        /// 2个结构｜
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // LoadFromString splits on "|" and ",", so the text Point.ToString gives must contain
            // no pipe and must split on one comma into x and y.
            return StringUtils.LinkText((int)type, "|",
                          position.ToString(), "|",
                direction.ToString()
                ); 

        }

        public static List<OperationItem> LoadFromString(string str)
        {
            List<OperationItem> recordList = new List<OperationItem>();
            // Splits only on the current platform's newline, so text saved with a different line
            // ending stays as one line. An empty line, such as the one after a trailing newline,
            // holds no record and is skipped.
            string[] recordStrArr = Regex.Split(str, System.Environment.NewLine, RegexOptions.IgnoreCase);


            for (int i = 0; i < recordStrArr.Length; i++)
            {
                if (string.IsNullOrEmpty(recordStrArr[i]))
                    continue;
                OperationItem item = new OperationItem();

                string[] keyvalue = recordStrArr[i].Split('|');
                item.type = (GAME_RECORD_ITEM_TYPE)StringUtils.StringToInt(keyvalue[0]);

                // Example: the line "1|3,4|0,1" gives type 1, position (3,4) and direction (0,1).
                string[] positionstr = keyvalue[1].Split(',');
                item.position = new Point(StringUtils.StringToInt(positionstr[0]), StringUtils.StringToInt(positionstr[1]));

                string[] directionstr = keyvalue[2].Split(',');
                item.direction = new Point(StringUtils.StringToInt(directionstr[0]), StringUtils.StringToInt(directionstr[1]));
                recordList.Add(item);
            }

            return recordList;
        }
    }
}
