namespace dsServersFile
{
    partial class modGlobals
    {
        /// <summary>
        /// True for a dotted IPv4 address: four parts of one to three decimal digits, each 0 to
        /// 255, such as "192.168.0.10". Anything else, an empty string or a host name included, is
        /// invalid.
        /// </summary>
        public static bool IPAddressIsValid(ref string IPAddress)
        {
            string[] aParts = (IPAddress ?? "").Split('.');
            if (aParts.Length != 4)
            {
                return false;
            }
            foreach (string sPart in aParts)
            {
                if (sPart.Length < 1 || sPart.Length > 3)
                {
                    return false;
                }
                foreach (char c in sPart)
                {
                    if (c < '0' || c > '9')
                    {
                        return false;
                    }
                }
                if (int.Parse(sPart) > 255)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
