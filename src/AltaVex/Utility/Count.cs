/*
 * A non-negative integer count that can also be infinite, used for part limits and remaining
 * amounts. Negative inputs become zero, and infinity absorbs any sum.
 */
using System;
using UnityEngine;

namespace AltaVex.Utility
{
    [Serializable]
    public struct Count
    {
        [SerializeField]
        private bool isInfinite;
        [SerializeField]
        private int value;

        private Count(bool isInfinite, int value)
        {
            // Negative inputs clamp to zero, so FromInt(-3) is Zero.
            if (value < 0)
            {
                this.value = 0;
            }else
            {
                this.value = value;
            }
            this.isInfinite = isInfinite;
        }

        public static Count Infinity => new Count(true, int.MaxValue);
        public static Count Zero => new Count(false, 0);

        public bool IsInfinite => isInfinite;
        public int Value
        {
            get
            {
                if(isInfinite)
                {
                    // Callers reading Value on an infinite count get int.MaxValue.
                    return int.MaxValue;
                }
                return value;
            }
        }

        public static Count FromInt(int value)
        {
            return new Count(false, value);
        }

        public override string ToString()
        {
            if(isInfinite)
            {
                return "Infinite";
            }
            return value.ToString();
        }

        public static Count operator+(Count a, Count b)
        {
            if(a.isInfinite || b.isInfinite)
            {
                return Infinity;
            }
            // In an unchecked context a finite sum past int.MaxValue wraps negative, and the
            // constructor then turns it into 0.
            return FromInt(a.value + b.value);
        }
    }
}
