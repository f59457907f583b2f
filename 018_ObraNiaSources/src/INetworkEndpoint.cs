/*
 * Network endpoint contract: address, port and credentials, Open (optionally loading data) and
 * Close, plus the connection state, with events for status changes and for progress reported
 * through ProgressChangedEventHandler.
 */
using System;
using System.ComponentModel;

namespace ObraNia.Sources
{
    public interface INetworkEndpoint
    {
        string IPAddress { get; set; }
        int Port { get; set; }
        string Username { get; set; }
        string Password { get; set; }

        bool IsConnected { get; }

        void Open();
        void Open(bool loadData);
        void Close();

        ConnectionState ConnectionStatus { get; }

        event EventHandler ConnectionStatusChanged;
        event ProgressChangedEventHandler ConnectionProgressChanged;
    }
}
