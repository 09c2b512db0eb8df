/*
 * Holds two unrelated WPF helpers. WindowApplicationSettings keeps a window's user-scoped
 * WINDOWPLACEMENT in application settings, grouped under the window type's full name.
 * TOTextBlockDisplayFullText is a TextBlock that, on each render size change, lowers its font size
 * one point at a time until the text fits its own width and the height of its Grid row. If the
 * text still does not fit, it trims with an ellipsis, and any exception is logged and answered
 * with no-wrap ellipsis trimming.
 */
using System.Configuration;
using System.Windows;
using System.Windows.Controls;

using MelviNor.Client.UIFramework.Native;
using MelviNor.Client.UIFramework.View.Controls;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// Defines a default implementation for <see cref="ApplicationSettingsBase"/> that
    /// also provides an covenient constructor for window placement. 
    /// </summary>
    public class WindowApplicationSettings : ApplicationSettingsBase, IWindowPlacementSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowApplicationSettings"/> class.
        /// </summary>
        public WindowApplicationSettings(Window window)
            : base(window.GetType().FullName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowApplicationSettings"/> class.
        /// </summary>
        public WindowApplicationSettings()
        {
        }

        /// <summary>
        /// Gets or sets the <see cref="WINDOWPLACEMENT"/>.
        /// </summary>
        [UserScopedSetting]
        public WINDOWPLACEMENT? Placement
        {
            get
            {
                // A stored value unboxes to the nullable struct, while a null entry gives null,
                // which callers can read as no saved placement.
                return (this["Placement"] != null) ? (WINDOWPLACEMENT?)this["Placement"] : null;
            }

            set
            {
                this["Placement"] = value;
            }
        }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        void IWindowPlacementSettings.Reload()
        {
            // Forwards to ApplicationSettingsBase.Reload, which rereads persisted values and drops
            // unsaved changes.
            this.Reload();
        }
    }
}

namespace MelviNor.Client.UIFramework.View.Controls
{
public class TOTextBlockDisplayFullText : TextBlock
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The shrink loop runs only while the size is above this value, so a font size of 14 stops
        /// at 9 after at most five steps.
        /// </summary>
        private const int minimumFontSize = 9;

        public TOTextBlockDisplayFullText() : base()
        {

        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            try
            {
                // Stays NaN unless the parent is a Grid, and since any comparison with NaN is
                // false, the resize logic is then skipped.
                double maxHeight = double.NaN;
                if (this.Parent != null && this.Parent is Grid)
                {
                    var parent = this.Parent as Grid;
                    var row = Grid.GetRow(this);
                    // A Grid with no row definitions makes this index throw, which lands in the
                    // catch below.
                    var rowDef = parent.RowDefinitions[row];
                    maxHeight = rowDef.ActualHeight;
                }

                if (this.ActualHeight > maxHeight)
                {
                    var textFormatted = this.CreateFormattedText(FontSize);

                    var maxWidth = this.ActualWidth;


                    var tstFontSize = FontSize;
                    // The measured text wraps at ActualWidth, so each smaller size mostly lowers
                    // its wrapped height.
                    while ((textFormatted.Width > maxWidth || textFormatted.Height > maxHeight) 
                            && tstFontSize > minimumFontSize)
                    {
                        tstFontSize--;
                        textFormatted = CreateFormattedText(tstFontSize);
                    }

                    this.FontSize = tstFontSize;

                    // The text is still too tall even at the smallest size tried, so the overflow
                    // is cut with an ellipsis.
                    if(textFormatted.Height > maxHeight )
                    {
                        TextTrimming = TextTrimming.CharacterEllipsis;
                    }
                    
                    
                }
            }
            catch (System.Exception ex)
            {
                logger.ErrorFormat(string.Format("TOTextBlockDisplayFullText: Failed to change Fontsize: {0} \r\n {1} \r\n {2}",ex.Message,ex.StackTrace,ex.InnerException));
                // After a failure, the text falls back to one trimmed line instead of a resized
                // font.
                TextWrapping = TextWrapping.NoWrap;
                TextTrimming = TextTrimming.CharacterEllipsis;
            }

            // Runs whether or not the resize succeeded, after any FontSize change.
            base.OnRenderSizeChanged(sizeInfo); 
        }

        private System.Windows.Media.FormattedText CreateFormattedText(double fontSize)
        {
            // Measures the full text with the control's current font, brush and DPI, wrapping at
            // ActualWidth and without trimming, so the result reflects the untrimmed size.
            return new System.Windows.Media.FormattedText(
                              this.Text,
                              System.Globalization.CultureInfo.CurrentCulture,
                              System.Windows.FlowDirection.LeftToRight,
                              new System.Windows.Media.Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch),
                              fontSize,
                              this.Foreground,
                              System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerDip)
            {
                
                Trimming = TextTrimming.None,
                MaxTextWidth = this.ActualWidth
            };
        }
    }
}
