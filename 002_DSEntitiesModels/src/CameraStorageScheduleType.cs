/*
 * Kinds of camera storage schedule, with fixed numeric values 0 to 2.
 */
namespace DSEntities.Models
{
    public enum CameraStorageScheduleType
    {
        Continuous = 0,
        Motion = 1,
        Analytic = 2
    }
}
