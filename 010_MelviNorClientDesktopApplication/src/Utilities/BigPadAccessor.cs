using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.Utilities
{
    /// <summary>
    /// What the program knows of the big pad it runs on, read once when the main window loads.
    /// BigPad1 is a panel in big pad mode driven by the touch panel utility (TouchPanelWrapper),
    /// which reports pen, touch and eraser by window messages. A panel whose region detection is
    /// on reports the contact area of a touch, so a large contact erases an area. No library of
    /// the second generation of big pads is at hand, so IsBigPad2 is false.
    /// </summary>
    public class BigPadAccessor
    {
        /// <summary>
        /// A contact wider or taller than this (in screen units) is a palm or an eraser, not a
        /// finger.
        /// </summary>
        private const double AREA_ERASER_THRESHOLD = 40;

        private const uint PT_PEN = 3;

        public bool IsBigPad1 { get; private set; }

        public bool IsBigPad2 { get; private set; }

        public bool IsTouchPanelWithAreaEraser { get; private set; }

        /// <summary>
        /// Null when the panel reports no contact areas.
        /// </summary>
        public double? AreaEraserThreshold
        {
            get { return IsBigPad2 || IsTouchPanelWithAreaEraser ? AREA_ERASER_THRESHOLD : (double?)null; }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool GetPointerType(uint pointerId, out uint pointerType);

        public BigPadAccessor()
        {
            IsBigPad1 = TouchPanelWrapper.isBigPad1();
            IsBigPad2 = false;
            int regionDetection = 0;
            try
            {
                IsTouchPanelWithAreaEraser = TouchPanelWrapper.TPCTRL_GetRegionDetection(ref regionDetection) == TouchPanelWrapper.TPCTRL_Result.TPCTRL_OK
                    && regionDetection == 1;
            }
            catch (Exception)
            {
                // No touch panel utility: no area eraser.
                IsTouchPanelWithAreaEraser = false;
            }
        }

        /// <summary>
        /// The input mode of the panel (0: pen and touch), or 4 when it cannot be read.
        /// </summary>
        public int GetInputMode()
        {
            int mode = 4;
            int tmode = 4;
            TouchPanelWrapper.GetBigPadMode(ref mode, ref tmode);
            return mode;
        }

        /// <summary>
        /// Whether the contact with this pointer id is a pen; the screen point is where it touches.
        /// </summary>
        public bool IsPenDown(uint pointerId, Point screenPoint)
        {
            uint pointerType;
            return GetPointerType(pointerId, out pointerType) && pointerType == PT_PEN;
        }
    }
}
