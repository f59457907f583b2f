namespace ObraNia.UI.Windows
{
    /// <summary>
    /// The result strings of the dialog commands. A page that ends with a command passes the
    /// command's Name on as its result, so DialogCommands and the wizard share these.
    /// </summary>
    internal static class CommandNames
    {
        public const string Ok = "Ok";
        public const string Cancel = "Cancel";
        public const string Next = "Next";
        public const string Back = "Back";
        public const string Yes = "Yes";
        public const string No = "No";
        public const string Save = "Save";
        public const string Finish = "Finish";
        public const string Close = "Close";
        public const string Apply = "Apply";
    }
}
