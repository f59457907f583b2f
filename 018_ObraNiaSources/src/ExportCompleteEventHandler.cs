/*
 * Handler signature for the ExportComplete event that IExport raises.
 */
namespace ObraNia.Sources
{
    public delegate void ExportCompleteEventHandler(object sender, ExportCompleteEventArgs e);
}
