using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using ObraNia.Sources;
using ObraNia.Sources.Core.TypedCollections;
using Xunit;

namespace Client.Tests.Sources
{
    // Sources register in the process-wide SourceCollection.Instance, so these tests run one at a time.
    [Collection("Sources")]
    public class ToursAndObservableTests
    {
        [Fact]
        public void DeferredChangesAreToldOnceWhenTheLastDeferralEnds()
        {
            var list = new DeferrableObservable<string> { "a" };
            var told = new List<NotifyCollectionChangedAction>();
            list.CollectionChanged += (s, e) => told.Add(e.Action);

            // Changes inside nested deferrals are held until the outermost deferral ends.
            using (list.DeferChanges())
            {
                using (list.DeferChanges())
                {
                    list.Add("b");
                    list.Remove("a");
                }
                Assert.Empty(told);
            }

            // The add and the remove together are told as one Reset, not one event each.
            Assert.Equal(new[] { NotifyCollectionChangedAction.Reset }, told.ToArray());
            list.Add("c");
            // Once no deferral is open, changes are told one by one again.
            Assert.Equal(NotifyCollectionChangedAction.Add, told.Last());
            Assert.Equal(new[] { "b", "c" }, list);
        }

        [Fact]
        public void ADeferralWithoutChangesTellsNothing()
        {
            var list = new DeferrableObservable<int>();
            int told = 0;
            list.CollectionChanged += (s, e) => told++;

            // A deferral that changed nothing raises no Reset when it ends.
            list.DeferChanges().Dispose();

            Assert.Equal(0, told);
        }

        [Fact]
        public void ATourReadsBackFromXml()
        {
            var tour = new Tour("Night");
            tour.Items.Add(new TourItem("Doors", new RenderGroup(LayoutFormat._2x2) { Name = "Doors" }, TimeSpan.FromSeconds(15)));
            tour.Items.Add(new TourItem("Yard", new RenderGroup(LayoutFormat._1x1) { Name = "Yard" }, TimeSpan.FromSeconds(5)));

            var serializer = new DataContractSerializer(typeof(Tour));
            Tour copy;
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, tour);
                // Rewind so that ReadObject reads from the start of what was written.
                stream.Position = 0;
                copy = (Tour)serializer.ReadObject(stream);
            }

            Assert.Equal("Night", copy.Name);
            Assert.Equal(new[] { "Doors", "Yard" }, copy.Items.Select(i => i.Name));
            Assert.Equal(TimeSpan.FromSeconds(15), copy.Items[0].DwellTime);
            Assert.Equal(LayoutFormat._2x2, copy.Items[0].RenderGroup.Layout);
        }

        // The tour shows each item for its dwell time, wraps round, and stands still when stopped.
        [Fact]
        public void ATourShowsItsItemsInTurnUntilStopped()
        {
            var tour = new Tour("t");
            // Two items of 100 ms each; a third item shown proves the tour wraps back to the
            // first.
            tour.Items.Add(new TourItem("one", new RenderGroup(), TimeSpan.FromMilliseconds(100)));
            tour.Items.Add(new TourItem("two", new RenderGroup(), TimeSpan.FromMilliseconds(100)));
            var shown = new List<string>();
            using (var enough = new ManualResetEvent(false))
            using (var manager = new TourManager(tour))
            {
                manager.CurrentItemChanged += (s, e) =>
                {
                    // Locked because the event may be raised off the test thread.
                    lock (shown)
                    {
                        shown.Add(manager.CurrentItem.Name);
                        if (shown.Count == 3)
                            enough.Set();
                    }
                };

                // A new manager is paused until Start.
                Assert.True(manager.IsPaused);
                manager.Start();
                Assert.False(manager.IsPaused);
                Assert.True(enough.WaitOne(30000));
                manager.Stop();

                Assert.True(manager.IsPaused);
                lock (shown)
                    Assert.Equal(new[] { "one", "two", "one" }, shown.Take(3));
                int count;
                lock (shown)
                    count = shown.Count;
                // 300 ms spans three dwell times, so an unchanged count shows the stopped tour
                // stands still.
                Thread.Sleep(300);
                lock (shown)
                    Assert.Equal(count, shown.Count);
            }
        }

        [Fact]
        public void AnEmptyTourDoesNotStart()
        {
            using (var manager = new TourManager(new Tour("empty")))
            {
                // A tour with no items refuses to start and stays paused.
                Assert.Throws<InvalidOperationException>(() => manager.Start());
                Assert.True(manager.IsPaused);
            }
        }

        // As many 4:3 pictures as fit across the strip, at the middle of equal shares of the range.
        [Fact]
        public void ThumbnailsAreSpreadEvenlyOverTheRange()
        {
            var start = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var camera = new TestCamera(new TestSearchableSource(), "Cam", 1, start, start.AddHours(1));
            // A 4:3 picture 90 high is 120 wide, and 500 / 120 fits 4 across. The 40 minutes split
            // into four 10-minute shares whose middles are 5, 15, 25 and 35 minutes.
            using (var search = new ThumbnailSearch(camera, start, start.AddMinutes(40), new Size(500, 90)))
            {
                Assert.Equal(new Size(120, 90), search.ImageSize);
                Assert.Equal(4, search.Count);
                Assert.Equal(start.AddMinutes(5), search.GetTime(0));
                Assert.Equal(start.AddMinutes(35), search.GetTime(3));
            }
        }
    }
}
