using System;
using System.Linq;
using System.Windows;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// Provides extension methods to the math functions
    /// </summary>
    public static class MathExtensions
    {
        public static bool GreaterThan(this double x, double y, int decimals)
        {
            // Both sides are rounded first, so 1.004 is not greater than 1.0 at two decimals,
            // since both become 1.00.
            return x.Round(decimals) > y.Round(decimals); 
        }

        public static bool GreaterThanOrEquals(this double x, double y, int decimals)
        {
            return x.Round(decimals) >= y.Round(decimals);
        }

        public static bool LessThan(this double x, double y, int decimals)
        {
            return x.Round(decimals) < y.Round(decimals);
        }

        public static bool LessThanOrEquals(this double x, double y, int decimals)
        {
            return x.Round(decimals) <= y.Round(decimals);
        }

        public static Rect Round(this Rect rect, int decimals)
        {
            // Empty has negative-infinity size, and setting Width on it would throw, so it is
            // returned as is.
            if (rect == Rect.Empty)
                return rect;

            rect.X = rect.X.Round(decimals);
            rect.Y = rect.Y.Round(decimals);
            rect.Width = rect.Width.Round(decimals);
            rect.Height = rect.Height.Round(decimals);

            return rect;
        }

        public static bool IsInfinity(this double value)
        {
            return double.IsInfinity(value);
        }

        public static double Round(this double value, int decimals)
        {
            // Infinities are returned unchanged; NaN still passes through Math.Round.
            if (value.IsInfinity())
                return value;

            // Math.Round uses banker's rounding by default: 2.5 rounded to 0 decimals gives 2.
            return Math.Round(value, decimals);
        }

        public static double MinMax(this double value, double min, double max)
        {
            // If min exceeds max, the result is always min.
            return Math.Max(min, Math.Min(max, value));
        }
    }
}
