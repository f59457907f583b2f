/*
 * Major grid line spacing for the history graph; the enum is internal by default.
 */
namespace Syraro.Tasks.ModifySearch
{
    enum HistoryGraphMajorGridLine
    {
        Day = 0,

        FourHour = 1,

        Hour = 2
    }
}
