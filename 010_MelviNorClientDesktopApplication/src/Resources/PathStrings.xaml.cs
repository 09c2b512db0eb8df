/*
 * Builds a fixed set of vector shapes once, by parsing WPF path markup strings into Geometry
 * objects held in static properties, so callers can read them without parsing again. The static
 * constructor runs before the first access to any property and assigns each one. Because the
 * setters are private, the constructor is the only writer. The class holds no instance state.
 */
using System.Windows.Markup;
using System.Windows.Media;

namespace MelviNor.Client.Desktop.Application.Resources
{
    public class PathStrings
    {
        /// <summary>
        /// Every property is assigned by the static constructor. If any string fails to parse, the
        /// first access to any property throws a TypeInitializationException instead of returning a
        /// partial set.
        /// </summary>
        public static Geometry Mouse { get; private set; }

        public static Geometry Circle { get; private set; }

        public static Geometry PenMask { get; private set; }

        public static Geometry Pen { get; private set; }

        public static Geometry WFixed { get; private set; }

        public static Geometry Backp { get; private set; }

        public static Geometry Sendp { get; private set; }

        public static Geometry Pscale { get; private set; }

        public static Geometry Mscale { get; private set; }

        public static Geometry ToolNocolor { get; private set; }

        public static Geometry FontSizeUp { get; private set; }

        public static Geometry FontSizeDown { get; private set; }

        public static Geometry LinkIcon { get; private set; }

        public static Geometry PrivateNote { get; private set; }

        /// <summary>
        /// The strings are parsed in order, and one malformed string aborts the whole constructor.
        /// The type then stays unusable for the rest of the process.
        /// </summary>
        static PathStrings()
        {
            // A leading F1 selects the Nonzero fill rule. Strings with no F prefix keep the
            // default EvenOdd rule.
            PathStrings.Mouse = Geometry.Parse("F1M29.2,25l8.2,8.2l-4.2,4.2L25,29.2l-4.2,4.2l-6.4-19.1l19.1,6.4L29.2,25z");
            PathStrings.Circle = Geometry.Parse("F1 M46,25c0,11.6-9.4,21-21,21S4,36.6,4,25S13.4,4,25,4S46,13.4,46,25");
            // This is the same path data as Circle but without F1, so it differs from Circle only
            // in its fill rule.
            PathStrings.PenMask = Geometry.Parse("M46,25c0,11.6-9.4,21-21,21S4,36.6,4,25S13.4,4,25,4S46,13.4,46,25");
            // A second M command starts a new figure in the same geometry. Lowercase commands are
            // relative to the current point, and uppercase ones are absolute.
            PathStrings.Pen = Geometry.Parse("M37.6,8.2c2.1,1.5,3.8,3.5,5.2,5.7L27.6,29l-5.4-5.4L37.6,8.2z M15.7,35.5l5.8-11.2l5.4,5.4L15.7,35.5z");
            // The last figure, from 13,14 to 37,38, encloses the four rectangles before it. Under
            // the default EvenOdd rule, those inner rectangles render as holes rather than as
            // filled areas.
            PathStrings.WFixed = Geometry.Parse("M16,21h4v-4h-4V21z M16,23v12h4V23H16z M22,35h12V23H22V35z M34,21v-4H22v4H34z M15,14h20c1.1,0,2,0.9,2,2v20c0,1.1-0.9,2-2,2H15c-1.1,0-2-0.9-2-2V16C13,14.9,13.9,14,15,14z");
            PathStrings.Backp = Geometry.Parse("M19.9,22.2l7.1-7.1l2.8,2.8L22.8,25l7.1,7.1L27,34.9L17.1,25L19.9,22.2z");
            PathStrings.Sendp = Geometry.Parse("M30.1,27.8L23,34.9l-2.8-2.8l7.1-7.1l-7.1-7.1l2.8-2.8l9.9,9.9L30.1,27.8z");
            PathStrings.Pscale = Geometry.Parse("M23,23v-7h4v7h7v4h-7v7h-4v-7h-7v-4H23z");
            PathStrings.Mscale = Geometry.Parse("M16,23h18v4H16V23z");
            // The parser accepts a new M directly after z with no space. The outer closed figure
            // encloses the inner ones, so under EvenOdd they become cut-outs.
            PathStrings.ToolNocolor = Geometry.Parse("M19.4,20.8C18.5,22,18,23.4,18,25c0,3.9,3.1,7,7,7c1.6,0,3-0.5,4.2-1.4L19.4,20.8zM20.8,19.4l9.8,9.8C31.5,28,32,26.6,32,25c0-3.9-3.1-7-7-7C23.4,18,22,18.5,20.8,19.4z M25,34c-5,0-9-4-9-9s4-9,9-9s9,4,9,9 S30,34,25,34z");
            PathStrings.FontSizeUp = Geometry.Parse("M32,19v-3h2v3h3v2h-3v3h-2v-3h-3v-2H32z M27.8,34l-1.9-5.1h-7.8L16.3,34H14l6.7-18h2.8l6.7,18H27.8z M25.3,27 L22,18.1L18.8,27H25.3z");
            PathStrings.FontSizeDown = Geometry.Parse("M25.7,33l-1.4-4h-6.1l-1.4,4H15l5.2-14h2.2l5.2,14H25.7z M23.8,27.6l-2.5-6.9l-2.5,6.9H23.8z M29,19h8v2h-8V19z");
            // This path uses space-separated relative commands and exponent notation such as
            // 7.4e-4. Its coordinates lie around 140 to 165, unlike the roughly 0 to 50 range of
            // the other shapes, so it appears offset unless the consumer stretches or transforms
            // it.
            PathStrings.LinkIcon = Geometry.Parse("F1 m 144.22867,122.06553 c -1.43098,-0.75591 -2.15758,-1.93325 -2.28563,-3.7035 -0.14361,-1.98538 0.28185,-2.77744 2.94382,-5.48035 l 2.14647,-2.17948 0.86213,0.83561 0.86214,0.83561 -2.0688,2.15491 c -1.13784,1.1852 -2.15362,2.49286 -2.25729,2.9059 -0.40879,1.62876 0.99956,3.03711 2.62832,2.62832 0.41304,-0.10367 1.7207,-1.11945 2.9059,-2.25729 l 2.15491,-2.06879 0.83561,0.86213 0.83561,0.86213 -2.17948,2.14647 c -1.19872,1.18056 -2.56052,2.33729 -3.02624,2.57053 -1.14204,0.57194 -3.16075,0.51996 -4.35747,-0.1122 z m 14.79538,-1.2967 c -1.89832,-2.76459 -1.67327,-3.07321 0.93039,-1.2759 0.89593,0.61847 1.75051,1.20814 1.89907,1.3104 0.24607,0.16937 -1.04618,1.8005 -1.42376,1.79713 -0.0819,-7.4e-4 -0.71448,-0.82497 -1.4057,-1.83163 z m -3.03688,-7.21301 -0.84312,-0.84313 2.06441,-2.15034 c 1.13544,-1.18269 2.14924,-2.4883 2.25291,-2.90134 0.40879,-1.62876 -0.99956,-3.03711 -2.62832,-2.62832 -0.41304,0.10367 -1.7207,1.11945 -2.9059,2.25729 l -2.15491,2.0688 -0.83561,-0.86214 -0.83561,-0.86213 2.17948,-2.14647 c 2.50867,-2.47067 3.39872,-2.99459 5.0873,-2.99459 2.58612,0 4.39645,1.67401 4.58183,4.23682 0.14413,1.99259 -0.41241,3.02001 -3.0435,5.61853 l -2.07584,2.05014 z m -11.7245,-7.70351 c -0.66081,-0.46492 -1.48845,-1.05191 -1.8392,-1.30441 l -0.63772,-0.45909 0.76422,-0.79768 c 0.42032,-0.43872 0.83124,-0.79708 0.91316,-0.79634 0.22342,0.002 2.66248,3.61774 2.66248,3.94695 0,0.48479 -0.61081,0.29153 -1.86294,-0.58943 z");
            PathStrings.PrivateNote = Geometry.Parse("M22,9h3v1.5c0,1.9,1.6,3.5,3.5,3.5s3.5-1.6,3.5-3.5V9h1.4c0.9,0,1.6,0.7,1.6,1.6v24.8c0,0.9-0.7,1.6-1.6,1.6H13.6c-0.9,0-1.6-0.7-1.6-1.6V10.6C12,9.7,12.7,9,13.6,9H15v1.5c0,1.9,1.6,3.5,3.5,3.5s3.5-1.6,3.5-3.5V9zM15,19v2h17v-2H15z M15,24v2h17v-2H15z M15,29v2h17v-2H15z M18.5,6C19.3,6,20,6.7,20,7.5v3c0,0.8-0.7,1.5-1.5,1.5S17,11.3,17,10.5v-3C17,6.7,17.7,6,18.5,6z M28.5,6C29.3,6,30,6.7,30,7.5v3c0,0.8-0.7,1.5-1.5,1.5S27,11.3,27,10.5v-3C27,6.7,27.7,6,28.5,6z");
        }
    }
}
