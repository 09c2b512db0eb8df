/*
 * Abstract base holding the content width and height of a background page. Both raise change
 * notification through SetProperty and are virtual, so subclasses may extend the setters.
 */
using Microsoft.DwayneNeed.Win32;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public abstract class BackgroundPageViewModel : ModelBase
    {
        double contentWidth;
        public virtual double ContentWidth
        {
            get => contentWidth;
            set
            {
                SetProperty(ref contentWidth, value);
            }
        }

        double contentHeight;
        public virtual double ContentHeight
        {
            get => contentHeight;
            set
            {
                SetProperty(ref contentHeight, value);
            }
        }
    }
}
