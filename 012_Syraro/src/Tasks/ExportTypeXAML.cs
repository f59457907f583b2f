/*
 * Export kinds, video or image, with NOT_DEFINE as the zero default.
 */
namespace Syraro.Tasks
{
    public enum ExportTypeXAML
    {
        NOT_DEFINE = 0,
        EXPORT_VIDEO = 1,
        EXPORT_IMAGE = 2
    }
}
