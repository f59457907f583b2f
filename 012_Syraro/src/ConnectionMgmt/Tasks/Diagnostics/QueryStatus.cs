/*
 * Holds the result of a status query for one system: whether the query was manual, an info
 * message, a Status value and the system it refers to. UpdateConnectionStatus turns that Status
 * into the system's IsUnreachable flag. DiagnosticOutput reads InfoStatus to pick between
 * connecting anyway (VauDown) and restarting a service.
 */
using System;
using Integral.Common.Persistence;

namespace Syraro.ConnectionMgmt.Tasks.Diagnostics
{
    public class QueryStatus
    {
        public enum Status
        {
            Success,
            Fail,
            VauDown,
            Unknown
        }

        #region Private Properties
        private bool _manualQuery;

        private string _info;

        private Status _infoStatus;

        private IIntegralSystem _system;
        #endregion

        #region Public Properties
        public bool IsManualQuery
        {
            get { return _manualQuery; }
            set { _manualQuery = value; }
        }

        public String Info
        {
            get { return _info; }
            set { _info = value; }
        }

        public Status InfoStatus
        {
            get { return _infoStatus; }
            set { _infoStatus = value; }
        }

        public IIntegralSystem System
        {
            get { return _system; }
            set { _system = value; }
        }
        #endregion

        /// <summary>
        /// When no system is set, this does nothing. Fail and VauDown set IsUnreachable to true.
        /// Success and Unknown clear it.
        /// </summary>
        public void UpdateConnectionStatus()
        {
            if (System == null)
                return;

            switch (InfoStatus)
            {
                case Status.VauDown:
                case Status.Fail:
                    System.IsUnreachable = true;
                    break;
                default:
                    System.IsUnreachable = false;
                    break;
            }
        }
    }
}
