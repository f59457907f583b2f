/*
 * Holds one saved pan, tilt and zoom position plus ValidPtz and UniqueId integers, with no checks
 * or conversion on any value.
 */
namespace ObraNia.Sources
{
    public class CPtzSavedCoordinates : IPtzSavedCoordinates
    {
        public int Pan
        {
            get;set;
        }

        public int Tilt
        {
            get; set;
        }

        public int Zoom
        {
            get; set;
        }

        public int ValidPtz
        {
            get; set;
        }

        public int UniqueId
        {
            get; set;
        }
    }
}
