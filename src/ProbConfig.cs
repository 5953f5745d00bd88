/*
 * Holds weighted entries loaded from XML and picks one at random in proportion to its weight,
 * using a weight total that is summed once in the constructor.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ClientCore;

public class ProbConfig
{
    private int _totalProb;

    private List<ProbInfo> _probInfos = new List<ProbInfo>();

    public ProbConfig(string filePath)
    {
        _probInfos = Utils.LoadXML<ProbInfo>(filePath);

        for (int i = 0; i < _probInfos.Count; i++)
        {
            ProbInfo info = _probInfos[i];

            _totalProb += info.prob;
        }
    }

    public List<ProbInfo> probInfos { get { return _probInfos; } }

    public ProbInfo GetItem()
    {
        int start = 0;
        // The int overload of Random.Range excludes its upper bound, so rand falls in [0, total).
        // Weights 10, 30 and 60 give the buckets [0,10), [10,40) and [40,100), so a rand of 25
        // returns the second entry. An empty list or a zero total returns null.
        int rand = UnityEngine.Random.Range(start, _totalProb);
        for (int i = 0; i < _probInfos.Count; i++)
        {
            ProbInfo item = _probInfos[i];
            int end = start + item.prob;
            if (rand >= start && rand < end)
                return item;
            else
                start = end;
        }

        return null;
    }
}
