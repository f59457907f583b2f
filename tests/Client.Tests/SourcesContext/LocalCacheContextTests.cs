/*
 * Checks LocalCacheContext, which turns the tours, groups and systems saved in a LocalCache into
 * context nodes, and one navigation tree that combines it with ICSContextProvider. The constructor
 * points LocalCache.CustomApplicationData at a new temporary folder before Load, so
 * LocalCache.Instance starts from that folder, and Dispose deletes the folder. Each test adds
 * items straight to the shared cache and reads them back through the provider. Tour and group
 * nodes hold copies of the saved objects, while system nodes hold the saved instances themselves.
 */
using System;
using System.IO;
using System.Linq;
using Client.Tests.Context;
using Integral.Common.Persistence;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.Context;
using Xunit;

namespace Client.Tests.SourcesContext
{
    // LocalCache keeps one process-wide instance and path, so these tests run one at a time with
    // the other LocalCache tests.
    [Collection("LocalCache")]
    public class LocalCacheContextTests : IDisposable
    {
        private readonly string _dir;
        private readonly LocalCache _cache;
        private readonly LocalCacheContext _provider;

        public LocalCacheContextTests()
        {
            // A unique folder per test keeps runs from reading each other's saved data.
            _dir = Path.Combine(Path.GetTempPath(), "SourcesContext-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            // Must be set before Load, which reads the cache from this location.
            LocalCache.CustomApplicationData = Path.Combine(_dir, "AppData");
            LocalCache.Load();
            _cache = LocalCache.Instance;
            _provider = new LocalCacheContext(_cache);
        }

        public void Dispose()
        {
            // The recursive delete removes whatever Load or the tests wrote below the folder.
            Directory.Delete(_dir, true);
        }

        private static IntegralSystem System(string name, ConnectionState state)
        {
            // Every saved system uses the same address and is marked as a DVR system, so only name
            // and connection state vary between them.
            return new IntegralSystem(name, "127.0.0.1") { IsDvrSystem = true, ConnectionState = state };
        }

        [Fact]
        public void ToursBecomeNodesHoldingCopiesOfTheSavedTours()
        {
            var night = new Tour("Night");
            night.Items.Add(new TourItem("Doors", new RenderGroup(LayoutFormat._2x2) { Name = "Doors" }, TimeSpan.FromSeconds(15)));
            _cache.Tours.Add(night);
            _cache.Tours.Add(new Tour("Night"));

            IContextNode[] nodes = _provider.GetContextNodes(null, LocalCacheContext.KeyTour);

            // Tours get a plain _index suffix, so two tours named Night stay distinct while Text
            // keeps Night.
            Assert.Equal(new[] { "Night_0", "Night_1" }, nodes.Select(n => n.Name));
            Assert.Equal("Night", nodes[0].Text);
            Tour copy = Assert.IsType<Tour>(nodes[0].ContextObject);
            // The node holds a copy, and the assertions below show that the copy carries its
            // item's group name and dwell time.
            Assert.NotSame(night, copy);
            TourItem item = Assert.Single(copy.Items);
            Assert.Equal("Doors", item.RenderGroup.Name);
            Assert.Equal(TimeSpan.FromSeconds(15), item.DwellTime);
        }

        [Fact]
        public void LocalGroupTypeNodeLeadsToCopiesOfTheSavedGroups()
        {
            var lobby = new RenderGroup(LayoutFormat._2x2) { Name = "Lobby" };
            _cache.Groups.Add(lobby);
            _cache.Groups.Add(new RenderGroup(LayoutFormat._1x1) { Name = "Lobby" });

            IContextNode type = Assert.Single(_provider.GetContextNodes(null, LocalCacheContext.KeyGroupType));
            // Groups are listed by passing the type node, which holds the cache, as the parent.
            IContextNode[] groups = _provider.GetContextNodes(type, LocalCacheContext.KeyGroup);

            Assert.Same(_cache, type.ContextObject);
            Assert.Equal("Local Groups", type.Text);
            // Local groups use an _l suffix, set apart from the _s suffix of system groups.
            Assert.Equal(new[] { "Lobby_l0", "Lobby_l1" }, groups.Select(n => n.Name));
            Assert.Equal("Lobby", groups[0].Text);
            RenderGroup copy = Assert.IsType<RenderGroup>(groups[0].ContextObject);
            Assert.NotSame(lobby, copy);
            // The first node's copy has the first saved group's layout, so the copies follow the
            // saved order.
            Assert.Equal(LayoutFormat._2x2, copy.Layout);
        }

        [Fact]
        public void GroupsUnderAParentNotHoldingTheCacheGiveNoNodes()
        {
            _cache.Groups.Add(new RenderGroup { Name = "Lobby" });

            Assert.Empty(_provider.GetContextNodes(null, LocalCacheContext.KeyGroup));
            // A null parent and a parent holding some other object both give an empty array rather
            // than null.
            Assert.Empty(_provider.GetContextNodes(new ContextNode("Other") { ContextObject = "x" }, LocalCacheContext.KeyGroup));
        }

        [Fact]
        public void SavedSystemsGetAnImageByConnectionAndOtherStatesAreLeftOut()
        {
            _cache.Systems.Add(System("Up", ConnectionState.LoggedIn));
            _cache.Systems.Add(System("Down", ConnectionState.Disconnected));
            _cache.Systems.Add(System("Dialing", ConnectionState.Connecting));

            IContextNode[] nodes = _provider.GetContextNodes(null, LocalCacheContext.KeyIntegralSystem);

            // The Connecting system gives no node, while LoggedIn and Disconnected do, in saved
            // order.
            Assert.Equal(new[] { "Up", "Down" }, nodes.Select(n => n.Text));
            Assert.EndsWith("/IntegralSystem_Image.png", nodes[0].Image);
            Assert.EndsWith("/IntegralSystem_Disconnected_Image.png", nodes[1].Image);
            // Unlike tours and groups, a system node holds the cached instance itself.
            Assert.Same(_cache.Systems[1], nodes[1].ContextObject);
        }

        [Fact]
        public void SavedSystemsSharingANameGetDistinctNodeNames()
        {
            _cache.Systems.Add(System("Site", ConnectionState.Connected));
            _cache.Systems.Add(System("Site", ConnectionState.Disconnected));

            IContextNode[] nodes = _provider.GetContextNodes(null, LocalCacheContext.KeyIntegralSystem);

            // Same-named systems take _0 and _1, the plain suffix that tours also use.
            Assert.Equal(new[] { "Site_0", "Site_1" }, nodes.Select(n => n.Name));
        }

        [Theory]
        [InlineData(LocalCacheContext.KeyGroupCollection, "Groups")]
        [InlineData(LocalCacheContext.KeySystemCollection, "Systems")]
        [InlineData(LocalCacheContext.KeyTourCollection, "Tours")]
        public void CollectionNodesTakeTheirTextFromTheResources(string key, string text)
        {
            // Each collection key gives exactly one node, whose text is read from the resources.
            IContextNode node = Assert.Single(_provider.GetContextNodes(null, key));

            Assert.Equal(text, node.Text);
        }

        [Fact]
        public void UnsupportedKeyGivesNull()
        {
            // A key served by ICSContextProvider is not this provider's, so it gives null.
            Assert.Null(_provider.GetContextNodes(null, ICSContextProvider.KeyCamera));
        }

        // The secondary navigation tree of the program: both providers answer the group-type key,
        // the local cache's type node then lists the saved groups.
        [WeakEventsFact]
        public void NavigationTreeListsSystemAndLocalGroupTypesWithTheSavedGroupsUnderTheLocalOne()
        {
            _cache.Groups.Add(new RenderGroup { Name = "Lobby" });
            // The XML puts the render-group-type key at the top level with the render-group key
            // beneath it, so the manager asks the providers for type nodes and then for groups
            // under each one.
            var manager = new XmlContextManager(
                "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n" +
                "<group key=\"ObraNia.Sources.RenderGroupType\">\r\n" +
                "    <group key=\"ObraNia.Sources.RenderGroup\" />\r\n" +
                "</group>");
            manager.AddContextProvider(_provider);
            manager.AddContextProvider(new ICSContextProvider());

            // Items are built from the providers on Invalidate.
            manager.Invalidate();

            // Names are sorted so the check does not depend on the order in which the two
            // providers were added.
            Assert.Equal(new[] { "LOCAL_GROUPS", "SYSTEM_GROUPS" }, manager.Items.Select(n => n.Name).OrderBy(n => n));
            IContextNode local = manager.Items.Single(n => n.Name == "LOCAL_GROUPS");
            Assert.Equal("Lobby_l0", Assert.Single(local.Items).Name);
            // In this setup the ICS provider's type node has no groups under it.
            Assert.Empty(manager.Items.Single(n => n.Name == "SYSTEM_GROUPS").Items);
        }
    }
}
