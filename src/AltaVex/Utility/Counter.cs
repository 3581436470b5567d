/*
 * Counts up from zero toward a Count limit that may be infinite. Increment and Decrement refuse to
 * leave the range 0 to max and report whether they moved. Lowering the limit pulls the current
 * value down to it.
 */
namespace AltaVex.Utility
{
    public class Counter
    {
        private int currentValue;
        private Count maxValue;

        public Counter(Count maxValue)
        {
            currentValue = 0;
            this.maxValue = maxValue;
        }

        public Count MaxValue
        {
            get => maxValue;
            set
            {
                maxValue = value;
                // With a finite new limit below the current value, the value drops to the limit; a
                // limit of 3 with a value of 5 leaves 3.
                if(!maxValue.IsInfinite && currentValue > maxValue.Value)
                {
                    currentValue = maxValue.Value;
                }
            }
        }
        public int CurrentValue => currentValue;
        /// <summary>
        /// Never true for an infinite limit, so Increment always succeeds there.
        /// </summary>
        public bool IsMax => (!maxValue.IsInfinite) && (currentValue == maxValue.Value);
        public bool IsZero => currentValue == 0;
        public Count RemainingCount
        {
            get
            {
                if(maxValue.IsInfinite)
                {
                    return Count.Infinity;
                }
                // A limit of 5 with a current value of 2 leaves 3 remaining.
                return Count.FromInt(maxValue.Value - currentValue);
            }
        }

        public bool Increment()
        {
            if (IsMax)
            {
                return false;
            }
            currentValue += 1;
            return true;
        }

        public bool Decrement()
        {
            if (IsZero)
            {
                return false;
            }
            currentValue -= 1;
            return true;
        }

        public void Restart()
        {
            currentValue = 0;
        }
    }
}
