/*
 * Round-trips saved source objects and checks what comes back. Render groups, named PTZ preset
 * lists and OSD settings go through DataContractSerializer by way of RoundTrip. Camera specifiers
 * go through their own one-element XML string and the constructor that parses it. A last pair of
 * checks covers DVD imaging refusing six VOB files and a transparent OSD background keeping its
 * alpha.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using ObraNia.Sources;
using Xunit;

namespace Client.Tests.Sources
{
    // Sources register in the process-wide SourceCollection.Instance, so these tests run one at a time.
    [Collection("Sources")]
    public class PersistenceTests
    {
        /// <summary>
        /// Writes the value into an in-memory stream with a serializer for the declared type T and
        /// reads it back, so each test compares a freshly built copy with the original.
        /// </summary>
        static T RoundTrip<T>(T value)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                // Rewinds to the start; without it ReadObject would begin at the end of the
                // written data.
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }

        [Fact]
        public void ARenderGroupKeepsItsLayoutSlotsAndParametersThroughXml()
        {
            var file = new ObraNia.Sources.File();
            var camera = new TestCamera(file, "Door", 3, DateTime.UtcNow, DateTime.UtcNow);
            var group = new RenderGroup(LayoutFormat._2x2) { Name = "Entrance" };
            // Slots are keyed by place in the layout, here 0 and 3 of a 2x2 grid with 1 and 2 left
            // empty, so the copy must keep the gaps rather than renumber the keys.
            group.Items.Add(0, new RenderGroupItem(camera, "Video"));
            var withParameter = new RenderGroupItem();
            withParameter.Items.Add(new RenderItem(camera, new KeyValuePair<string, object>(RenderParameter.CONTEXT_Zoom, 5)));
            group.Items.Add(3, withParameter);

            RenderGroup copy = RoundTrip(group);

            Assert.Equal("Entrance", copy.Name);
            Assert.Equal(LayoutFormat._2x2, copy.Layout);
            Assert.Equal(new[] { 0, 3 }, new List<int>(copy.Items.Keys).ToArray());
            Assert.Equal("Video", copy.Items[0].RenderDestinationType);
            Assert.Equal(group.Items[0], copy.Items[0]);
            int zoom;
            // TryGetValue with an int out parameter checks both that the zoom key survived and
            // that the value 5, stored as object, reads back as an int.
            Assert.True(Assert.Single(copy.Items[3].Items).TryGetValue(RenderParameter.CONTEXT_Zoom, out zoom));
            Assert.Equal(5, zoom);
        }

        [Fact]
        public void ACameraSpecifierReadsBackWhatItWrites()
        {
            var specifier = new CameraSpecifier("HQ", "10.1.1.5", 18772, 7);

            string xml = specifier.ToString();
            var read = new CameraSpecifier(xml);

            // Pins the exact text written: element c with attributes s, r, p and n for system,
            // recorder, port and camera number.
            Assert.Equal("<c s=\"HQ\" r=\"10.1.1.5\" p=\"18772\" n=\"7\" />", xml);
            Assert.Equal("HQ", read.System);
            Assert.Equal("10.1.1.5", read.Recorder);
            Assert.Equal(18772, read.Port);
            Assert.Equal(7, read.CameraNumber);
            Assert.Equal(specifier, read);
        }

        // A quote in a name would end the attribute, so it is written as '_'.
        [Fact]
        public void ACameraSpecifierWritesQuotesAsUnderscores()
        {
            var read = new CameraSpecifier(new CameraSpecifier("a\"b", "rec", 1, 2).ToString());
            Assert.Equal("a_b", read.System);
        }

        [Theory]
        [InlineData("<c s=\"HQ\" />")]
        [InlineData("not xml")]
        public void AMalformedCameraSpecifierKeepsNoValues(string xml)
        {
            // Both a specifier missing r, p and n and text that is not XML leave the fields at
            // their defaults, null strings and zero numbers, without the constructor throwing.
            var read = new CameraSpecifier(xml);
            Assert.Null(read.System);
            Assert.Null(read.Recorder);
            Assert.Equal(0, read.Port);
            Assert.Equal(0, read.CameraNumber);
        }

        [Fact]
        public void NamedPtzPresetsReadBackAndAreFoundByTheirCamera()
        {
            var file = new ObraNia.Sources.File();
            var door = new TestCamera(file, "Door", 1, DateTime.UtcNow, DateTime.UtcNow);
            var yard = new TestCamera(file, "Yard", 2, DateTime.UtcNow, DateTime.UtcNow);
            // Door has two presets and both cameras have one named Gate, so every lookup below
            // must filter by camera.
            var list = new NamedPtzPresetList
            {
                new NamedPtzPreset("Gate", door, 4),
                new NamedPtzPreset("Alley", door, 2),
                new NamedPtzPreset("Gate", yard, 9),
            };

            NamedPtzPresetList copy = RoundTrip(list);

            Assert.Equal(3, copy.Count);
            // Names come back as Alley then Gate, not in the order they were added.
            Assert.Equal(new[] { "Alley", "Gate" }, copy.GetPresetNames(door));
            Assert.Equal(9, copy.GetPresetNumber(yard, "Gate"));
            Assert.Equal("Alley", copy.GetPresetName(door, 2));
            // Preset 9 belongs to the yard camera, so asking the door camera for it gives null.
            Assert.Null(copy.GetPresetName(door, 9));
            // FindAllByName does not filter by camera, so both Gate presets are found.
            Assert.Equal(2, copy.FindAllByName("Gate").Count);
        }

        [Fact]
        public void VideoOsdSettingsReadBackTheirColoursFontsAndPositions()
        {
            var settings = new VideoOSDSettings();
            settings.SetOverlayColor(VideoOverlayItems.CameraName, VideoOverlayLayer.Text, true, Color.FromArgb(255, 10, 20, 30));
            settings.SetOverlayFont(VideoOverlayItems.CameraName, 18, "Courier New");
            settings.SetOverlayPosition(VideoOverlayItems.CameraName, new Point(12, 34), 2);

            VideoOSDSettings copy = RoundTrip(settings);

            bool visible;
            Color color;
            copy.GetOverlayColor(VideoOverlayItems.CameraName, VideoOverlayLayer.Text, out visible, out color);
            int height;
            string font;
            copy.GetOverlayFont(VideoOverlayItems.CameraName, out height, out font);
            Point position;
            int format;
            copy.GetOverlayPosition(VideoOverlayItems.CameraName, out position, out format);

            Assert.True(visible);
            // Colours are compared with ToArgb because Color equality also compares name and
            // known-colour state, which a rebuilt colour need not keep.
            Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), color.ToArgb());
            Assert.Equal(18, height);
            Assert.Equal("Courier New", font);
            Assert.Equal(new Point(12, 34), position);
            Assert.Equal(2, format);
        }

        [Fact]
        public void ADvdImageOfSixVobsIsRefusedSinceItsMenuHoldsFiveButtons()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The working directory is restored in finally so any change the imager makes to it
            // cannot leak into later tests.
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                // The VOB names point at no real files; the refusal is a false return, not an
                // exception.
                Assert.False(DVDImager.CreateDVDImage(new[] { "1.vob", "2.vob", "3.vob", "4.vob", "5.vob", "6.vob" }, dir));
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void VideoOsdSettingsKeepATransparentBackgroundThroughXml()
        {
            var settings = new VideoOSDSettings();
            // Alpha 0 makes the background fully transparent; ToArgb below includes the alpha
            // byte, so a copy forced opaque would fail.
            settings.SetOverlayColor(VideoOverlayItems.CameraName, VideoOverlayLayer.Background, true, Color.FromArgb(0, 40, 50, 60));

            VideoOSDSettings copy = RoundTrip(settings);

            bool visible;
            Color color;
            copy.GetOverlayColor(VideoOverlayItems.CameraName, VideoOverlayLayer.Background, out visible, out color);
            Assert.Equal(Color.FromArgb(0, 40, 50, 60).ToArgb(), color.ToArgb());
        }
    }
}
