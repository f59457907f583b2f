namespace Syraro.Tasks.Update
{
    /// <summary>
    /// various info needed to update a system
    /// </summary>
    public class UpdateReqItem
    {
        /// <summary>
        /// {0} is System and {1} is Product, e.g. "DS" and "DSTV" give
        /// "/software/DS/products/DSTV/update/path". UpdatePath selects the path node and
        /// UpdateVersion the version node.
        /// </summary>
        private string _updatePath = "/software/{0}/products/{1}/update/path";
        private string _updateVersion = "/software/{0}/products/{1}/update/version";

        /// <summary>
        /// XML path to the currently available version for a system/product
        /// </summary>
        public string UpdatePath { get { return string.Format(_updatePath, System, Product); } }

        /// <summary>
        /// XML path to the currently available executable for a system/product
        /// </summary>
        public string UpdateVersion { get { return string.Format(_updateVersion, System, Product); } }

        /// <summary>
        /// Which system this item represents.  
        /// Basically always DS
        /// </summary>
        public string System { get; set; }


        /// <summary>
        /// Which product this item represents
        /// ex: DSTV, DSTVDS
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// A pretty name for the product
        /// ex: DigitalSurveyor(Internal), DigitalSurveyor
        /// </summary>
        public string FriendlyProductName { get; set; }

        /// <summary>
        /// The local version we currently have installed
        /// ex:  4.26.32.7662
        /// </summary>
        public string InstalledVersion { get; set; }
    }
}
