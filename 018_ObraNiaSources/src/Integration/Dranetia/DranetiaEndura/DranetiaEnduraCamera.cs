/*
 * Represents one Endura camera for its source, keyed by a UDN string whose hash code is passed to
 * the base constructor as the camera number. Video provider creation is handed back to the owning
 * DranetiaEnduraSource. Pan-tilt-zoom control is offered only when a PTZ connection was supplied.
 */
using System;
using Dranetia.Endura.Stream;

namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    [Serializable]
    sealed class DranetiaEnduraCamera : Camera
    {
        private IPTZControl _ptzControl = null;
        private string _udn = null;
        private global::Dranetia.Endura.Stream.DranetiaEnduraPTZConnection _ptzConnection = null;

        internal DranetiaEnduraCamera(DranetiaEnduraSource source, string name, int number, string udn, 
            global::Dranetia.Endura.Stream.DranetiaEnduraPTZConnection ptzConnection)
            : base(source, name, udn.GetHashCode(), 1)
        {
            _udn = udn;
            _ptzConnection = ptzConnection;
        }

        public string UDN
        {
            get
            {
                return _udn;
            }
        }

        internal override object CreateProvider(RenderParameter parameter)
        {
            DranetiaEnduraSource src = (DranetiaEnduraSource)Source;
            return src.CreateProvider(this);
        }

        public override IPTZControl PTZControl
        {
            get 
            {
                // Built on first access and then reused. Without a PTZ connection this stays null,
                // so callers get null.
                if (_ptzControl == null && _ptzConnection != null)
                {
                    _ptzControl = new DranetiaEnduraPTZControl(_ptzConnection);
                }
                return _ptzControl; 
            }
        }

        public override CameraSourceType CameraSourceType
        {
            get
            {
                return CameraSourceType.Endura;
            }
        }
    }
}
