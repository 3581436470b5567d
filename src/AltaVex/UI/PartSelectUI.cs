/*
 * Part-picking UI that also shows remaining counts, either replacing both paired lists or updating
 * one part's count.
 */
using UnityEngine;
using AltaVex.Parts;
using System.Collections.Generic;
using AltaVex.Utility;

namespace AltaVex.UI
{
    public abstract class PartSelectUI : SetValueFromOptionsUI<PartSO>
    {
        public abstract void UpdateCount(PartSO option, Count remainingCount);
        public abstract void UpdateOptions(List<PartSO> newOptions, List<Count> newRemainingCounts);
    }
}
