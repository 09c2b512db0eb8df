/*
 * Holds an optional window placement and exposes Reload, Save and Upgrade for its store.
 */
using MelviNor.Client.UIFramework.Native;

namespace MelviNor.Client.UIFramework.View.Controls
{
    public interface IWindowPlacementSettings
    {
        WINDOWPLACEMENT? Placement { get; set; }

        void Reload();

        void Save();

        void Upgrade();
    }
}
