/*
 * Reads one row of a client table from its tab-separated cells, one cell per Parse, in the order the
 * row's MapData asks for them. Arrays are comma-separated inside a cell; numbers use the invariant
 * culture. An empty (or missing) cell leaves a number at the row's default and gives an empty string
 * or array. A cell that does not parse is logged and leaves the value as it was.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace ClientCore
{
    public class TextSerializer : ISerializer
    {
        public const char TAB = '\t';
        const char ARRAY_SEPARATOR = ',';

        private readonly string m_Table;
        private readonly string[] m_Cells;
        private int m_Next;
        private int m_CurrentID;
        private bool m_CheckColumn;

        public TextSerializer(string table, string[] cells)
        {
            m_Table = table;
            m_Cells = cells;
        }

        private string NextCell()
        {
            string cell = m_Next < m_Cells.Length ? m_Cells[m_Next].Trim() : string.Empty;
            m_Next++;
            return cell;
        }

        private void LogBadCell(string cell)
        {
            Debug.LogErrorFormat("Table {0}: row {1} column {2} cannot read \"{3}\"", m_Table, m_CurrentID, m_Next - 1, cell);
        }

        private bool TryNumber<N>(string cell, TryParseNumber<N> parse, ref N value)
        {
            if (cell.Length == 0)
                return false;
            N parsed;
            if (!parse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
            {
                LogBadCell(cell);
                return false;
            }
            value = parsed;
            return true;
        }

        private delegate bool TryParseNumber<N>(string s, NumberStyles style, IFormatProvider provider, out N result);

        public override ISerializer Parse(ref int value)
        {
            TryNumber<int>(NextCell(), int.TryParse, ref value);
            return this;
        }

        public override ISerializer Parse(ref long value)
        {
            TryNumber<long>(NextCell(), long.TryParse, ref value);
            return this;
        }

        public override ISerializer Parse(ref float value)
        {
            TryNumber<float>(NextCell(), float.TryParse, ref value);
            return this;
        }

        public override ISerializer Parse(ref string value)
        {
            value = NextCell();
            return this;
        }

        public override ISerializer Parse(ref uint value)
        {
            TryNumber<uint>(NextCell(), uint.TryParse, ref value);
            return this;
        }

        public override ISerializer Parse(ref ulong value)
        {
            TryNumber<ulong>(NextCell(), ulong.TryParse, ref value);
            return this;
        }

        private string[] NextArray()
        {
            return NextCell().Split(new char[] { ARRAY_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
        }

        public override ISerializer Parse(ref int[] value)
        {
            string[] items = NextArray();
            value = new int[items.Length];
            for (int i = 0; i < items.Length; i++)
                TryNumber<int>(items[i].Trim(), int.TryParse, ref value[i]);
            return this;
        }

        public override ISerializer Parse(ref float[] value)
        {
            string[] items = NextArray();
            value = new float[items.Length];
            for (int i = 0; i < items.Length; i++)
                TryNumber<float>(items[i].Trim(), float.TryParse, ref value[i]);
            return this;
        }

        public override ISerializer Parse(ref string[] value)
        {
            string[] items = NextArray();
            for (int i = 0; i < items.Length; i++)
                items[i] = items[i].Trim();
            value = items;
            return this;
        }

        public override void SetCheckColumn(bool isCheck)
        {
            m_CheckColumn = isCheck;
        }

        public override void SetCurrentID(int id)
        {
            m_CurrentID = id;
        }

        public override void SkipField()
        {
            m_Next++;
        }

        /// <summary>
        /// With the check on, warns when the row has cells that no column read.
        /// </summary>
        public void CheckColumns()
        {
            if (m_CheckColumn && m_Next < m_Cells.Length)
            {
                Debug.LogWarningFormat("Table {0}: row {1} has {2} cells, {3} are read", m_Table, m_CurrentID, m_Cells.Length, m_Next);
            }
        }
    }
}
