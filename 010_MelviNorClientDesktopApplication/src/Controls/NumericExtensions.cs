using System;

namespace MelviNor.Client.Desktop.Application.Controls
{
    /// <summary>
    /// Comparisons of layout lengths that ignore the rounding noise of double arithmetic.
    /// </summary>
    public static class NumericExtensions
    {
        private const double Tolerance = 1e-6;

        /// <summary>
        /// True when left exceeds right by more than the tolerance (relative to their size).
        /// </summary>
        public static bool IsGreaterThan(this double left, double right)
        {
            return left - right > Tolerance * Math.Max(1.0, Math.Max(Math.Abs(left), Math.Abs(right)));
        }
    }
}
