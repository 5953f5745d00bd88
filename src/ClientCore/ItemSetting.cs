/*
 * Keeps the player's item inventory as counts keyed by item ID plus expiry time, where -1 means no
 * expiry. itemMap holds every stack. m_ItemLimitMap additionally indexes the timed stacks under
 * their time-limit ID, sorted by expiry through ItemKey.CompareTo, so the two maps must change
 * together. addItem and Parse bring stacks in through addItemDataIntoMap, Format writes them back
 * out, and the count and use methods read both maps and prune expired stacks.
 * generateTimeLimitIndex fills in missing limit IDs in the item table, which addItemDataIntoMap
 * relies on for grouping.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Linq;

namespace ClientCore
{
    public class ItemSetting : ISettingInterface
    {
        /// <summary>
        /// Every stack, timed or not. Adding an existing key adds to its count instead of creating
        /// a new entry.
        /// </summary>
        public Dictionary<ItemKey, int> itemMap = new Dictionary<ItemKey, int>();
        /// <summary>
        /// The outer key is a time-limit ID. Inner stacks are ordered by earliest expiry first,
        /// with non-expiring keys last.
        /// </summary>
        public readonly SortedDictionary<int, SortedDictionary<ItemKey, int>> m_ItemLimitMap = new SortedDictionary<int, SortedDictionary<ItemKey, int>>();

        /// <summary>
        /// Timed rows get an expiry of server time plus m_ItemTimeLimit seconds. For example, a
        /// limit of 3600 at server time 1000 gives the key (id, 4600), while a row with limit -1
        /// gives (id, -1). An unknown ID is logged and returns false.
        /// </summary>
        public bool addItem(int id, int quantity)
        {
            if (!TableDB.Singleton.ItemTable.ContainsRow(id))
            {
                ToolsFunctions.LogError(StringUtils.LinkText("add item error! id id error:", id));
                return false;
            }

            var item = TableDB.Singleton.ItemTable[id];
            var getTime = -1;
            if (item.m_ItemTimeLimit > -1)
            {
                getTime = item.m_ItemTimeLimit + SystemTime.Singleton.ServerTimeSecond;
            }
            var type = TableDB.Singleton.ItemTable[id].m_ItemType;

            addItemDataIntoMap(new ItemData(id, getTime, quantity));
            return true;
        }

        /// <summary>
        /// Equal keys merge by summing. For example, two adds of the same timed item within the
        /// same server second land on one stack.
        /// </summary>
        private void addItemDataIntoMap(ItemData data)
        {
            if (itemMap.ContainsKey(data.key))
            {
                var t = data.key;
                itemMap[t] = itemMap[t] + data.value;
            }
            else
            {
                itemMap.Add(data.key, data.value);
            }

            // Only timed stacks enter the limit index. They are grouped by the row's
            // m_ItemTimeLimitID, so different items that share a limit ID share one bucket.
            if (data.key.getTime != -1)
            {
                var indexId = TableDB.Singleton.ItemTable[data.key.id].m_ItemTimeLimitID;
                if (m_ItemLimitMap.ContainsKey(indexId))
                {
                    if (m_ItemLimitMap[indexId].ContainsKey(data.key))
                    {
                        var t = data.key;
                        m_ItemLimitMap[indexId][t] = m_ItemLimitMap[indexId][t] + data.value;
                    }
                    else
                    {
                        m_ItemLimitMap[indexId].Add(data.key, data.value);
                    }
                }
                else
                {
                    var temp = new SortedDictionary<ItemKey, int>();
                    temp.Add(data.key, data.value);
                    m_ItemLimitMap.Add(indexId, temp);
                }
            }
        }

        public void Clear()
        {
            itemMap.Clear();
            m_ItemLimitMap.Clear();
        }

        /// <summary>
        /// Each stack is written as ItemData JSON followed by "|", so any non-empty output ends in
        /// "|". Parse depends on that trailing separator.
        /// </summary>
        public string Format()
        {
            var sb = new StringBuilder();
            foreach (var itemData in itemMap)
            {
                var data = new ItemData(itemData.Key.id, itemData.Key.getTime, itemData.Value);
                sb.Append(JsonUtility.ToJson(data));
                sb.Append("|");
            }

            return sb.ToString();
        }

        /// <summary>
        /// A timed row without a limit ID gets its own ID, so useItem and getItemCount(int) can
        /// find its bucket by item ID. Run this before timed items are added.
        /// </summary>
        public void generateTimeLimitIndex()
        {
            for (int i = 0; i < TableDB.Singleton.ItemTable.RowCount(); i++)
            {
                var row = TableDB.Singleton.ItemTable.GetRowByIndex(i);
                if (row != null && row.m_ItemTimeLimit != -1 && row.m_ItemTimeLimitID == -1)
                {
                    row.m_ItemTimeLimitID = row.m_ID;
                }
            }
        }

        /// <summary>
        /// Looks up an exact id-and-expiry key. An absent timed key returns 0.
        /// </summary>
        public int getItemCount(ItemKey key)
        {
            //判断是否有这种道具
            if (!itemMap.ContainsKey(key))
            {
                if (key.getTime != -1)
                {
                    return 0;
                }

                for (int i = 0; i < itemMap.Count; i++)
                {
                    var item = itemMap.ElementAt(i);
                    var itemKey = item.Key;
                    if (itemKey.getTime == item.Value)
                    {
                        itemKey.getTime = -1;
                    }
                }

                if (!itemMap.ContainsKey(key))
                {
                    return 0;
                }
            }

            return itemMap[key];
        }

        /// <summary>
        /// Sums the live timed stacks under limit ID id and removes expired ones from both maps,
        /// then adds the untimed stack (id, -1). For example, an expired 2, a live 3 and an untimed
        /// 4 give 7, and the 2 is dropped. Expired keys are removed after the loop because the
        /// inner map cannot change while it is being enumerated.
        /// </summary>
        public int getItemCount(int id)
        {
            var otherCount = 0;
            if (m_ItemLimitMap.ContainsKey(id))
            {
                var expireTimeArr = new List<ItemKey>();
                foreach (var kv in m_ItemLimitMap[id])
                {
                    // A stack counts as expired only once server time is strictly past its expiry.
                    if (SystemTime.Singleton.ServerTimeSecond > kv.Key.getTime)
                    {
                        expireTimeArr.Add(kv.Key);
                        itemMap.Remove(kv.Key);
                    }
                    else
                    {
                        otherCount += m_ItemLimitMap[id][kv.Key];
                    }
                }

                for (var i = 0; i < expireTimeArr.Count; i++)
                {
                    m_ItemLimitMap[id].Remove(expireTimeArr[i]);
                }
            }

            var key = new ItemKey(id, -1);
            if (!itemMap.ContainsKey(key))
            {
                return otherCount;
            }

            return itemMap[key] + otherCount;
        }

        /// <summary>
        /// Replaces all current stacks. The loop stops one short of the end because the trailing
        /// "|" leaves an empty last piece; for example, "a|b|" splits into "a", "b" and "". Empty
        /// pieces and "{}" are skipped.
        /// </summary>
        public void Parse(string s)
        {
            Clear();
            if (!string.IsNullOrEmpty(s))
            {
                var sarr = s.Split("|".ToCharArray());
                if (sarr != null && sarr.Length > 0)
                {
                    for (var i = 0; i < sarr.Length - 1; ++i)
                    {
                        if (string.IsNullOrEmpty(sarr[i]) ||
                            sarr[i] == "{}")
                            continue;
                        var data = JsonUtility.FromJson<ItemData>(sarr[i]);
                        addItemDataIntoMap(data);
                    }
                }
            }
        }
        
        /// <summary>
        /// Maps a timed item to its limit ID and checks the total across timed and untimed stacks.
        /// It then spends from the timed stacks in earliest-expiry order and takes any remainder
        /// from the untimed stack. For example, a request for 5 against timed stacks of 2 and 4
        /// removes the 2 and leaves 1 in the second stack.
        /// </summary>
        public bool useItem(int id, int quantity)
        {
            if (!TableDB.Singleton.ItemTable.ContainsRow(id))
            {
                ToolsFunctions.LogError(StringUtils.LinkText("use item error item id error! Item id:", id));
                return false;
            }

            var realid = id;
            var tableItem = TableDB.Singleton.ItemTable[id];
            if (tableItem.m_ItemTimeLimit > -1 && tableItem.m_ItemTimeLimitID != -1)
            {
                realid = tableItem.m_ItemTimeLimitID;
            }

            if (!TableDB.Singleton.ItemTable.ContainsRow(realid))
            {
                ToolsFunctions.LogError(StringUtils.LinkText("use item error item realid error! Item realid:", id));
                return false;
            }

            var totalCount = 0;
            if (m_ItemLimitMap.ContainsKey(realid))
            {
                foreach (var kv in m_ItemLimitMap[realid])
                {
                    totalCount += kv.Value;
                }
            }
            var normalKey = new ItemKey(realid, -1);
            if (itemMap.ContainsKey(normalKey))
            {
                totalCount += itemMap[normalKey];
            }
            if (totalCount < quantity)
            {
                return false;
            }

            if (m_ItemLimitMap.ContainsKey(realid))
            {
                var expireTimeArr = new List<ItemKey>();
                foreach (var kv in m_ItemLimitMap[realid])
                {
                    // A stack no larger than what is still needed is emptied and queued for
                    // removal. Otherwise the stack is reduced in both maps and the loop stops.
                    if (quantity >= m_ItemLimitMap[realid][kv.Key])
                    {
                        expireTimeArr.Add(kv.Key);
                        itemMap.Remove(kv.Key);
                        quantity -= m_ItemLimitMap[realid][kv.Key];
                    }
                    else
                    {
                        m_ItemLimitMap[realid][kv.Key] -= quantity;
                        itemMap[kv.Key] -= quantity;
                        quantity = 0;
                        break;
                    }
                }

                for (var i = 0; i < expireTimeArr.Count; i++)
                {
                    m_ItemLimitMap[realid].Remove(expireTimeArr[i]);
                }
            }

            // Any quantity still needed comes from the untimed stack of realid.
            if (quantity > 0)
            {
                var key = new ItemKey(realid, -1);
                if (!itemMap.ContainsKey(key) || itemMap[key] < quantity)
                {
                    return false;
                }

                itemMap[key] -= quantity;
            }

            return true;
        }

        /// <summary>
        /// JsonUtility serializes the public key and value fields, which Format and Parse use for
        /// each stack.
        /// </summary>
        [System.Serializable]
        public class ItemData
        {
            public ItemKey key;
            public int value;

            public ItemData(int id, int getTime, int Count)
            {
                key = new ItemKey(id, getTime);
                value = Count;
            }
        }

        /// <summary>
        /// Value-type dictionary key. Two keys are equal only when both id and getTime match.
        /// </summary>
        [System.Serializable]
        public struct ItemKey : System.IComparable<ItemKey>
        {
            public int id;
            public int getTime;

            public ItemKey(int id, int getTime)
            {
                this.id = id;
                this.getTime = getTime;
            }

            public ItemKey(ItemKey other)
            {
                id = other.id;
                getTime = other.getTime;
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }
                var other = (ItemKey) obj;
                return other.id == id && other.getTime == getTime;
            }

            /// <summary>
            /// The id hash is multiplied by 33 and XORed with getTime. For example, id 6 with
            /// getTime -1 gives 198 ^ -1 = -199.
            /// </summary>
            public override int GetHashCode()
            {
                var hash = id.GetHashCode();
                return ((hash << 5) + hash) ^ getTime.GetHashCode();
            }

            /// <summary>
            /// Orders keys by expiry ascending, with -1 treated as the latest; equal times fall
            /// back to id order. For example, (7,100) &lt; (6,200) &lt; (6,-1).
            /// </summary>
            public int CompareTo(ItemKey other)
            {
                if (getTime == other.getTime)
                {
                    return id.CompareTo(other.id);
                }
                if (getTime == -1)
                {
                    return 1;
                }
                if (other.getTime == -1)
                {
                    return -1;
                }
                return getTime.CompareTo(other.getTime);
            }
        }
    }
}
