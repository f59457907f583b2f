using System.Xml;
using Dranetia.DSReports.BasicTypes;

namespace Dranetia.DSReports.Data
{
    /// <summary>
    /// Settings of one camera input, read from the system's database and written to the
    /// intermediate XML inside the element the report opens for them.
    /// </summary>
    internal abstract class SettingsBase
    {
        public void GetInfo(DSSystem sys, int cameraNumber)
        {
            GetInfoInternal(sys, cameraNumber);
        }

        protected abstract void GetInfoInternal(DSSystem sys, int cameraNumber);

        public abstract void WriteXml(XmlWriter writer);
    }
}
