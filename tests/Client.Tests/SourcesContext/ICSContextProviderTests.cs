/*
 * Checks what ICSContextProvider.GetContextNodes returns for each key when the parent node holds a
 * DVR system, a data source, a recorder or a stream collection. Each test wraps its context object
 * in a plain "Selected" ContextNode through Nodes and compares the returned nodes' names, texts,
 * tags, images and context objects. Test systems and recorders are registered through Made, so the
 * per-test Dispose releases them. xUnit builds a fresh instance, and so a fresh provider, for
 * every test. The tests pin down that recorders and cameras are listed under a connected system
 * but not under a disconnected one, and that node names carry an index suffix so duplicate display
 * names stay distinct.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.Context;
using Xunit;

namespace Client.Tests.SourcesContext
{
    public class ICSContextProviderTests : IDisposable
    {
        private readonly ICSContextProvider _provider = new ICSContextProvider();
        /// <summary>
        /// Disposables created during one test; Dispose releases them in creation order once that
        /// test ends.
        /// </summary>
        private readonly List<IDisposable> _made = new List<IDisposable>();

        public void Dispose()
        {
            foreach (IDisposable item in _made)
                item.Dispose();
        }

        /// <summary>
        /// Registers item for disposal at the end of the test and hands it back, so creation and
        /// registration happen in one expression.
        /// </summary>
        private T Made<T>(T item) where T : IDisposable
        {
            _made.Add(item);
            return item;
        }

        // The nodes the provider gives under a selected node holding ctx.
        private IContextNode[] Nodes(object ctx, string key)
        {
            return _provider.GetContextNodes(new ContextNode("Selected") { ContextObject = ctx }, key);
        }

        private TestDvrSystem System(ConnectionState state)
        {
            return Made(new TestDvrSystem("127.0.0.1", state));
        }

        private TestRecorder Recorder(IDVRSystem system, string name, string address, ConnectionState state)
        {
            return Made(new TestRecorder(system, name, address, state));
        }

        [Fact]
        public void DvrSystemNodeIsNamedAndTaggedByAddressAndPort()
        {
            TestDvrSystem system = System(ConnectionState.Connected);

            IContextNode node = Assert.Single(Nodes(system, ICSContextProvider.KeyDvrSystem));

            Assert.Same(system, node.ContextObject);
            Assert.Equal("127.0.0.1:18772", node.Name);
            Assert.Equal("127.0.0.1", node.Tags["IP Address"]);
            Assert.Equal(18772, node.Tags["Port"]);
            // The image path ends in the assembly's Component resource folder, so only that tail
            // is compared and the prefix is left free.
            Assert.EndsWith("/ObraNia.Sources.Context;Component/Resources/DvrSystem_Image.png", node.Image);
        }

        [Fact]
        public void DataSystemNodeIsMarkedAsData()
        {
            DataPointSource source = Made(new DataPointSource("till host", "127.0.0.1", 4500));

            IContextNode node = Assert.Single(Nodes(source, ICSContextProvider.KeyDataSystem));

            Assert.Same(source, node.ContextObject);
            Assert.Equal("127.0.0.1:4500", node.Name);
            // Text appends " (data)" to the source's name, while Name is address and port, as for
            // a DVR system.
            Assert.Equal("till host (data)", node.Text);
        }

        [Fact]
        public void RecordersOfAConnectedSystemBecomeNodes()
        {
            TestDvrSystem system = System(ConnectionState.Connected);
            system.Given.Add(Recorder(system, "front", "127.0.0.2", ConnectionState.Connected));
            system.Given.Add(Recorder(system, "back", "127.0.0.3", ConnectionState.Disconnected));

            IContextNode[] nodes = Nodes(system, ICSContextProvider.KeyRecorder);

            // Both recorders are listed, including the disconnected one, so under a connected
            // system the recorder's own state does not filter it. Names are the recorder address
            // plus port 18772, in the order the system gives them.
            Assert.Equal(new[] { "127.0.0.2:18772", "127.0.0.3:18772" }, nodes.Select(n => n.Name));
            Assert.Equal(system.Given, nodes.Select(n => n.ContextObject));
        }

        [Fact]
        public void RecordersOfADisconnectedSystemGiveNoNodes()
        {
            TestDvrSystem offline = System(ConnectionState.Disconnected);
            offline.Given.Add(Recorder(offline, "front", "127.0.0.2", ConnectionState.Connected));

            // A disconnected system yields an empty array, not null, even when it holds a
            // connected recorder.
            Assert.Empty(Nodes(offline, ICSContextProvider.KeyRecorder));
        }

        [Fact]
        public void CamerasComeOnlyFromConnectedRecordersOfAConnectedSystem()
        {
            TestDvrSystem system = System(ConnectionState.Connected);
            TestRecorder front = Recorder(system, "front", "127.0.0.2", ConnectionState.Connected);
            TestRecorder back = Recorder(system, "back", "127.0.0.3", ConnectionState.Disconnected);
            front.Given.Add(new TestCamera(front, "Door", 1));
            front.Given.Add(new TestCamera(front, "Door", 2));
            back.Given.Add(new TestCamera(back, "Yard", 1));
            system.Given.Add(front);
            system.Given.Add(back);
            TestDvrSystem offline = System(ConnectionState.Disconnected);
            // front is shared with a disconnected system, so the last assertion shows that the
            // system's state, not the recorder's, keeps its cameras out.
            offline.Given.Add(front);

            IContextNode[] nodes = Nodes(system, ICSContextProvider.KeyCamera);

            // Cameras sharing a name still get distinct node names.
            Assert.Equal(new[] { "Door_0", "Door_1" }, nodes.Select(n => n.Name));
            // Yard is missing because back is disconnected, and front's cameras keep their given
            // order.
            Assert.Equal(front.Given, nodes.Select(n => n.ContextObject));
            // nodes[1] is the camera made with number 2, so the Number tag carries the camera's
            // number rather than its index suffix.
            Assert.Equal(2, nodes[1].Tags["Number"]);
            Assert.Equal(CameraSourceType.File, nodes[1].Tags["Type"]);
            Assert.Empty(Nodes(offline, ICSContextProvider.KeyCamera));
        }

        [Theory]
        [InlineData(ICSContextProvider.KeyCamera, "Door_0", "Camera_Image.png")]
        [InlineData(ICSContextProvider.KeyAudioChannel, "Mic_0", "AudioChannel_Image.png")]
        [InlineData(ICSContextProvider.KeyDataChannel, "Till_0", "DataChannel_Image.png")]
        public void SelectedStreamsGiveNodesOfTheAskedKind(string key, string name, string image)
        {
            // The recorder has no system, because stream nodes are built from the selected
            // collection alone.
            TestRecorder recorder = Recorder(null, "front", "127.0.0.2", ConnectionState.Connected);
            var streams = new StreamCollection(new IStream[]
            {
                new TestCamera(recorder, "Door", 1), new TestAudio(recorder, "Mic", 1), new TestData(recorder, "Till", 1)
            });

            IContextNode node = Assert.Single(Nodes(streams, key));

            Assert.Equal(key, node.Key);
            Assert.Equal(name, node.Name);
            // Every name ends in _0 even though Mic and Till sit second and third in the
            // collection, so the index counts within the asked kind. Each key picks one node out
            // of the mixed collection.
            Assert.Same(streams.Single(s => s.Name + "_0" == name), node.ContextObject);
            Assert.EndsWith("/Resources/" + image, node.Image);
        }

        [Fact]
        public void GroupsOfAConnectedSystemGetIndexedNames()
        {
            TestDvrSystem system = System(ConnectionState.Connected);
            system.Groups.Add(new RenderGroup { Name = "Main" });
            system.Groups.Add(new RenderGroup { Name = "Main" });

            IContextNode[] nodes = Nodes(system, ICSContextProvider.KeyGroup);

            // Groups use an _s suffix with their index: two groups named Main give Main_s0 and
            // Main_s1, while Text keeps the bare name.
            Assert.Equal(new[] { "Main_s0", "Main_s1" }, nodes.Select(n => n.Name));
            Assert.Equal("Main", nodes[0].Text);
            Assert.Same(system.Groups[1], nodes[1].ContextObject);
        }

        [Fact]
        public void AnalogOutputsOfARecorderBecomeItemsNamedAfterTheRecorder()
        {
            TestDvrSystem system = System(ConnectionState.Connected);
            TestRecorder lobby = Recorder(system, "Lobby", "127.0.0.2", ConnectionState.Connected);
            lobby.AnalogOutputs.Add(new TestAnalogOutput(1, 3));

            IContextNode node = Assert.Single(Nodes(lobby, ICSContextProvider.KeyAnalogOutput));

            AnalogOutputItem item = Assert.IsType<AnalogOutputItem>(node.ContextObject);
            // TestAnalogOutput(1, 3) on recorder Lobby yields "Analog 1-3 Lobby", and the item's
            // ToString gives the same text.
            Assert.Equal("Analog 1-3 Lobby", node.Name);
            Assert.Equal("127.0.0.2", item.RecIp);
            // SystemIp comes from the recorder's owning system, and RecIp comes from the recorder
            // itself.
            Assert.Equal("127.0.0.1", item.SystemIp);
            Assert.Equal("Analog 1-3 Lobby", item.ToString());
        }

        [Fact]
        public void UnsupportedKeyGivesNullAndSupportedKeyWithNothingGivesNoNodes()
        {
            // Null marks a key this provider does not serve, while a served key with nothing to
            // list gives an empty array, so callers can tell the two apart.
            Assert.Null(_provider.GetContextNodes(null, LocalCacheContext.KeyTour));
            Assert.Empty(_provider.GetContextNodes(null, ICSContextProvider.KeySearch));
        }
    }
}
