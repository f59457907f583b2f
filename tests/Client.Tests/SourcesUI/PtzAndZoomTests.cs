using System.Drawing;
using ObraNia.Sources.UI;
using Xunit;

namespace Client.Tests.SourcesUI
{
    /// <summary>
    /// The on-screen PTZ control's move for a pointer, and the digital zoom's visible region.
    /// </summary>
    public class PtzAndZoomTests
    {
        /// <summary>
        /// The area is 200 by 100, centred at (100,50). Points near the centre give no move. Speed
        /// rises to 60 at the edge: 90 of the 100 half-width gives 54. Points past the edge stay at
        /// 60.
        /// </summary>
        [Theory]
        [InlineData(100f, 50f, "None", 0, 0)]
        [InlineData(105f, 48f, "None", 0, 0)]
        [InlineData(200f, 0f, "UpRight", 60, 60)]
        [InlineData(200f, 50f, "Right", 60, 0)]
        [InlineData(190f, 45f, "Right", 54, 0)]
        [InlineData(100f, 100f, "Down", 0, 60)]
        [InlineData(0f, 100f, "DownLeft", 60, 60)]
        [InlineData(-50f, 50f, "Left", 60, 0)]
        public void Direction_MovesTowardsThePointerFasterFurtherOut(float x, float y, string direction, int pan, int tilt)
        {
            int panSpeed, tiltSpeed;

            PtzDirection moved = PTZUIControl.Direction(new PointF(x, y), new SizeF(200, 100), out panSpeed, out tiltSpeed);

            Assert.Equal(direction, moved.ToString());
            Assert.Equal(pan, panSpeed);
            Assert.Equal(tilt, tiltSpeed);
        }

        [Fact]
        public void Zoom_KeepsThePointUnderThePointerAndStaysOnThePicture()
        {
            int x = 0, y = 0, zoom = 100;

            // Zoom 100 shows the whole picture. Step 4 doubles it to 200, and centred on the
            // middle the half-wide view starts at 25%.
            DigitalZoomControl.Zoom(ref x, ref y, ref zoom, 4, new PointF(0.5f, 0.5f));
            Assert.Equal(new[] { 25, 25, 200 }, new[] { x, y, zoom });

            DigitalZoomControl.Zoom(ref x, ref y, ref zoom, 8, new PointF(1f, 1f));
            Assert.Equal(new[] { 50, 50, 400 }, new[] { x, y, zoom });

            // Zoom goes no higher than 800, and coming back to 100 puts the region back at 0,0.
            DigitalZoomControl.Zoom(ref x, ref y, ref zoom, 100, new PointF(0f, 0f));
            Assert.Equal(new[] { 50, 50, 800 }, new[] { x, y, zoom });

            DigitalZoomControl.Zoom(ref x, ref y, ref zoom, -100, new PointF(0f, 0f));
            Assert.Equal(new[] { 0, 0, 100 }, new[] { x, y, zoom });
        }

        [Fact]
        public void Pan_MovesTheRegionAgainstTheDragWithinThePicture()
        {
            int x = 25, y = 25;

            // At zoom 200 half the picture is visible, so a drag of 0.2 moves x by 10 the other
            // way and -0.1 moves y by 5.
            DigitalZoomControl.Pan(ref x, ref y, 200, new PointF(0.2f, -0.1f));
            Assert.Equal(new[] { 15, 30 }, new[] { x, y });

            // Positions are clamped to the picture, 0 to 50 at zoom 200: x 65 becomes 50 and y -20
            // becomes 0.
            DigitalZoomControl.Pan(ref x, ref y, 200, new PointF(-1f, 1f));
            Assert.Equal(new[] { 50, 0 }, new[] { x, y });
        }
    }
}
