using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// One on-screen help hint, shown or hidden.
    /// </summary>
    public class Hint : ModelBase
    {
        private bool isVisible;

        public Hint(bool isVisible)
        {
            this.isVisible = isVisible;
        }

        public bool IsVisible
        {
            get => isVisible;
            set => SetProperty(ref isVisible, value, "IsVisible");
        }
    }
}
