/*
 * Defines a named collection of parts, each paired with a count, as an editor-created asset. Parts
 * and Counts each build a new list in item order, so index i of one matches index i of the other,
 * which is how the part-select dropdown pairs names with remaining counts.
 */
using AltaVex.Parts;
using AltaVex.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace AltaVex.PartsSets
{
    [CreateAssetMenu(fileName = "new Parts Set", menuName = "My Assets/Parts Set")]
    public class PartsSet : ScriptableObject
    {
        [SerializeField] private string partsSetName;
        [SerializeField] private List<PartsSetItem> partSetItems;

        public PartsSet(string partsSetName, List<PartsSetItem> partSetItems)
        {
            this.partsSetName = partsSetName;
            this.partSetItems = partSetItems;
        }

        public string PartsSetName 
        { 
            get
            {
                return partsSetName;
            }
        }

        /// <summary>
        /// Returns a copy, so callers can change the list without altering the asset.
        /// </summary>
        public List<PartsSetItem> PartSetItems 
        { 
            get
            {
                return new List<PartsSetItem>(partSetItems);
            }
        }


        public List<PartSO> Parts
        {
            get
            {
                List<PartSO> parts = new List<PartSO>();
                foreach (var item in partSetItems)
                {
                    parts.Add(item.PartSO);
                }
                return parts;
            }
        }

        public List<Count> Counts
        {
            get
            {
                List<Count> counts = new List<Count>();
                foreach (var item in partSetItems)
                {
                    counts.Add(item.Count);
                }
                return counts;
            }
        }

        /// <summary>
        /// Compares part references; Find returns null when no item matches, which gives false.
        /// </summary>
        public bool Contains(PartSO part)
        {
            return partSetItems.Find(x => x.PartSO == part) != null;
        }
    }
}
