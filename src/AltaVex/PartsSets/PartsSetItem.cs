/*
 * Pairs one part asset with its count inside a parts set; the serialisable variant names the part
 * by an ID string instead of holding the asset.
 */
using AltaVex.Parts;
using AltaVex.Utility;
using System;
using UnityEngine;

namespace AltaVex.PartsSets
{
    [Serializable]
    public class PartsSetItem
    {
        [SerializeField] private PartSO part;
        [SerializeField] private Count count;

        public PartsSetItem(PartSO part, Count count)
        {
            this.part = part;
            this.count = count;
        }

        public PartSO PartSO
        {
            get
            {
                return part;
            }
        }

        public Count Count
        {
            get
            {
                return count;
            }
        }
    }

    [Serializable]
    public class PartsSetItemSerializable
    {
        /// <summary>
        /// Holds only an ID string, so the part has to be looked up before use.
        /// </summary>
        public string partID;
        public Count Count;
    }
}
