/*
 * Carries a value of any type for change notifications and refuses null in three places: the
 * constructor, the setter and the getter.
 */
using System;

namespace SmartAccessKey.Models
{
    public class ValueChangedEventArgs<T> : EventArgs
    {
        private T currentValue;

        public ValueChangedEventArgs(T value)
        {
            // For value types this is never true.
            if (value == null)
            {
                throw new ArgumentNullException(@"value", @"[NullGuard] value is null.");
            }

            // Assigns through the property so the setter's null check runs as well.
            Value = value;
        }

        public T Value
        {
            get
            {
                // The constructor always goes through the setter, so an instance that was built
                // normally does not reach this throw.
                if (currentValue == null)
                {
                    throw new InvalidOperationException(@"[NullGuard] Return value of property 'T SmartAccessKey.Models.ValueChangedEventArgs`1::Value()' is null.");
                }

                return currentValue;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(@"value", @"[NullGuard] Cannot set the value of property 'T SmartAccessKey.Models.ValueChangedEventArgs`1::Value()' to null.");
                }

                currentValue = value;
            }
        }
    }
}
