using System;
using System.Collections.Generic;
using System.Linq;
using ObraNia.Sources;
using Xunit;

namespace Client.Tests.Sources
{
    // Sources register in the process-wide SourceCollection.Instance, so these tests run one at a time.
    [Collection("Sources")]
    public class CollectionTests
    {
        /// <summary>
        /// A fixed UTC time gives exact whole-second offsets in the data-item tests.
        /// </summary>
        static readonly DateTime T0 = new DateTime(2021, 3, 4, 10, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void AReadonlyCopyKeepsItsTypeAndItemsAndRefusesChanges()
        {
            var cameras = new CameraCollection { new TestCamera(null, "A", 1, T0, T0) };

            // The copy is a snapshot: later changes to the original do not show in it.
            var copy = cameras.ToReadonly();

            Assert.IsType<CameraCollection>(copy);
            Assert.True(copy.IsReadOnly);
            Assert.Equal(cameras, copy);
            Assert.Throws<NotSupportedException>(() => copy.Add(new TestCamera(null, "B", 2, T0, T0)));
            Assert.Throws<NotSupportedException>(() => copy.RemoveAt(0));
            Assert.Throws<NotSupportedException>(() => copy.Clear());
            // Sorting in place counts as a change and is refused too.
            Assert.Throws<NotSupportedException>(() => ((CameraCollection)copy).SortByName());

            cameras.Add(new TestCamera(null, "B", 2, T0, T0));
            Assert.Equal(2, cameras.Count);
            Assert.Single(copy);
        }

        [Fact]
        public void AStreamCollectionSplitsIntoCamerasAndAudioChannels()
        {
            var camera = new TestCamera(null, "Cam", 1, T0, T0);
            var audio = new TestAudio(null, "Mic", 1);
            var streams = new StreamCollection { camera, audio };

            Assert.Same(camera, Assert.Single(streams.Cameras));
            Assert.Same(audio, Assert.Single(streams.AudioChannels));
            Assert.Empty(streams.DataChannels);
            // Both streams have number 1, so the type alone decides which one is found.
            Assert.Same(audio, streams.FindByNumberAndType(1, StreamType.Audio));
            Assert.Same(camera, streams.FindByNumberAndType(1, StreamType.Video));
        }

        // FindByName trims and is case-sensitive; IndexOf ignores case; Exists matches exactly.
        [Fact]
        public void StreamsAreFoundByNameUnderEachMethodsRule()
        {
            // " Lobby " keeps its spaces. FindByName trims them, but Exists compares the raw name,
            // so "Lobby" does not exist.
            var streams = new StreamCollection { new TestCamera(null, " Lobby ", 1, T0, T0), new TestCamera(null, "Dock", 2, T0, T0) };

            Assert.Equal(1, streams.FindByName("Lobby").Number);
            Assert.Null(streams.FindByName("lobby"));
            Assert.Null(streams.FindByName(""));
            Assert.Equal(1, streams.IndexOf("DOCK"));
            Assert.False(streams.Exists("Lobby"));
            Assert.True(streams.Exists("Dock"));
        }

        [Fact]
        public void StreamsAreGroupedBySource()
        {
            var first = new ObraNia.Sources.File();
            var second = new ObraNia.Sources.File();
            var streams = new StreamCollection
            {
                new TestCamera(first, "A", 1, T0, T0),
                new TestCamera(second, "B", 1, T0, T0),
                new TestCamera(first, "C", 2, T0, T0),
            };

            IDictionary<ISource, StreamCollection> bySource = streams.HashBySource();

            // Within a source, streams keep the order they were added in.
            Assert.Equal(new[] { "A", "C" }, bySource[first].Select(s => s.Name));
            Assert.Single(bySource[second]);
        }

        // Every source is listed in SourceCollection.Instance from its construction until it is disposed.
        [Fact]
        public void SourcesAreListedWhileTheyLive()
        {
            var file = new ObraNia.Sources.File();
            Assert.Contains(file, SourceCollection.Instance);

            file.Dispose();
            Assert.DoesNotContain(file, SourceCollection.Instance);
        }

        [Theory]
        [InlineData("Database", "Version", "3.1")]
        [InlineData("DATABASE", "version", "3.1")]
        [InlineData("Database", "Name", null)]
        public void ConfigurationValuesAreFoundByKeysIgnoringCase(string parent, string sub, string expected)
        {
            // "Name" exists only under Video, so looking it up under Database gives null: both
            // keys must match.
            var values = new ConfigParamCollection(null)
            {
                new ConfigParam("Database", "Version", "3.1", false, "", true, false),
                new ConfigParam("Video", "Name", "x", false, "", true, false),
            };

            ConfigParam found = values.FindByKey(parent, sub);
            Assert.Equal(expected, found == null ? null : found.Value);
        }

        static DataTransactionItem Item(int seconds, long id = 0)
        {
            return new DataTransactionItem(null, id, T0.AddSeconds(seconds), 0, 0, "item " + seconds, false, null);
        }

        [Fact]
        public void DataItemsSortByTimeAndTheItemInForceIsFoundByDate()
        {
            var items = new DataTransactionItemCollection { Item(30), Item(10), Item(20) };
            items.Sort();

            Assert.Equal(new[] { 10, 20, 30 }, items.Select(i => (int)(i.TimeStamp - T0).TotalSeconds));
            // FindByDate gives the latest item at or before the date. 25 s gives item 20, exactly
            // 30 s gives item 30, and a time before the first item gives null.
            Assert.Equal("item 20", items.FindByDate(T0.AddSeconds(25)).Text);
            Assert.Equal("item 30", items.FindByDate(T0.AddSeconds(30)).Text);
            Assert.Null(items.FindByDate(T0.AddSeconds(5)));
        }

        [Fact]
        public void DataItemsAreTrimmedToTheNewestAndToATimeWindow()
        {
            var items = new DataTransactionItemCollection { Item(10), Item(40), Item(20), Item(30) };

            // TrimToCount drops the oldest by timestamp (10 s) but leaves the rest in their stored
            // order, which is unsorted here.
            items.TrimToCount(3);
            Assert.Equal(new[] { 40, 20, 30 }, items.Select(i => (int)(i.TimeStamp - T0).TotalSeconds));

            // Items stamped before 25 s go, so 20 s is dropped and 40 s and 30 s stay.
            items.TrimToTime(T0.AddSeconds(25), DateTime.MaxValue);
            Assert.Equal(new[] { 40, 30 }, items.Select(i => (int)(i.TimeStamp - T0).TotalSeconds));
        }

        [Fact]
        public void TheItemsAroundAnIndexHaveEmptySlotsPastTheEnds()
        {
            var items = new DataTransactionItemCollection { Item(1), Item(2), Item(3), Item(4) };

            // Four slots around index 3 cover indices 1 to 4. Index 4 is past the last item, so
            // its slot is null.
            DataTransactionItem[] around = items.FindNAroundIndex(3, 4);

            Assert.Equal(new[] { "item 2", "item 3", "item 4", null }, around.Select(i => i == null ? null : i.Text));
        }

        [Fact]
        public void ADataItemGivesItsNamedValues()
        {
            var item = new DataTransactionItem(null, 1, T0, 0, 0, "x", true,
                new Dictionary<string, string> { { "CameraName", "Lobby" } });

            string value = "unchanged";
            // On a miss TryGetValue returns false and leaves the ref value as it was.
            Assert.True(item.TryGetValue("CameraName", ref value));
            Assert.Equal("Lobby", value);
            Assert.False(item.TryGetValue("FrameCount", ref value));
            Assert.Equal("Lobby", value);
        }
    }
}
