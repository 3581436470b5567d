/*
 * Plain serialisable parts sets: each set has a name and ID-based items, and a wrapper holds a
 * list of sets.
 */
using System;
using System.Collections.Generic;

namespace AltaVex.PartsSets
{
    [Serializable]
    public class PartsSetSerializable
    {
        public string partSetName;
        public List<PartsSetItemSerializable> parts;
    }

    [Serializable]
    public class PartsSetCollectionSerializable
    {
        public List<PartsSetSerializable> partsSets;
    }
}
