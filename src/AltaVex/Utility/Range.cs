/*
 * A closed float interval stored as a start and a non-negative size, with containment, ordering of
 * two endpoints, intersection and exact value equality.
 */
using System;
using UnityEngine;

namespace AltaVex.Utility
{
    [Serializable]
    public struct Range : IEquatable<Range>
    {
        [SerializeField]
        private float min;
        [SerializeField]
        private float size;

        public float Min => min;
        public float Size => size;
        public float Max => min + size;

        public Range(float min, float size)
        {
            this.min = min;
            // Negative sizes become 0, so an interval can shrink to a point but never invert.
            this.size = size > 0 ? size : 0;
        }

        public bool Contains(float value)
        {
            // Both ends are inclusive.
            return min <= value && value <= Max;
        }

        public bool Contains(Range range)
        {
            return min <= range.Min && range.Max <= Max;
        }

        public static Range FromValues(float a, float b)
        {
            float min, size;
            if(a <= b)
            {
                min = a;
                size = b - a;
            }else
            {
                min = b;
                size = a - b;
            }
            return new Range(min, size);
        }

        /// <summary>
        /// The result starts at the larger min and ends at the smaller max; disjoint ranges [0,1]
        /// and [3,5] give size 1 - 3 = -2, clamped to a zero-size range at 3.
        /// </summary>
        public static Range Intersect(Range r1, Range r2)
        {
            if (r1.Min <= r2.Min)
            {
                return new Range(r2.Min, Math.Min(r1.Max, r2.Max) - r2.Min);
            }else
            {
                return new Range(r1.Min, Math.Min(r1.Max, r2.Max) - r1.Min);
            }
        }

        public override bool Equals(object obj)
        {
            // Equality compares min and size exactly as floats, with no tolerance.
            return obj is Range range &&
                   min == range.min &&
                   size == range.size;
        }

        public bool Equals(Range other)
        {
            return min == other.min &&
                   size == other.size;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(min, size);
        }

        public static bool operator ==(Range r1, Range r2)
        {
            return r1.Equals(r2);
        }
        public static bool operator !=(Range r1, Range r2)
        {
            return !r1.Equals(r2);
        }
    }
}
