using System;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// A point with double coordinates, stored in the user configuration for the notification
    /// windows' positions relative to the main window.
    /// </summary>
    [Serializable]
    public struct POINTDOUBLE
    {
        public POINTDOUBLE(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public override string ToString()
        {
            return string.Format("{0},{1}", X, Y);
        }
    }
}
