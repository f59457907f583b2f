using System;
using DSGraphSupport;
using ObraNia.Sources;
using Xunit;

namespace Client.Tests.Sources
{
    /// <summary>
    /// Stands in for the graph's overlay engine so the enabled mask the overlay writes and reads
    /// can be set and checked directly.
    /// </summary>
    public class VideoOverlayTests
    {
        /// <summary>The graph's overlay engine as the overlay drives it: it keeps one enabled mask.</summary>
        class GraphOverlay : IIntegralOverlayControl2, IIntegralImageAdjustments
        {
            const DSGSReturnCodes Ok = DSGSReturnCodes.DSGSNoError;
            /// <summary>
            /// The enabled mask last set. Get hands it back unchanged, so a test can plant any mask
            /// with a plain assignment.
            /// </summary>
            public int Flags;

            public DSGSReturnCodes SetOverlayEnabledFlags(int StreamID, int newVal) { Flags = newVal; return Ok; }
            public DSGSReturnCodes GetOverlayEnabledFlags(int StreamID, out int pVal) { pVal = Flags; return Ok; }
            /// <summary>
            /// Nothing past the enabled mask is kept. These members only answer success, so no
            /// other overlay setting affects what the test reads.
            /// </summary>
            public DSGSReturnCodes SetOverlayPosition(int StreamID, int OverlayItem, int XPos, int YPos, int Format) { return Ok; }
            public DSGSReturnCodes SetOverlayFont(int StreamID, int OverlayItem, int Height, string FontName) { return Ok; }
            public DSGSReturnCodes SetOverlayColor(int StreamID, int OverlayItem, int Area, int Draw, int crColor, int Transparency) { return Ok; }
            public DSGSReturnCodes SetGenericTextOverlayData(int StreamID, int OverlayItem, ref Array ppsabstrData) { return Ok; }
            public DSGSReturnCodes GetCurrentImage(int StreamID, out int phBitmap, out double dDesiredAspectRatio, int bShowOverlay) { phBitmap = 0; dDesiredAspectRatio = 0; return Ok; }
            public DSGSReturnCodes SetVisibleRegion(int StreamID, int PercentX, int PercentY, int ZoomFactor) { return Ok; }
            public DSGSReturnCodes GetVisibleRegion(int StreamID, out int PercentX, out int PercentY, out int ZoomFactor) { PercentX = PercentY = ZoomFactor = 0; return Ok; }
            public DSGSReturnCodes GetOverlayPosition(int StreamID, int OverlayItem, ref int XPos, ref int YPos, ref int Format) { return Ok; }
            public DSGSReturnCodes GetOverlayFont(int StreamID, int OverlayItem, ref int Height, ref string FontName) { return Ok; }
            public DSGSReturnCodes GetOverlayColor(int StreamID, int OverlayItem, int Area, ref int Draw, ref int crColor, ref int Transparency) { return Ok; }
            public DSGSReturnCodes GetGenericTextOverlayData(int StreamID, int OverlayItem, ref Array ppsabstrData) { return Ok; }
            public DSGSReturnCodes GetCurrentImageFromStream(int StreamID, out int phBitmap, out double dDesiredAspectRatio, int bShowOverlay) { phBitmap = 0; dDesiredAspectRatio = 0; return Ok; }
            public DSGSReturnCodes SetMotionMask(int StreamID, int XBlocks, int YBlocks, ref Array ppsaData) { return Ok; }
            public DSGSReturnCodes GetMotionMask(int StreamID, ref int XBlocks, ref int YBlocks, ref Array ppsaData) { return Ok; }
            public DSGSReturnCodes SetInfoScreenText(InfoScreenType ScreenType, ref Array ppsabstrData) { return Ok; }
            public DSGSReturnCodes SetInverse(int StreamID, int Inverse) { return Ok; }
            public DSGSReturnCodes GetInverse(int StreamID, out int Inverse) { Inverse = 0; return Ok; }
            public DSGSReturnCodes SetBrightness(int StreamID, int Brightness) { return Ok; }
            public DSGSReturnCodes GetBrightness(int StreamID, out int Brightness) { Brightness = 0; return Ok; }
            public DSGSReturnCodes SetContrast(int StreamID, int Contrast) { return Ok; }
            public DSGSReturnCodes GetContrast(int StreamID, out int Contrast) { Contrast = 0; return Ok; }
            public DSGSReturnCodes SetIgnoreAspectRatio(int StreamID, int IgnoreAspectRatio) { return Ok; }
            public DSGSReturnCodes GetIgnoreAspectRatio(int StreamID, out int IgnoreAspectRatio) { IgnoreAspectRatio = 0; return Ok; }
        }

        [Fact]
        public void EnabledItemsReadFromTheEngineHoldNoneOfTheItemsAboveItsBits()
        {
            var graph = new GraphOverlay();
            // The one object serves as both the overlay control and the image adjustments.
            IVideoOverlay overlay = new VideoOverlayAbstraction(graph, graph, 1);

            // Every bit the engine has, bit 31 included, is All and none of the client's items.
            graph.Flags = -1;
            Assert.Equal(VideoOverlayItems.All, overlay.EnabledItems);
            // BothAnalogs and MilitaryTime are never read back from the engine's mask, even with
            // every bit of it set. All therefore holds neither of them.
            Assert.Equal(VideoOverlayItems.None, overlay.EnabledItems & (VideoOverlayItems.BothAnalogs | VideoOverlayItems.MilitaryTime));
        }
    }
}
