/*
 * One client table: the rows of a tab-separated text file (see TextSerializer), reachable by their
 * int ID and, in file order, by index. Load clears the table before filling it, so loading again
 * gives the same rows. The text is read from the file under Application.dataPath when it is there
 * (editor), else from the "config/client" bundle. A missing file or row is logged, not thrown.
 */
using System.Collections.Generic;
using System.IO;
using Loxodon.Framework.Contexts;
using UnityEngine;

namespace ClientCore
{
    public class Table<T> where T : TableInterface, new()
    {
        private readonly List<T> m_Rows = new List<T>();
        private readonly Dictionary<int, T> m_RowMap = new Dictionary<int, T>();
        private string m_Path;

        public void Load(string path)
        {
            m_Rows.Clear();
            m_RowMap.Clear();
            m_Path = path;

            string text = ReadText(path);
            if (text == null)
            {
                Debug.LogErrorFormat("Table file not found: {0}", path);
                return;
            }

            string[] lines = text.Split('\n');
            // The first line names the columns.
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Length == 0 || line[0] == '#')
                    continue;

                TextSerializer s = new TextSerializer(path, line.Split(TextSerializer.TAB));
                s.SetCheckColumn(true);
                T row = new T();
                row.MapData(s);
                s.CheckColumns();

                int id = row.GetIndex();
                T old;
                if (m_RowMap.TryGetValue(id, out old))
                {
                    Debug.LogWarningFormat("Table {0}: row {1} appears twice, the last one is kept", path, id);
                    m_Rows.Remove(old);
                }
                m_RowMap[id] = row;
                m_Rows.Add(row);
            }
        }

        private static string ReadText(string path)
        {
            string file = Application.dataPath + "/" + path;
            if (File.Exists(file))
                return File.ReadAllText(file).TrimStart('\uFEFF');

            AssetBundleManager bundleManager = Context.GetApplicationContext().GetService<AssetBundleManager>();
            if (bundleManager == null)
                return null;
            TextAsset asset = bundleManager.LoadText("config/client", path);
            return asset != null ? asset.text.TrimStart('\uFEFF') : null;
        }

        public T this[int id]
        {
            get
            {
                T row;
                if (m_RowMap.TryGetValue(id, out row))
                    return row;
                Debug.LogErrorFormat("Table {0}: no row {1}", m_Path, id);
                return null;
            }
        }

        public bool ContainsRow(int id)
        {
            return m_RowMap.ContainsKey(id);
        }

        public int RowCount()
        {
            return m_Rows.Count;
        }

        public T GetRowByIndex(int index)
        {
            return m_Rows[index];
        }
    }
}
