using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Client.Tests.Context;
using Integral.Common.Persistence;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.Context;
using Xunit;

namespace Client.Tests.Main
{
    // The navigation tree (CONTEXT_SECONDARY) as App.InitializeContext builds it: navigation.xml
    // beside the exe, filled by LocalCacheContext and ICSContextProvider.
    [Collection("LocalCache")]
    public class NavigationTests : IDisposable
    {
        /// <summary>
        /// Read from the test's output directory, as the program reads navigation.xml beside its
        /// exe.
        /// </summary>
        private static readonly string NavigationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "navigation.xml");
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "Main-" + Guid.NewGuid().ToString("N"));

        public NavigationTests()
        {
            Directory.CreateDirectory(_dir);
            // Each test points LocalCache at its own new directory, so it starts with no saved
            // groups, systems or tours.
            LocalCache.CustomApplicationData = _dir;
            LocalCache.Load();
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        // XmlContextManager's level lookup, reached from outside.
        private sealed class Levels : XmlContextManager
        {
            public Levels(string file) : base(file) { }
            /// <summary>
            /// Builds a chain of nodes from the keys, first key at the top, and returns the keys
            /// one level below; no keys gives the top level.
            /// </summary>
            public string[] Under(params string[] path)
            {
                Level node = null;
                foreach (string key in path)
                    node = new Level(key, node);
                return GetNextKeys(node);
            }
        }

        // A node of a given key under a given parent; nothing else of it is read.
        private sealed class Level : IContextNode
        {
            public Level(string key, IContextNode parent) { Key = key; Parent = parent; }
            public string Key { get; private set; }
            public IContextNode Parent { get; private set; }
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            /// <summary>
            /// Members that throw make the test fail if the lookup ever reads more than Key and
            /// Parent.
            /// </summary>
            public ContextNodeCollection Items { get { throw new NotSupportedException(); } }
            public int Depth { get { throw new NotSupportedException(); } }
            public object ContextObject { get; set; }
            public string Name { get; set; }
            public string Text { get; set; }
            public string Image { get; set; }
            public IDictionary<string, object> Tags { get { throw new NotSupportedException(); } }
            public string Path { get { throw new NotSupportedException(); } }
            public IContextNode[] FindItems(object contextObject) { throw new NotSupportedException(); }
            public bool IsAncestor(IContextNode node) { throw new NotSupportedException(); }
            public int CompareTo(IContextNode other) { throw new NotSupportedException(); }
        }

        [Fact]
        public void NavigationFileGivesLevelsThatTheProvidersFill()
        {
            var levels = new Levels(NavigationFile);
            var providers = new IContextProvider[] { new LocalCacheContext(LocalCache.Instance), new ICSContextProvider() };

            string[] top = levels.Under();
            // MainPage selects the second top node at start: the systems.
            Assert.Equal(new[] { LocalCacheContext.KeyGroupCollection, LocalCacheContext.KeySystemCollection, LocalCacheContext.KeyTourCollection }, top);
            Assert.Equal(new[] { LocalCacheContext.KeyIntegralSystem }, levels.Under(LocalCacheContext.KeySystemCollection));
            Assert.Equal(new[] { ICSContextProvider.KeyCamera, ICSContextProvider.KeyAudioChannel, ICSContextProvider.KeyDataChannel, ICSContextProvider.KeyAnalogOutput },
                levels.Under(LocalCacheContext.KeySystemCollection, LocalCacheContext.KeyIntegralSystem));
            Assert.Equal(new[] { LocalCacheContext.KeyGroup }, levels.Under(LocalCacheContext.KeyGroupCollection, LocalCacheContext.KeyGroupType));
            Assert.Equal(new[] { LocalCacheContext.KeyTour }, levels.Under(LocalCacheContext.KeyTourCollection));
            // A level with nothing under it gives null rather than an empty array, which AllKeys
            // turns into no keys.
            Assert.Null(levels.Under(LocalCacheContext.KeyTour));

            // Every key at every depth of the file must be supported by at least one provider.
            Assert.All(AllKeys(levels), key => Assert.Contains(providers, p => p.SupportsKey(key)));
        }

        /// <summary>
        /// Depth first: each key is yielded before the keys under it.
        /// </summary>
        private static IEnumerable<string> AllKeys(Levels levels, params string[] path)
        {
            foreach (string key in levels.Under(path) ?? new string[0])
            {
                yield return key;
                foreach (string below in AllKeys(levels, path.Concat(new[] { key }).ToArray()))
                    yield return below;
            }
        }

        [WeakEventsFact]
        public void TreeHoldsTheSavedGroupsSystemsAndTours()
        {
            LocalCache.Instance.Groups.Add(new RenderGroup(LayoutFormat._2x2) { Name = "Lobby" });
            // Disconnected, so the system gets no child nodes below.
            LocalCache.Instance.Systems.Add(new IntegralSystem("Store", "127.0.0.1") { IsDvrSystem = true, ConnectionState = ConnectionState.Disconnected });
            LocalCache.Instance.Tours.Add(new Tour("Night"));
            var manager = new XmlContextManager(NavigationFile);
            manager.AddContextProvider(new LocalCacheContext(LocalCache.Instance));
            manager.AddContextProvider(new ICSContextProvider());

            // Invalidate builds the tree from the providers.
            manager.Invalidate();

            // The three top nodes follow the file's order: groups, systems, tours.
            Assert.Equal(3, manager.Items.Count);
            IContextNode local = manager.Items[0].Items.Single(n => n.Name == "LOCAL_GROUPS");
            // A group node's Name is the group name with a suffix: "Lobby" becomes "Lobby_l0".
            Assert.Equal("Lobby_l0", Assert.Single(local.Items).Name);
            IContextNode store = Assert.Single(manager.Items[1].Items);
            Assert.Equal("Store", store.Text);
            Assert.Empty(store.Items);
            Assert.Equal("Night", Assert.Single(manager.Items[2].Items).Text);
        }
    }
}
