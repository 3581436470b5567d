/*
 * Base UI contract: user choices go out through SetValueRequest, and controllers push the shown
 * value back through UpdateSelectedOption.
 */
using System;
using UnityEngine;

namespace AltaVex.UI
{
    public abstract class SetValueUI<T> : MonoBehaviour
    {
        public event EventHandler<T> SetValueRequest;
        public abstract void UpdateSelectedOption(T value);

        protected virtual void OnValueChanged(T value)
        {
            SetValueRequest?.Invoke(this, value);
        }
    }
}
