using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelviNor.Client.Utilities;
using MelviNor.Client.Utilities.Registration;
using Xunit;

namespace MelviNor.Client.NetworkFramework.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void OldDeviceId_IsStableAcrossRecomputation()
        {
            // DeviceId.GetDeviceId needs WindowsIdentity.User, which Mono does not implement; the
            // per-machine id runs here (no WMI under Mono: it falls back to the network adapter).
            string first = OldDeviceId.GetPerMachine();
            // Clearing the cached static id makes the second call compute the id again instead of
            // returning the cache.
            typeof(OldDeviceId).GetField("uniqueID", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            Assert.Equal(first, OldDeviceId.GetPerMachine());
            // 40 uppercase hex digits, that is 20 bytes.
            Assert.Matches("^[0-9A-F]{40}$", first);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RaiseHandlableEvent_ReportsWhetherASubscriberHandledIt(bool handle)
        {
            // Marks the event handled only when handle is true and the args factory produced
            // "join".
            EventHandler<Handlable<string>> handler = (s, e) => e.Handled = handle && e.Args == "join";

            Assert.Equal(handle, handler.RaiseHandlableEvent(this, () => "join"));
            // With no subscribers (a null handler) the result is false.
            Assert.False(((EventHandler<Handlable<string>>)null).RaiseHandlableEvent(this, () => "join"));
        }

        private class Item
        {
            public int Id;
            public string Name;
        }

        [Fact]
        public void SafeObservable_MergesUpdatesAndMoves()
        {
            var b = new Item { Id = 2, Name = "b" };
            var list = new SafeObservable<Item>(System.Threading.LockRecursionPolicy.NoRecursion) { new Item { Id = 1, Name = "a" }, b };
            var changes = new List<string>();
            list.CollectionChanged += (s, e) => changes.Add(e.Action + ":" + list.Count);

            // The update merges by Id. Item 1 is removed; item 2 keeps its instance and takes the
            // new name without raising an event; item 3 is added. The add comes first (count 3),
            // then the remove (count 2).
            list.Update(new[] { new Item { Id = 2, Name = "b2" }, new Item { Id = 3, Name = "c" } },
                updater: (old, updated) => old.Name = updated.Name, comparer: (x, y) => x.Id == y.Id);
            Assert.Equal(new[] { "b2", "c" }, list.Select(i => i.Name));
            Assert.Same(b, list[0]);

            // Moves item 3 to the front; the count stays 2.
            list.Move(1, 0);
            Assert.Equal(new[] { 3, 2 }, list.Select(i => i.Id));
            Assert.Equal(new[] { "Add:3", "Remove:2", "Move:2" }, changes);
        }
    }
}
