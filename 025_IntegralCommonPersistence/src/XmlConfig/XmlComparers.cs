/*
 * Equality comparers over XmlNode that treat cache entries as the same by key child texts. Systems
 * match by Name and IpAddress, OSD settings by the stream's source NetworkAddress and Id, and
 * named PTZ presets by Preset plus those stream fields. Each Equals folds its checks into one flag
 * with &&, so a failed presence test skips the later lookups. Each GetHashCode XORs the hash codes
 * of the same texts.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Integral.Common.Persistence.XmlConfig
{
    class SystemComparer : EqualityComparer<XmlNode>
    {
        public override bool Equals(XmlNode x, XmlNode y)
        {
            bool rt = true;

            const string systemNameEle = "Name";
            const string ipAddressEle = "IpAddress";

            // Any null node makes the result false, including when both nodes are null.
            rt = rt && x != null && y != null;
            rt = rt && x[systemNameEle] != null && x[ipAddressEle] != null;
            rt = rt && y[systemNameEle] != null && y[ipAddressEle] != null;
            // The texts are compared with ordinal, case-sensitive string equality, so "Cam1" and
            // "cam1" are different systems. x["Name"] picks the first child element with that
            // name.
            rt = rt && x[systemNameEle].InnerText.Equals(y[systemNameEle].InnerText);
            rt = rt && x[ipAddressEle].InnerText.Equals(y[ipAddressEle].InnerText);

            return rt;
        }

        public override int GetHashCode(XmlNode obj)
        {
            int rt = 0;

            const string systemNameEle = "Name";
            const string ipAddressEle = "IpAddress";

            if (obj != null && obj[systemNameEle] != null && obj[ipAddressEle] != null)
                rt = obj[systemNameEle].InnerText.GetHashCode() ^ obj[ipAddressEle].InnerText.GetHashCode();

            return rt;
        }
    }

    class OSDSettingsComparer : EqualityComparer<XmlNode>
    {
        public override bool Equals(XmlNode x, XmlNode y)
        {
            bool rt = true;

            const string stream = "Stream";
            const string source = "Source";
            const string network = "NetworkAddress";
            const string id = "Id";

            rt = rt && x != null && y != null;
            rt = rt && x[stream] != null;
            rt = rt && y[stream] != null;
            // Two OSD entries match when the NetworkAddress under Stream/Source and the Id under
            // Stream have identical text.
            rt = rt && x[stream][source][network].InnerText.Equals(y[stream][source][network].InnerText);
            rt = rt && x[stream][id].InnerText.Equals(y[stream][id].InnerText);

            return rt;
        }

        public override int GetHashCode(XmlNode obj)
        {
            int rt = 0;

            const string stream = "Stream";
            const string source = "Source";
            const string network = "NetworkAddress";
            const string id = "Id";

            if (obj != null && obj[stream] != null && obj[stream][source] != null)
                rt = obj[stream][source][network].InnerText.GetHashCode() ^ obj[stream][id].InnerText.GetHashCode();

            return rt;
        }
    }

    class NamedPtzPresetComparer : EqualityComparer<XmlNode>
    {
        public override bool Equals(XmlNode x, XmlNode y)
        {
            bool rt = true;

            const string preset = "Preset";
            const string stream = "Stream";
            const string source = "Source";
            const string network = "NetworkAddress";
            const string id = "Id";

            rt = rt && x != null && y != null;
            rt = rt && x[stream] != null;
            rt = rt && y[stream] != null;

            // A preset matches only when its Preset text is also equal, so two presets on the same
            // stream stay distinct.
            rt = rt && x[preset].InnerText.Equals(y[preset].InnerText);
            rt = rt && x[stream][source][network].InnerText.Equals(y[stream][source][network].InnerText);
            rt = rt && x[stream][id].InnerText.Equals(y[stream][id].InnerText);

            return rt;
        }

        public override int GetHashCode(XmlNode obj)
        {
            int rt = 0;

            const string preset = "Preset";
            const string stream = "Stream";
            const string source = "Source";
            const string network = "NetworkAddress";
            const string id = "Id";

            if (obj != null && obj[stream] != null && obj[stream][source] != null)
                rt = obj[preset].InnerText.GetHashCode() ^ obj[stream][source][network].InnerText.GetHashCode() ^ obj[stream][id].InnerText.GetHashCode();

            return rt;
        }
    }
}
