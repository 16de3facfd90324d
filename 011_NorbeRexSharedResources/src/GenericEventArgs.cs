/*
 * Event arguments carrying one or two values fixed at construction; the two-value form extends the
 * one-value form, so handlers expecting GenericEventArgs<T> also accept it.
 */
using System;

namespace NorbeRex.SharedResources
{
    public class GenericEventArgs<T> : EventArgs
    {
        private readonly T _value;       

        public GenericEventArgs(T value)
        {
            _value = value;           
        }
        
        public    T Value
        {
            get
            {
                return _value;
            }
        }
    }

    public class GenericEventArgs<T, V> : GenericEventArgs<T>
    {
        private readonly V _value2;

        public GenericEventArgs(T value, V value2) : base(value)
        {
            _value2 = value2;
        }

        public V Value2
        {
            get
            {
                return _value2;
            }
        }
    }
}
