/*
 * Read returns a camera's motion configuration; Save takes one back and returns a bool.
 */
namespace ObraNia.Sources
{
    public interface IMotionConfigurationService
    {
        IMotionConfiguration Read();

        bool Save(IMotionConfiguration configuration);
    }
}
