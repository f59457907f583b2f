using System.Windows.Input;

namespace ObraNia.UI.Windows
{
    /// <summary>
    /// The standard commands of a TaskDialog. Each command's Name is the result string that
    /// ShowDialog returns and that a wizard page passes on when the command ends it.
    /// </summary>
    public static class DialogCommands
    {
        public static readonly RoutedUICommand Ok = Create("OK", CommandNames.Ok);
        public static readonly RoutedUICommand Cancel = Create("Cancel", CommandNames.Cancel);
        public static readonly RoutedUICommand Next = Create("Next", CommandNames.Next);
        public static readonly RoutedUICommand Back = Create("Back", CommandNames.Back);
        public static readonly RoutedUICommand Yes = Create("Yes", CommandNames.Yes);
        public static readonly RoutedUICommand No = Create("No", CommandNames.No);
        public static readonly RoutedUICommand Save = Create("Save", CommandNames.Save);
        public static readonly RoutedUICommand Finish = Create("Finish", CommandNames.Finish);
        public static readonly RoutedUICommand Close = Create("Close", CommandNames.Close);
        public static readonly RoutedUICommand Apply = Create("Apply", CommandNames.Apply);

        private static RoutedUICommand Create(string text, string name)
        {
            return new RoutedUICommand(text, name, typeof(DialogCommands));
        }
    }
}
