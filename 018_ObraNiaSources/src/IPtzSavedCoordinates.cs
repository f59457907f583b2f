/*
 * Saved pan, tilt and zoom values for a PTZ camera, with an integer ValidPtz and a UniqueId; every
 * member is readable and writable.
 */
namespace ObraNia.Sources
{
    public interface IPtzSavedCoordinates
    {
        int Pan
        {
            get;
            set;
        }

        int Tilt
        {
            get;
            set;
        }

        int Zoom
        {
            get;
            set;
        }

        int ValidPtz
        {
            get;
            set;
        }

        int UniqueId
        {
            get;
            set;
        }
    }
}
