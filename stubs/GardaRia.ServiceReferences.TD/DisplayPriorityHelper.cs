// Stands in for DisplayPriorityHelper of the transaction host's WCF proxy: how a data field is
// shown (its priority, where it is visible by default and now, grouping and sort order). The
// proxy's copy is filled from the host; here the values are kept as they are set.
namespace GardaRia.ServiceReferences.TD
{
    public class DisplayPriorityHelper
    {
        public int DisplayPriority { get; set; }
        public bool IsVisibleInLiveByDefault { get; set; }
        public bool IsVisibleInLive { get; set; }
        public bool IsVisibleInSearchSetupByDefault { get; set; }
        public bool IsVisibleInSearchSetup { get; set; }
        public bool IsVisibleInSearchResultsByDefault { get; set; }
        public bool IsVisibleInSearchResults { get; set; }
        public bool IsVisibleInExportByDefault { get; set; }
        public bool IsVisibleInExport { get; set; }
        public bool IsVisibleInSummary { get; set; }
        public bool IsFieldNamePrefixedInSummary { get; set; }
        public bool IsUsedForGrouping { get; set; }
        public int GroupingPriority { get; set; }
        public int SortOrder { get; set; }
    }
}
