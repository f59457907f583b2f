/*
 * Lists the users connected to the recorders of one DS system. GetConnectedUsers calls Connect,
 * which gets a system object from SystemFactory for the system's IP address, opens it and gives
 * the matching recorder the system's credentials. It then walks every recorder's ConnectedUsers,
 * copies each user's name and IP address into a DSUser value, and hands the system back to
 * Disconnect. The single shared instance holds no state of its own between calls.
 */
using ObraNia.Sources;
using System.Collections.Generic;
using Dranetia.DSReports.BasicTypes;

namespace Dranetia.DSReports.Data
{
    internal class DSHelper
    {
        #region Constants
        /// <summary>
        /// Every connection made by Connect uses this fixed port together with the system's IP
        /// address.
        /// </summary>
        private const int DS_PORT = 18772;
        #endregion

        #region Fields
        private static DSHelper _instance;
        #endregion

        #region Properties
        public static DSHelper Instance
        {
            // Created on the first read; every later read returns that same object.
            get { if (_instance == null) { _instance = new DSHelper(); } return _instance; }
        }
        #endregion

        #region Constructor
        private DSHelper()
        {

        }
        #endregion

        #region Public Methods
        public IEnumerable<DSUser> GetConnectedUsers(DSSystem system)
        {
            IList<DSUser> usersList = new List<DSUser>();
            // Connect returns null only when the connection reports Connected but no recorder has
            // the system's IP address. In that case the caller gets an empty list.
            IDVRSystem hq = Connect(system);
            if (hq == null)
                return usersList;

            foreach (IRecorder recorder in hq.Recorders)
            {
                var users = recorder.ConnectedUsers;
                // A recorder with a null ConnectedUsers adds nothing and does not stop the loop.
                if (users != null)
                {
                    foreach (var user in users)
                    {
                        usersList.Add(new DSUser() { IPAddress = user.IPAddress, UserName = user.Username });
                    }
                }
            }
            // Runs only after every recorder has been read. The DSUser values already hold copied
            // strings, so they outlive the connection.
            Disconnect(hq);
            return usersList;
        }

        public struct DSUser
        {
            public string UserName;
            public string IPAddress;
        }
        #endregion

        #region Private Methods

        private IDVRSystem Connect(DSSystem system)
        {
            // The port and credentials come from the constant and the DSSystem. The IP is passed
            // as text because the factory takes a string.
            IDVRSystem hq = SystemFactory.FindOrCreateSystem<IDVRSystem>(system.IPAddress.ToString(), DS_PORT, system.Username, system.Password);
            hq.Open();
            if (hq.ConnectionStatus == ConnectionState.Connected)
            {
                // Only the recorder whose address equals the system's own IP gets the username and
                // password.
                IRecorder host = hq.Recorders.FindByIPAddress(system.IPAddress.ToString());
                if (host != null)
                {
                    host.Username = system.Username;
                    host.Password = system.Password;
                }
                else
                {
                    // The system is dropped from the factory before null is returned, so the
                    // caller has nothing to close.
                    SystemFactory.RemoveSystem(hq);
                    hq = null;
                }
            }

            return hq;
        }

        private void Disconnect(IDVRSystem dvrSystem)
        {
            if (dvrSystem != null)
            {
                // The system is removed from the factory first and then closed.
                SystemFactory.RemoveSystem(dvrSystem);
                dvrSystem.Close();
                dvrSystem = null;
            }
        }
        #endregion
    }
}
