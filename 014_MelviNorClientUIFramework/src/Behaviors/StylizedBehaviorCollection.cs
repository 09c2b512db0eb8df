/*
 * Freezable collection of behaviors; CreateInstanceCore returns this type so Freezable copies stay
 * StylizedBehaviorCollection.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;

namespace MelviNor.Client.UIFramework.Behaviors
{
    public class StylizedBehaviorCollection
        : FreezableCollection<Behavior>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new StylizedBehaviorCollection();
        }
    }
}
