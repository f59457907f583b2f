using System;
using ObraNia.Context;
using Xunit;

namespace Client.Tests.Context
{
    /// <summary>
    /// Every node added to a ContextNodeCollection is registered with WindowsBase's
    /// PropertyChangedEventManager, which Mono's WindowsBase leaves unimplemented
    /// (NotImplementedException). Tests that add nodes are skipped where that is so.
    /// </summary>
    internal static class WeakEvents
    {
        internal static readonly string SkipReason = Probe();

        private static string Probe()
        {
            try
            {
                new ContextNode("probe").Items.Add(new ContextNode("probe"));
                return null;
            }
            catch (NotImplementedException)
            {
                return "This runtime's WindowsBase does not implement PropertyChangedEventManager (Mono)";
            }
        }
    }

    public sealed class WeakEventsFactAttribute : FactAttribute
    {
        public WeakEventsFactAttribute() { Skip = WeakEvents.SkipReason; }
    }

    public sealed class WeakEventsTheoryAttribute : TheoryAttribute
    {
        public WeakEventsTheoryAttribute() { Skip = WeakEvents.SkipReason; }
    }
}
