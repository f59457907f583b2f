// Stand-in for the product's COM component IntegralWinPCap (coclass CWinPCap, class CWinPCapClass),
// which can't be had. Only the members WinPCapListener calls are here; the capture itself is done
// by SharpPcap (libpcap / Npcap), the payload is taken out of each frame by PacketDotNet.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using PacketDotNet;
using SharpPcap;

namespace IntegralWinPCap
{
    public interface CWinPCap
    {
        void StartCommunication();
        void EndCommunication();
        void NextPacket(int nPackets, ref Array pPacketData, int nWait);
        void AvailableNetworkDevices(ref Array pDevices);
        int get_IsValidDevice(string sDeviceName);
        string SourceHost { get; set; }
        string DestinationHost { get; set; }
        int SourceHostPort { get; set; }
        int DestinationHostPort { get; set; }
        int PacketReadTimeout { get; set; }
        int FullDuplex { get; set; }
    }

    /// <summary>
    /// Captures on every capture device (libpcap's "any" pseudo-device left out, it repeats the
    /// others), keeps the frames between SourceHost:SourceHostPort and
    /// DestinationHost:DestinationHostPort (both ways when FullDuplex is nonzero; an empty host or a
    /// port of 0 matches any) and hands out their TCP/UDP payloads.
    /// </summary>
    public class CWinPCapClass : CWinPCap
    {
        private readonly List<ICaptureDevice> m_Devices = new List<ICaptureDevice>();
        private BlockingCollection<byte[]> m_Packets;

        public string SourceHost { get; set; }
        public string DestinationHost { get; set; }
        public int SourceHostPort { get; set; }
        public int DestinationHostPort { get; set; }
        /// <summary>Milliseconds NextPacket waits for a packet.</summary>
        public int PacketReadTimeout { get; set; } = 1000;
        public int FullDuplex { get; set; }

        public void StartCommunication()
        {
            EndCommunication();
            m_Packets = new BlockingCollection<byte[]>();
            string filter = BuildFilter();
            PcapException lastError = null;
            foreach (ICaptureDevice device in CaptureDeviceList.New())
            {
                if (device.Name == "any")
                    continue;
                try
                {
                    device.Open(DeviceModes.Promiscuous, PacketReadTimeout);
                    if (filter.Length > 0)
                        device.Filter = filter;
                }
                catch (PcapException e)
                {
                    // Down, or not an IP link the filter can apply to: left out.
                    lastError = e;
                    device.Close();
                    continue;
                }
                device.OnPacketArrival += OnPacketArrival;
                device.StartCapture();
                m_Devices.Add(device);
            }
            if (m_Devices.Count == 0)
                throw new IOException("No capture device could be opened.", lastError);
        }

        public void EndCommunication()
        {
            foreach (ICaptureDevice device in m_Devices)
            {
                device.OnPacketArrival -= OnPacketArrival;
                device.Close();
            }
            m_Devices.Clear();
            if (m_Packets != null)
                m_Packets.CompleteAdding();
        }

        /// <summary>
        /// Returns in pPacketData the payloads of up to nPackets packets joined, or null when none
        /// came. With nWait nonzero the first packet is waited for up to PacketReadTimeout ms (less
        /// if EndCommunication is called).
        /// </summary>
        public void NextPacket(int nPackets, ref Array pPacketData, int nWait)
        {
            pPacketData = null;
            BlockingCollection<byte[]> packets = m_Packets;
            if (packets == null)
                return;
            MemoryStream data = new MemoryStream();
            for (int i = 0; i < nPackets; i++)
            {
                byte[] payload;
                if (!packets.TryTake(out payload, i == 0 && nWait != 0 ? PacketReadTimeout : 0))
                    break;
                data.Write(payload, 0, payload.Length);
            }
            if (data.Length > 0)
                pPacketData = data.ToArray();
        }

        public void AvailableNetworkDevices(ref Array pDevices)
        {
            List<string> names = new List<string>();
            foreach (ICaptureDevice device in CaptureDeviceList.New())
                names.Add(device.Name);
            pDevices = names.ToArray();
        }

        /// <summary>1 when a capture device of that name exists, else 0.</summary>
        public int get_IsValidDevice(string sDeviceName)
        {
            foreach (ICaptureDevice device in CaptureDeviceList.New())
            {
                if (device.Name == sDeviceName)
                    return 1;
            }
            return 0;
        }

        private void OnPacketArrival(object sender, PacketCapture e)
        {
            RawCapture raw = e.GetPacket();
            Packet packet;
            try
            {
                packet = raw.GetPacket();
            }
            catch (Exception)
            {
                // A frame of a link type PacketDotNet does not read carries no TCP/UDP payload.
                return;
            }
            byte[] payload = null;
            TcpPacket tcp = packet.Extract<TcpPacket>();
            if (tcp != null)
                payload = tcp.PayloadData;
            else
            {
                UdpPacket udp = packet.Extract<UdpPacket>();
                if (udp != null)
                    payload = udp.PayloadData;
            }
            BlockingCollection<byte[]> packets = m_Packets;
            if (payload != null && payload.Length > 0 && packets != null && !packets.IsAddingCompleted)
                packets.Add(payload);
        }

        private string BuildFilter()
        {
            string forward = Direction(SourceHost, SourceHostPort, DestinationHost, DestinationHostPort);
            if (FullDuplex == 0 || forward.Length == 0)
                return forward;
            string backward = Direction(DestinationHost, DestinationHostPort, SourceHost, SourceHostPort);
            return "(" + forward + ") or (" + backward + ")";
        }

        private static string Direction(string srcHost, int srcPort, string dstHost, int dstPort)
        {
            List<string> parts = new List<string>();
            if (!string.IsNullOrEmpty(srcHost))
                parts.Add("src host " + srcHost);
            if (srcPort != 0)
                parts.Add("src port " + srcPort);
            if (!string.IsNullOrEmpty(dstHost))
                parts.Add("dst host " + dstHost);
            if (dstPort != 0)
                parts.Add("dst port " + dstPort);
            return string.Join(" and ", parts);
        }
    }
}
