/*
 * Holds the generator's user-facing settings: an optional fixed seed and a run-length range. The
 * range has possible bounds set from the available part count and chosen values that must stay
 * inside them. Every accepted change raises an event carrying the relevant values so UI can
 * refresh. All four run-length values start at zero until SetPossibleRunLength is called.
 */
using AltaVex.Utility;
using System;
using UnityEngine;
using Random = System.Random;

namespace AltaVex.Generator
{
    public class GeneratorValues
    {
        private bool useSeed = false;
        private int seed;

        private const int MIN_POSSIBLE_RUN_LENGTH = 2;
        private const int MAX_POSSIBLE_RUN_LENGTH = 200;
        private int minPossibleRunLength;
        private int minRunLength;
        private int maxRunLength;
        private int maxPossibleRunLength;

        public event EventHandler<int> SeedChanged;
        public event EventHandler<bool> UseSeedChanged;
        public event EventHandler<RunLengthEventArgs> RunLengthValuesChanged;

        public bool UseSeed
        {
            get => useSeed;
            set
            {
                if (useSeed == value)
                {
                    return;
                }
                useSeed = value;
                UseSeedChanged?.Invoke(this, useSeed);
            }
        }

        public int Seed
        {
            // Without a fixed seed, every read draws a fresh value in 0 to int.MaxValue - 1,
            // because the int overload of UnityEngine.Random.Range excludes its upper end, and
            // overwrites the stored seed.
            get
            {
                if (!useSeed)
                {
                    seed = UnityEngine.Random.Range(0, int.MaxValue);
                }
                return seed;
            }
            set
            {
                // Writes are ignored while useSeed is false, so a seed must be enabled before it
                // can be set.
                if (seed != value && useSeed)
                {
                    seed = value;
                    SeedChanged?.Invoke(this, seed);
                }
            }
        }

        /// <summary>
        /// An infinite count gives bounds 2 to 200; a finite count n gives min(n, 2) to min(n,
        /// 200), so 50 parts give 2 to 50 and 1 part gives 1 to 1. The event fires even when
        /// neither bound changed.
        /// </summary>
        public void SetPossibleRunLength(Utility.Count partCount)
        {
            if (partCount.IsInfinite)
            {
                // The maximum is set before the minimum; these private setters raise no event
                // themselves, so one event at the end reports the final state.
                MaxPossibleRunLength = MAX_POSSIBLE_RUN_LENGTH;
                MinPossibleRunLength = MIN_POSSIBLE_RUN_LENGTH;
            }
            else
            {
                MaxPossibleRunLength = Math.Min(partCount.Value, MAX_POSSIBLE_RUN_LENGTH);
                MinPossibleRunLength = Math.Min(partCount.Value, MIN_POSSIBLE_RUN_LENGTH);
            }
            OnRunLengthValuesChanged();
        }
        public int MaxPossibleRunLength
        {
            get => maxPossibleRunLength;
            private set
            {
                if (value != maxPossibleRunLength)
                {
                    maxPossibleRunLength = value;
                    // Changing a bound also resets the chosen value to that bound, and a chosen
                    // minimum above the new maximum comes down to it, which keeps the chosen range
                    // inside the possible one.
                    maxRunLength = maxPossibleRunLength;
                    minRunLength = Math.Min(minRunLength, maxPossibleRunLength);
                }
            }
        }
        public int MinPossibleRunLength
        {
            get => minPossibleRunLength;
            private set
            {
                if (value != minPossibleRunLength)
                {
                    minPossibleRunLength = value;
                    // Changing the minimum bound resets the chosen minimum to it; after
                    // SetPossibleRunLength the minimum bound never exceeds the maximum one.
                    minRunLength = minPossibleRunLength;
                }
            }
        }

        public int MinRunLength
        {
            get => minRunLength;
            set
            {
                // A new minimum is accepted only between the minimum bound and the chosen maximum;
                // other values are silently ignored.
                if (minRunLength != value && minPossibleRunLength <= value && value <= maxRunLength)
                {
                    minRunLength = value;
                    OnRunLengthValuesChanged();
                }
            }
        }


        public int MaxRunLength
        {
            get => maxRunLength;
            set
            {
                // A new maximum is accepted only between the chosen minimum and the maximum bound,
                // so the chosen range cannot invert.
                if (maxRunLength != value && minRunLength <= value && value <= maxPossibleRunLength)
                {
                    maxRunLength = value;
                    OnRunLengthValuesChanged();
                }
            }
        }

        private void OnRunLengthValuesChanged()
        {
            RunLengthEventArgs args = new RunLengthEventArgs()
            {
                minPossibleRunLength = minPossibleRunLength,
                minRunLength = minRunLength,
                maxRunLength = maxRunLength,
                maxPossibleRunLength = maxPossibleRunLength,
            };

            RunLengthValuesChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Snapshot of all four run-length values sent with RunLengthValuesChanged.
        /// </summary>
        public class RunLengthEventArgs
        {
            public int minPossibleRunLength;
            public int minRunLength;
            public int maxRunLength;
            public int maxPossibleRunLength;
        }
    }
}
