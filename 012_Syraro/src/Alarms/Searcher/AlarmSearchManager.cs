namespace Syraro.Alarms.Searcher
{
    /// <summary>
    /// Starts an alarm search (the "Alarm Search" choice of the search wizard): each run opens a new
    /// tab in which the user picks a DS system, the time range and the kind of alarm.
    /// </summary>
    internal class AlarmSearchManager
    {
        public void OnExecute(IntegralApplication application)
        {
            if (application == null || application.OutputManager == null)
                return;

            application.OutputManager.SetOutput(new AlarmSearchResults());
        }
    }
}
