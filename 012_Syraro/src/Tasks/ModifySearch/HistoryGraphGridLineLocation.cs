/*
 * Where the history graph's grid lines go: top, bottom or both.
 */
namespace Syraro.Tasks.ModifySearch
{
    public enum HistoryGraphGridLineLocation
    {
        Top = 0,

        Bottom = 1,

        Both = 2
    }
}
