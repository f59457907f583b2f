using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraNia.Sources;
using Xunit;

namespace Client.Tests.Sources
{
    // A network source whose "connection" is a list of streams kept in the test.
    internal sealed class TestNetworkSource : NetworkSource
    {
        /// <summary>
        /// A public field that tests replace between Open and Refresh; GetStreams reads it on each
        /// call.
        /// </summary>
        public List<IStream> Remote = new List<IStream>();
        public ConnectionState OpenResult = ConnectionState.LoggedIn;
        public Exception OpenError;
        public int InformationChanges;

        public TestNetworkSource() : base("host", "127.0.0.1", 18772, "user", "pw") { }

        protected override ConnectionState OpenCore()
        {
            // Throwing from OpenCore lets a test check the status the base class leaves after a
            // failed open.
            if (OpenError != null)
                throw OpenError;
            return OpenResult;
        }

        protected override void CloseCore() { }

        protected override StreamCollection GetStreams(StreamCollection oldStreams)
        {
            // Matching against oldStreams keeps the existing objects for streams still reported,
            // which the refresh test relies on.
            return MatchStreams(new StreamCollection(Remote), oldStreams);
        }

        protected override void OnConnectionInformationChanged(string hostname, string ipaddress, int port, string username, string password)
        {
            // Only counted; the address test checks it is called once per real change.
            InformationChanges++;
        }
    }

    // A searchable source whose provider finds a copy of each camera it is given.
    internal sealed class TestSearchableSource : Source, ISearchableSource
    {
        public Exception SearchError;
        public override IStreamPlayer GetDefaultStreamPlayer() { return new StreamPlayer(); }
        public object CreateSearchProvider() { return new TestSearchProvider(this); }
        public DateTime CurrentUtcTime { get { return DateTime.UtcNow; } }
    }

    internal sealed class TestSearchProvider : SearchProviderBase
    {
        readonly TestSearchableSource _source;
        public TestSearchProvider(TestSearchableSource source) { _source = source; }

        protected override bool OnBeforeInputStreamAdded(IStream stream)
        {
            // Takes only cameras of this very source, so audio streams and other sources' cameras
            // are left to other providers.
            return stream is ICamera && ReferenceEquals(stream.Source, _source);
        }

        protected override bool OnSearch(Action<StreamCollection, Exception> callback)
        {
            // With nothing to search there is no callback and false is returned.
            if (InputStreams.Count == 0)
                return false;

            var results = new StreamCollection();
            foreach (IStream stream in InputStreams)
                results.Add(new TestCamera(null, stream.Name, stream.Number, StartTime, EndTime));
            // Progress is reported before the callback, so 100 is the last value the search passes
            // on.
            PostSearchProgressChanged(100);
            // The error goes through the callback rather than being thrown, so the search itself
            // must raise it.
            callback(results, _source.SearchError);
            return true;
        }
    }

    // Sources register in the process-wide SourceCollection.Instance, so these tests run one at a time.
    [Collection("Sources")]
    public class PlaybackAndSourceTests
    {
        /// <summary>
        /// A fixed UTC instant, so times read back compare exactly.
        /// </summary>
        static readonly DateTime T0 = new DateTime(2022, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // A stream whose provider plays itself is rendered by that provider, which is then started
        // and, before it is unrendered, stopped; the render is listed in
        // StreamRenderInfoCollection.Instance until it is unrendered, and the provider is then
        // disposed.
        [Fact]
        public void RenderingListsTheRenderUntilItIsUnrendered()
        {
            var provider = new SelfPlayingProvider();
            var camera = new TestCamera(null, "Cam", 1, T0, T0) { Provider = provider };
            using (var player = new StreamPlayer())
            {
                IStreamRenderInfo info = camera.Render(new RenderParameter("panel"), player);

                Assert.Same(info, Assert.Single(provider.Rendered));
                Assert.Equal("panel", info.RenderDestination);
                Assert.Same(info, StreamRenderInfoCollection.Instance.FindByStream(camera));
                // Start follows Render at once for a player that is not a search's.
                Assert.Equal(new[] { "Render", "Start" }, provider.Calls);

                info.Unrender();

                Assert.Same(info, Assert.Single(provider.Unrendered));
                Assert.Equal(new[] { "Render", "Start", "Stop", "Unrender" }, provider.Calls);
                // The render owns the provider, so unrendering disposes it.
                Assert.True(provider.Disposed);
                Assert.Null(StreamRenderInfoCollection.Instance.FindByStream(camera));
            }
        }

        // A live camera's render gets a player of its own from its source, which is freed with the
        // render (its graph would hold the camera's connection); a search's player, whose graph
        // holds the search's settings, stays for its next render.
        [Fact]
        public void ALiveRendersPlayerIsFreedWithItAndASearchsStays()
        {
            var source = new TestNetworkSource();
            var live = new TestCamera(source, "Live", 1, T0, T0) { Provider = new SelfPlayingProvider() };
            // Rendering without a player makes the source supply one.
            var info = (StreamRenderInfo)live.Render("panel");
            info.Unrender();
            // The disposed exception shows the player went with the render.
            Assert.Throws<ObjectDisposedException>(() => info.Player.Render(live, new RenderParameter("panel")));
            source.Dispose();

            using (var search = new Search())
            {
                var recorded = new TestCamera(search, "Recorded", 1, T0, T0) { Provider = new SelfPlayingProvider() };
                info = (StreamRenderInfo)recorded.Render("panel");
                info.Unrender();
                // A second render on the same player succeeds, which shows the search kept it.
                info.Player.Render(recorded, new RenderParameter("panel")).Unrender();
            }
        }

        // A search's player does not start what it renders: 012 plays its searches itself, so a
        // paused search rendered anew (a layout change) is not played.
        [Fact]
        public void ASearchsRenderIsLeftForTheSearchToPlay()
        {
            var provider = new SelfPlayingProvider();
            using (var search = new Search())
            {
                new TestCamera(search, "Cam", 1, T0, T0) { Provider = provider }.Render("panel").Unrender();
                // No "Start" between Render and Stop: the render is left stopped.
                Assert.Equal(new[] { "Render", "Stop", "Unrender" }, provider.Calls);
            }
        }

        // A stream the graph player cannot draw (its provider is no sample provider; under Mono,
        // which has neither WPF nor DirectShow, no graph player can be made at all) is not
        // rendered: Render throws a RenderException and the render through the source gives null.
        [Fact]
        public void AStreamTheGraphCannotDrawIsNotRendered()
        {
            // A plain object is no sample provider, so the graph player cannot draw it.
            var camera = new TestCamera(new TestSearchableSource(), "Cam", 1, T0, T0) { Provider = new object() };
            using (var player = new StreamPlayer())
            {
                Assert.Throws<RenderException>(() => player.Render(camera, new RenderParameter()));
            }
            // Rendering through the source gives null instead of throwing, and nothing is left
            // listed.
            Assert.Null(camera.Render("panel"));
            Assert.Null(StreamRenderInfoCollection.Instance.FindByStream(camera));
        }

        // ResetCount restarts the count of the counter a DATA_COUNT render draws, not another's:
        // the data count provider counts from the later of its render and the reset.
        [Fact]
        public void ResettingARendersCounterMovesTheStartOfItsCount()
        {
            var parameter = new RenderParameter("panel");
            parameter.AddParameter(RenderParameter.DATA_Count, null);
            parameter.AddParameter(RenderParameter.DATA_OverlayItem, new GardaRia.ServiceReferences.TD.OSDCountDisplay { Id = 2 });
            // Overlay item Id 2 makes this render draw Counter2, which DataCountItems shows.
            var info = new StreamRenderInfo(new TestCamera(null, "Till", 1, T0, T0), parameter, null);
            DateTime reset = T0.AddMinutes(5);

            Assert.Equal(VideoOverlayItems.Counter2, info.DataCountItems);
            info.ResetCount(VideoOverlayItems.Counter1, reset);
            // Counter1 was reset, not Counter2, so the count still starts at T0.
            Assert.Equal(T0, info.CountStart(T0));
            info.ResetCount(VideoOverlayItems.CounterAll, reset);
            // CounterAll covers Counter2: the start is the later of T0 and the reset, T0 plus 5
            // minutes.
            Assert.Equal(reset, info.CountStart(T0));
            // A render time after the reset wins: T0 plus 6 minutes is returned as given.
            Assert.Equal(reset.AddMinutes(1), info.CountStart(reset.AddMinutes(1)));
        }

        [Fact]
        public void RenderingARangeReportsTheStreamsThatFailed()
        {
            var source = new TestSearchableSource();
            var good = new TestCamera(source, "Good", 1, T0, T0) { Provider = new SelfPlayingProvider() };
            var bad = new TestCamera(source, "Bad", 2, T0, T0) { Provider = new object() };
            var streams = new StreamCollection { good, bad };

            // One parameter per stream, in the same order.
            var ex = Assert.Throws<RenderRangeException>(() => streams.RenderRange(new[] { new RenderParameter(), new RenderParameter() }));

            // One call reports both lists; the good render is not undone by the failure.
            Assert.Same(bad, Assert.Single(ex.Failures).Stream);
            IStreamRenderInfo rendered = Assert.Single(ex.Successes);
            Assert.Same(good, rendered.Stream);
            // The caller has to unrender the successes itself.
            rendered.Unrender();
        }

        [Fact]
        public void OpeningANetworkSourceReadsItsStreamsAndClosingDropsThem()
        {
            var source = new TestNetworkSource();
            source.Remote.Add(new TestCamera(source, "A", 1, T0, T0));
            var states = new List<ConnectionState>();
            // Records the status at each change, so the order of states can be checked.
            source.ConnectionStatusChanged += (s, e) => states.Add(source.ConnectionStatus);

            Assert.Empty(source.Streams);
            source.Open();

            Assert.True(source.IsConnected);
            // The open passes through Connecting before the state OpenCore returns.
            Assert.Equal(new[] { ConnectionState.Connecting, ConnectionState.LoggedIn }, states.ToArray());
            Assert.Single(source.Cameras);

            source.Close();
            Assert.Equal(ConnectionState.Disconnected, source.ConnectionStatus);
            // Closing drops the streams read on open.
            Assert.Empty(source.Streams);
            source.Dispose();
        }

        [Fact]
        public void AFailedOpenLeavesTheSourceDisconnected()
        {
            var source = new TestNetworkSource { OpenError = new RecorderNotConnectedException(5, "refused") };

            var ex = Assert.Throws<RecorderNotConnectedException>(() => source.Open());

            Assert.Equal(5, ex.ErrorCode);
            // The exception leaves the status where it was before the open instead of stuck at
            // Connecting.
            Assert.Equal(ConnectionState.Disconnected, source.ConnectionStatus);
            source.Dispose();
        }

        // Streams read again keep the objects of those still there; streams gone lose their source.
        [Fact]
        public void RefreshKeepsTheStreamsStillThere()
        {
            var source = new TestNetworkSource();
            var a = new TestCamera(source, "A", 1, T0, T0);
            var b = new TestCamera(source, "B", 2, T0, T0);
            source.Remote.AddRange(new IStream[] { a, b });
            source.Open();

            // The replacement has a's number and a new name; b is no longer reported.
            source.Remote = new List<IStream> { new TestCamera(source, "A renamed", 1, T0, T0) };
            source.Refresh();

            ICamera kept = Assert.Single(source.Cameras);
            Assert.Same(a, kept);
            // The kept object takes the name just read.
            Assert.Equal("A renamed", kept.Name);
            Assert.Null(b.Source);
            source.Dispose();
        }

        [Fact]
        public void ChangingTheAddressOrLoginIsPassedOnOnlyWhenItChanges()
        {
            var source = new TestNetworkSource();
            // Same values as the constructor's, so nothing is passed on.
            source.IPAddress = "127.0.0.1";
            source.Port = 18772;
            Assert.Equal(0, source.InformationChanges);

            source.Port = 18776;
            source.Password = "new";
            // One call for each property that changed: the port and the password.
            Assert.Equal(2, source.InformationChanges);
            Assert.True(source.IsLocal);
            source.Dispose();
        }

        [Fact]
        public void ASearchFindsTheInputStreamsOfEachSourceAndOwnsTheResults()
        {
            var source = new TestSearchableSource();
            var other = new TestSearchableSource();
            var mine = new TestCamera(source, "Mine", 1, T0, T0);
            var audio = new TestAudio(source, "Mic", 1);
            var theirs = new TestCamera(other, "Theirs", 2, T0, T0);
            var progress = new List<int>();

            using (var search = new Search())
            {
                search.SearchProgressChanged += (s, e) => progress.Add(e.ProgressPercentage);
                // The audio stream is no camera and is not found; "Theirs" is found by the other
                // source's own provider.
                search.InputStreams.AddRange(new IStream[] { mine, audio, theirs });
                search.TimeStart = T0;
                search.TimeEnd = T0.AddHours(1);

                search.PerformSearch();

                Assert.Equal(new[] { "Mine", "Theirs" }, search.OutputStreams.Select(s => s.Name).OrderBy(n => n));
                Assert.All(search.OutputStreams, s => Assert.Same(search, s.Source));
                // Results take the end of the search range as their own end.
                Assert.Equal(T0.AddHours(1), ((ISeekableStream)search.OutputStreams[0]).TimeEnd);
                Assert.Equal(SourceType.Search, search.Type);
                Assert.Equal(100, progress.Last());
            }
        }

        // 012's ModifySearch edits a clone while the search it came from keeps playing its results.
        [Fact]
        public void AClonedSearchIsANewSearchOfTheSameStreamsAndRange()
        {
            var source = new TestSearchableSource();
            using (var search = new Search())
            {
                search.InputStreams.Add(new TestCamera(source, "A", 1, T0, T0));
                search.TimeStart = T0;
                search.TimeEnd = T0.AddHours(1);
                search.ApplySourceTimeOffset = true;
                search.PerformSearch();

                using (Search clone = search.Clone())
                {
                    Assert.Equal(search.InputStreams, clone.InputStreams);
                    Assert.Equal(T0, clone.TimeStart);
                    Assert.Equal(T0.AddHours(1), clone.TimeEnd);
                    Assert.True(clone.ApplySourceTimeOffset);
                    // A clone has no results until it is searched itself.
                    Assert.Empty(clone.OutputStreams);

                    clone.InputStreams.Clear();
                    clone.TimeEnd = T0.AddHours(2);
                    clone.PerformSearch();

                    // Clearing the clone's inputs and moving its end leave the original untouched.
                    Assert.Single(search.InputStreams);
                    Assert.Equal(T0.AddHours(1), search.TimeEnd);
                    Assert.Single(search.OutputStreams);
                }
            }
        }

        [Fact]
        public void ASearchFailsWhenAProviderReportsAnError()
        {
            var source = new TestSearchableSource { SearchError = new InvalidOperationException("disk") };
            using (var search = new Search())
            {
                search.InputStreams.Add(new TestCamera(source, "A", 1, T0, T0));
                search.TimeEnd = T0;
                search.TimeStart = T0.AddMinutes(1);
                // An end before the start throws before any provider is asked.
                Assert.Throws<ArgumentOutOfRangeException>(() => search.PerformSearch());

                search.TimeStart = T0;
                var ex = Assert.Throws<InvalidOperationException>(() => search.PerformSearch());
                Assert.Equal("disk", ex.Message);
                // A failed search is no longer busy and can be run again.
                Assert.False(search.IsBusy);
            }
        }
    }
}
