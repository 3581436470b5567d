/*
 * Tracks how many of each part have been used against limits taken from a PartsSet. Counters are
 * keyed by PartID, and the class keeps a list of parts that have not reached their limit.
 * Increment and Decrement keep that list in step with the counters. Replacing the set rebuilds
 * everything and discards the current counts.
 */
using AltaVex.Parts;
using AltaVex.PartsSets;
using AltaVex.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace AltaVex {

    public class PartsCountsManager {
        private PartsSet partsSet;
        private Dictionary<string, Counter> counters;
        private List<PartSO> availableItems;

        public PartsCountsManager(PartsSet partsSet) {
            this.partsSet = partsSet;
            UpdateCounters();
        }


        public List<PartSO> AvailableItems {
            // A copy is returned, so callers cannot change the internal list.
            get { return new List<PartSO>(availableItems); }
        }

        public PartsSet PartsSet {
            get {
                return partsSet;
            }
            set {
                // Null or an identical set is ignored; any other set resets all counts.
                if (value == partsSet || value == null) {
                    return;
                }
                partsSet = value;
                UpdateCounters();
            }
        }

        private void UpdateCounters() {
            counters = new Dictionary<string, Counter>();
            availableItems = new List<PartSO>();

            foreach (PartsSetItem partSetItem in partsSet.PartSetItems) {
                // Items with a limit of zero get no counter, so IsAvailable and IsPresent return
                // false for them. A later item whose PartID is already present keeps the first
                // item's counter.
                if (partSetItem.Count.Value == 0) {
                    continue;
                }
                PartSO item = partSetItem.PartSO;
                Count count = partSetItem.Count;
                AddCounter(item, count);
                availableItems.Add(item);
            }
        }

        public bool IsAvailable(PartSO item) {
            Counter counter;
            return counters.TryGetValue(item.PartID, out counter) && !counter.IsMax;
        }

        public bool IsPresent(PartSO item) {
            Counter counter;
            return counters.TryGetValue(item.PartID, out counter) && !counter.IsZero;
        }

        public void Increment(PartSO item) {
            // The dictionary indexer throws for a part that has no counter. Reaching the limit
            // removes the part from the available list.
            Counter counter = counters[item.PartID];
            counter.Increment();

            if (counter.IsMax) {
                availableItems.Remove(item);
            }
        }

        public void Decrement(PartSO item) {
            Counter counter = counters[item.PartID];

            // The check comes before the decrement, so a part that leaves its limit is added back,
            // at the end of the list.
            if (counter.IsMax) {
                availableItems.Add(item);
            }
            counter.Decrement();
        }

        public Count RemainingCount(PartSO item) {
            Counter counter;
            if (counters.TryGetValue(item.PartID, out counter)) {
                return counter.RemainingCount;
            } else {
                // Parts not in the set report zero remaining.
                return Count.Zero;
            }
        }

        private bool AddCounter(PartSO item, Count maxCount) {
            if (counters.ContainsKey(item.PartID)) {
                return false;
            }
            counters.Add(item.PartID, new Counter(maxCount));
            return true;
        }
    }
}
