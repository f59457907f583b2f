using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObraNia.Context;
using Xunit;
using static Client.Tests.Context.TestProvider;

namespace Client.Tests.Context
{
    public class XmlContextManagerTests
    {
        // Sites, then devices, then two sibling levels under each device, as in the navigation
        // files the application loads.
        private const string NavigationXml =
            "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n" +
            "<group key=\"Site\">\r\n" +
            "    <group key=\"Device\">\r\n" +
            "        <group key=\"Camera\" />\r\n" +
            "        <group key=\"Audio\" />\r\n" +
            "    </group>\r\n" +
            "</group>";

        /// <summary>
        /// Each Device is named after its parent site, so "north" gives "north-dvr". Camera and
        /// Audio are sibling groups, so a device's children are cam1, cam2, then mic.
        /// </summary>
        private static TestProvider SiteProvider()
        {
            return new TestProvider()
                .For("Site", p => new IContextNode[] { Node("Site", "north"), Node("Site", "south") })
                .For("Device", p => new IContextNode[] { Node("Device", p.Name + "-dvr") })
                .For("Camera", p => new IContextNode[] { Node("Camera", "cam1"), Node("Camera", "cam2") })
                .For("Audio", p => new IContextNode[] { Node("Audio", "mic") });
        }

        private static string Dump(IEnumerable<IContextNode> nodes)
        {
            // Children print in parentheses after their node, as in "north(north-dvr(cam1))". A
            // node without children prints its name alone.
            return string.Join(",", nodes.Select(n => n.Name + (n.Items.Count > 0 ? "(" + Dump(n.Items) + ")" : "")));
        }

        [WeakEventsTheory]
        [InlineData(true)]
        [InlineData(false)]
        public void Invalidate_BuildsEachLevelFromTheGroupKeys(bool fromFile)
        {
            // The temp file exists in both cases so the same finally removes it. The constructor
            // takes either raw XML or a file name.
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, NavigationXml);
                var manager = new XmlContextManager(fromFile ? file : NavigationXml);
                var provider = SiteProvider();
                manager.AddContextProvider(provider);

                manager.Invalidate();

                // AddContextProvider hands the provider a reference back to the manager.
                Assert.Same(manager, provider.Manager);
                Assert.Equal("north(north-dvr(cam1,cam2,mic)),south(south-dvr(cam1,cam2,mic))", Dump(manager.Items));
                // This is south, then its only device, then mic, which follows the two cameras.
                IContextNode mic = manager.Items[1].Items[0].Items[2];
                Assert.Same(manager.Items[1].Items[0], mic.Parent);
                // Depth counts from 0 at the top level. Path joins one "/Key:Name" per level,
                // starting from the top.
                Assert.Equal(2, mic.Depth);
                Assert.Equal("/Site:south/Device:south-dvr/Audio:mic", mic.Path);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>Exposes the levels the manager read from its XML.</summary>
        private sealed class LevelProbe : XmlContextManager
        {
            public LevelProbe(string xmlRawDataOrFileName) : base(xmlRawDataOrFileName) { }
            /// <summary>
            /// Makes the protected GetNextKeys callable from the test.
            /// </summary>
            public string[] NextKeys(IContextNode item) { return GetNextKeys(item); }
        }

        /// <summary>Test double: only Key and Parent, which is all GetNextKeys reads.</summary>
        private sealed class KeyNode : IContextNode
        {
            public KeyNode(string key, IContextNode parent) { Key = key; Parent = parent; }
            public IContextNode Parent { get; private set; }
            public string Key { get; private set; }
            public ContextNodeCollection Items { get { return null; } }
            public int Depth { get { return 0; } }
            public object ContextObject { get; set; }
            public string Name { get; set; }
            public string Text { get; set; }
            public string Image { get; set; }
            public IDictionary<string, object> Tags { get { return null; } }
            public string Path { get { return null; } }
            public IContextNode[] FindItems(object contextObject) { return new IContextNode[0]; }
            public bool IsAncestor(IContextNode node) { return false; }
            public int CompareTo(IContextNode other) { return 0; }
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        }

        /// <summary>
        /// An empty path means a null item and gives the top-level keys. "site/DEVICE" shows that
        /// keys match regardless of case. A leaf group gives an empty array, while a path that
        /// skips a level ("Site/Camera") gives null.
        /// </summary>
        [Theory]
        [InlineData("", "Site")]
        [InlineData("Site", "Device")]
        [InlineData("site/DEVICE", "Camera,Audio")]
        [InlineData("Site/Device/Camera", "")]
        [InlineData("Site/Camera", null)]
        public void GetNextKeys_FollowsTheGroupsOfTheXmlFileIgnoringCase(string path, string expected)
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, NavigationXml);
                var manager = new LevelProbe(file);
                IContextNode item = null;
                // RemoveEmptyEntries turns the empty path into no nodes, which leaves item null.
                // Each key becomes the child of the one before.
                foreach (string key in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                    item = new KeyNode(key, item);

                string[] keys = manager.NextKeys(item);

                // Maps null to null and an empty array to "", so the two outcomes stay distinct.
                Assert.Equal(expected, keys == null ? null : string.Join(",", keys));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void GetNextKeys_TakesGroupsInsideANonGroupElementAsChildrenOfTheGroupAround()
        {
            // The folder element is not a group, yet its inner group still counts as the level
            // below Site.
            var manager = new LevelProbe("<group key=\"Site\"><folder><group key=\"Device\" /></folder></group>");

            Assert.Equal(new[] { "Device" }, manager.NextKeys(new KeyNode("Site", null)));
        }

        [WeakEventsFact]
        public void Invalidate_Again_KeepsMatchingNodesTakesNewValuesAndClearsRemovedOnes()
        {
            var manager = new XmlContextManager(NavigationXml);
            string northText = "old";
            bool withSouth = true;
            // The lambdas read northText and withSouth on each call. Changing them before the
            // second Invalidate therefore changes what the provider returns.
            manager.AddContextProvider(SiteProvider()
                .For("Site", p => withSouth
                    ? new IContextNode[] { Node("Site", "north", northText), Node("Site", "south", "S") }
                    : new IContextNode[] { Node("Site", "north", northText) }));
            manager.Invalidate();
            IContextNode north = manager.Items[0], northCamera = north.Items[0].Items[0], south = manager.Items[1];
            // A tag on south shows whether the removed node gets cleared.
            south.Tags.Add("ip", "127.0.0.1");
            var events = new List<ContextNodeEventArgs>();
            manager.ContextNodeChanged += (s, e) => events.Add(e);

            northText = "new";
            withSouth = false;
            manager.Invalidate();

            // The rebuild keeps the matching north node and its descendants as the same objects
            // and copies in the new Text. The dropped south has its Text and Tags cleared. The
            // full rebuild raises exactly one ContextNodeChanged, with a null Node.
            Assert.Same(north, Assert.Single(manager.Items));
            Assert.Equal("new", north.Text);
            Assert.Same(northCamera, north.Items[0].Items[0]);
            Assert.Null(south.Text);
            Assert.Empty(south.Tags);
            Assert.Null(Assert.Single(events).Node);
        }

        [WeakEventsTheory]
        [InlineData(true, "north(north-dvr(cam1,cam2,mic))")]
        [InlineData(false, "north(north-dvr(cam1,cam2,mic)),south(south-dvr(cam1,cam2,mic,mic2))")]
        public void InvalidateItem_RemovesTheItemWhenRefreshSaysSoElseRebuildsItsChildren(bool refreshRemoves, string expected)
        {
            var manager = new XmlContextManager(NavigationXml);
            var provider = SiteProvider();
            manager.AddContextProvider(provider);
            manager.Invalidate();
            IContextNode south = manager.Items[1];
            var events = new List<ContextNodeEventArgs>();
            manager.ContextNodeChanged += (s, e) => events.Add(e);

            // With RefreshRemoves, the refresh reports south as gone. Otherwise only south's
            // branch is rebuilt from the new Audio list, so north keeps a single mic. Either way
            // the one event names south.
            provider.RefreshRemoves = refreshRemoves;
            provider.For("Audio", p => new IContextNode[] { Node("Audio", "mic"), Node("Audio", "mic2") });
            manager.Invalidate(south);

            Assert.Equal(expected, Dump(manager.Items));
            Assert.Same(south, Assert.Single(events).Node);
        }

        [Fact]
        public void Invalidate_WhileABranchIsRebuiltBeforeAnyFullRebuild_ReturnsWithoutThrowing()
        {
            // building signals that the branch rebuild has reached the provider. release holds it
            // there until the full Invalidate has run.
            var building = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var manager = new XmlContextManager(NavigationXml);
            manager.AddContextProvider(SiteProvider()
                .For("Device", p => { building.Set(); release.Wait(); return new IContextNode[0]; }));
            // This north node belongs to no tree, and no full rebuild has happened yet.
            Task branch = Task.Run(() => manager.Invalidate(Node("Site", "north")));
            // The timeout makes a branch that never reaches the provider fail the test instead of
            // hanging it.
            Assert.True(building.Wait(10000));

            Exception error = Record.Exception(() => manager.Invalidate());
            // Released before waiting on the branch, since the other order would block forever.
            release.Set();
            branch.Wait();

            Assert.Null(error);
        }

        /// <summary>
        /// The same list serves as Context and SelectedContext. The events are never raised, so
        /// changes show only on the next Invalidate.
        /// </summary>
        private sealed class Generator : IGenerateContext
        {
            public List<IContextNode> Nodes = new List<IContextNode>();
            public IEnumerable<IContextNode> Context { get { return Nodes; } }
            public IEnumerable<IContextNode> SelectedContext { get { return Nodes; } }
            public event EventHandler ContextChanged { add { } remove { } }
            public event EventHandler SelectedContextChanged { add { } remove { } }
        }

        [WeakEventsFact]
        public void Invalidate_TakesTheChildrenOfAGeneratorNodeFromItsContext()
        {
            var generator = new Generator();
            generator.Nodes.Add(Node("Item", "a"));
            generator.Nodes.Add(Node("Item", "b"));
            // A generator node's children come from its Context, not from the XML, so "never" from
            // the Ignored group must not appear.
            var manager = new XmlContextManager("<group key=\"Output\"><group key=\"Ignored\" /></group>");
            manager.AddContextProvider(new TestProvider()
                .For("Output", p => new IContextNode[] { Node("Output", "out", null, generator) })
                .For("Ignored", p => new IContextNode[] { Node("Ignored", "never") }));
            manager.Invalidate();
            Assert.Equal("out(a,b)", Dump(manager.Items));

            // Removing a and adding c shows that the next rebuild takes the list as it stands at
            // that moment.
            generator.Nodes.RemoveAt(0);
            generator.Nodes.Add(Node("Item", "c"));
            manager.Invalidate();

            Assert.Equal("out(b,c)", Dump(manager.Items));
        }

        [WeakEventsFact]
        public void FindItems_ReturnsEveryNodeHoldingTheObjectAtAnyDepth()
        {
            var shared = new object();
            var manager = new XmlContextManager(NavigationXml);
            // shared is held by the north site and by south's device one level deeper. FindItems
            // returns both, in tree order.
            manager.AddContextProvider(SiteProvider()
                .For("Device", p => new IContextNode[] { Node("Device", p.Name + "-dvr", null, p.Name == "south" ? shared : null) })
                .For("Site", p => new IContextNode[] { Node("Site", "north", null, shared), Node("Site", "south") }));
            manager.Invalidate();

            Assert.Equal(new[] { "/Site:north", "/Site:south/Device:south-dvr" }, manager.FindItems(shared).Select(n => n.Path));
        }
    }
}
