/*
 * A stroke collection that raises no StrokesChanged notification while its public IsZIndexUpdate
 * flag is true. Clone defers to the base.
 */
using System.Windows.Ink;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public class TOStrokeCollection : StrokeCollection
    {
        public bool IsZIndexUpdate;
        public TOStrokeCollection()
        {
            IsZIndexUpdate = false;
        }

        protected override void OnStrokesChanged(StrokeCollectionChangedEventArgs e)
        {
            // Changes made while the flag is set are never reported afterwards, even once it is
            // cleared.
            if (this.IsZIndexUpdate)
                return;
            base.OnStrokesChanged(e);
        }

        public override StrokeCollection Clone()
        {
            return base.Clone();
        }
    }
}
