/*
 * Declares smart search over a rendered stream. A call takes a sensitivity, a mask and a minimum
 * block count, and the search can be cancelled. Progress and completion are raised as events, and
 * flags report readiness, along with the search grid size. ISmartSearchData exposes the results as
 * raw uint arrays that can be read, replaced and cleared.
 */
using System.Drawing;
using Integral.Common.Utility;

namespace ObraNia.Sources
{
    public delegate void SmartSearchProgressEventHandler(object sender, SmartSearchProgressEventArgs e);
    public delegate void SmartSearchCompleteEventHandler(object sender, SmartSearchCompleteEventArgs e);

    public enum SmartSearchResults
    {
        /// <summary>
        /// Numbering starts at 1, so Canceled is 2 and zero names no result.
        /// </summary>
        CompletedSuccessfully = 1,
        Canceled
    }

    public interface ISmartSearch
    {
        event SmartSearchCompleteEventHandler SmartSearchComplete;
        event SmartSearchProgressEventHandler SmartSearchProgress;

        void SmartSearch(IStreamRenderInfo info, int sensitivity, Mask mask, int minBlocks);
        void SmartSearchCancel();

        SmartSearchInfo SmartSearchInfo { get; }
        bool SmartSearchResultsActive { get; }
        bool SmartSearchResultsReady { get; }

        bool IsSmartSearchSupported(IStreamRenderInfo info);

        Size GetSmartSearchResolution(IStreamRenderInfo info);
    }
    
    public interface ISmartSearchData
    {
        uint[] GetSmartSearchResults();
        void SetSmartSearchResults(uint[] SmartSearchResults);

        void ClearSmartSearchResults();
    }

}
