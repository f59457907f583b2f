namespace ObraNia.Sources.Context
{
    /// <summary>
    /// Analog Output item, defines an analog output on a recorder
    /// </summary>
    public class AnalogOutputItem
    {
        // Ip's are initialized like this because when dragging on the detector client for alarm details,
        // if NULL is passed up then DB retrieval for event query will fail.
        private string _ipAddress = "0.0.0.0";
        private string _sysIpAddress = "0.0.0.0";
        private string _name = "";

        public AnalogOutputItem() { }

        public AnalogOutputItem(AnalogOutputItem item)
        {
            BoardNumber = (item.BoardNumber);
            OutputNumber = (item.OutputNumber);
            _ipAddress = (item.RecIp);
            _sysIpAddress = (item.SystemIp);
            _name = (item.Name);
        }

        #region Fields

        /// <summary>
        /// Module number for analog output
        /// </summary>
        public int BoardNumber { get; set; }

        /// <summary>
        /// Output number on analog module
        /// </summary>
        public int OutputNumber { get; set; }

        /// <summary>
        /// IP Address of recorder
        /// </summary>
        public string RecIp 
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }

        /// <summary>
        /// IP Address of DVR system
        /// </summary>
        public string SystemIp
        {
            get { return _sysIpAddress; }
            set { _sysIpAddress = value; }
        }
        /// <summary>
        /// Output name
        /// </summary>
        public string Name
        {
            get{ return _name;}
            set{ _name = value;}
        }
        #endregion

        /// <summary>
        /// Override to string, output to readable format
        /// </summary>
        public override string ToString()
        {
            // The board and output numbers are joined as "board-output" before being passed in, so
            // board 2, output 5 fills the first placeholder with "2-5" and Name fills the second.
            return string.Format(Properties.Resources.Analog_OutputName, 
                (string.Format("{0}-{1}", BoardNumber, OutputNumber)), 
                Name);
        }
    }
}
