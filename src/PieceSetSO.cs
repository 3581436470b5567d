/*
 * Asset listing the parts of a set with their counts. Only entries with a count above zero appear
 * in either result, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu()]
public class PieceSetSO : ScriptableObject
{
    [SerializeField] private string nameString;
    [SerializeField] private List<PieceSetObject> pieces;

    public Dictionary<GardevelPartSOold, int> CreateDictionary(bool setZeroCount)
    {
        Dictionary<GardevelPartSOold, int> counts = new Dictionary<GardevelPartSOold, int>();
        foreach (PieceSetObject pieceSetObject in pieces)
        {
            if (pieceSetObject.count > 0)
            {
                // setZeroCount true gives placed counts starting at zero, and false gives the
                // limits. Two entries above zero for the same part throw ArgumentException from
                // Add.
                counts.Add(pieceSetObject.gardevelPartSO, (setZeroCount) ? 0 : pieceSetObject.count);
            }
        }

        return counts;
    }

    public List<GardevelPartSOold> GetgardevelPartSOList()
    {
        List<GardevelPartSOold> gardevelPartSOList = new List<GardevelPartSOold>();
        foreach(PieceSetObject pieceSetObject in pieces)
        {
            if(pieceSetObject.count > 0)
            {
                gardevelPartSOList.Add(pieceSetObject.gardevelPartSO);
            }
        }

        return gardevelPartSOList;
    }
}
