/*
 * Wraps a min, value and max triple that is read through the Update delegate and written through
 * the Set delegate, with extension methods that turn a uint value into a fraction of its range and
 * back. Every getter calls Update and refreshes all three cached fields, while every setter
 * changes one field and sends the whole triple to Set. The other two values a setter sends are
 * whatever the last getter cached, so reading before writing keeps them current. Update and Set
 * must be assigned before any access; the parameterless constructor leaves them null.
 */
using System;
using System.Linq;

namespace Horizon.App.Modules.Windows.Modules.Display.Wrapper
{
    public static class MinMaxValExtensions
    {
        /// <summary>
        /// Each property read calls Update, so this fetches fresh values four times. If Max equals Min,
        /// the divisor is zero and the result is infinity or NaN.
        /// </summary>
        public static double MinMaxValToPercent(this MinMaxVal<uint> v)
        {
            // The cast makes the numerator a double, so Val below Min gives a negative fraction.
            // Example: Min 0, Max 200, Val 50 gives 50 / 200 = 0.25.
            return ((double)v.Val - v.Min) / (v.Max - v.Min);
        }

        /// <summary>
        /// Math.Round rounds halves to even. With a range of 0 to 5 and p = 0.5, 2.5 becomes 2.
        /// </summary>
        public static uint ValFromPercent(this MinMaxVal<uint> v, double p)
        {
            // Example: Min 10, Max 110, p 0.25 gives 10 + 100 * 0.25 = 35.
            return (uint)Math.Round(v.Min + (v.Max - v.Min) * p);
        }
    }

    public class MinMaxValUint : MinMaxVal<uint>
    {
        public MinMaxValUint(Func<Tuple<uint, uint, uint>> func, Action<uint, uint, uint> set)
        {
            Update = func;
            Set = set;
        }
    }

    public class MinMaxVal<T>
    {
        private T _max;
        private T _min;
        private T _val;

        public Action<T, T, T> Set { get; protected set; }
        public Func<Tuple<T, T, T>> Update { get; protected set; }

        public MinMaxVal() { }

        public MinMaxVal(Func<Tuple<T, T, T>> func, Action<T, T, T> set)
        {
            Update = func;
            Set = set;
        }

        public T Min
        {
            get
            {
                var v = Update();
                _min = v.Item1;
                _val = v.Item2;
                _max = v.Item3;
                return _min;
            }
            set
            {
                _min = value;
                // _val and _max come from the last getter call; if no getter has run yet, they are
                // default(T), which is 0 for uint.
                Set(value, _val, _max);
            }
        }
        public T Max
        {
            get
            {
                var v = Update();
                _min = v.Item1;
                _val = v.Item2;
                _max = v.Item3;
                return _max;
            }
            set
            {
                _max = value;
                Set(_min, _val, value);
            }
        }
        public T Val
        {
            get
            {
                var v = Update();
                _min = v.Item1;
                _val = v.Item2;
                _max = v.Item3;
                return _val;
            }
            set
            {
                _val = value;
                Set(_min, value, _max);
            }
        }
    }
}
