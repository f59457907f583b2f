/*
 * Describes one report for a valid DSSystem: format, destination, style, name and a set of named
 * options. Identity is a Guid created per instance, so Equals and GetHashCode treat two reports
 * with identical fields as different. ReportXml relies on this to skip duplicates.
 */
using System;
using System.Windows;
using System.Net.Sockets;
using System.Collections.Generic;

using ObraNia.Sources.Context;

namespace Syraro.Tasks.Setup
{
    internal class Report
    {
        public Dictionary<string, string> Options { get; private set; }

        public DSSystem System { get; private set; }

        public string Format { get; set; }

        public string Destination { get; set; }

        public string Style { get; set; }

        public string Name { get; set; }

        public Guid ReportGuid { get; private set; }

        public Report(DSSystem system)
        {
            // Construction fails with ArgumentException for a null or invalid system, so System is
            // never null afterwards.
            if (system == null || !system.IsValid) throw new ArgumentException("System is invalid");
            this.System = system;
            Options = new Dictionary<string, string>();
            Format = string.Empty;
            Destination = string.Empty;
            Style = string.Empty;
            Name = string.Empty;
            ReportGuid = Guid.NewGuid();
        }

        public bool IsValid
        {
            get
            {
                bool ret = true;
                // The system is checked again because its fields can change after construction.
                ret = ret && System.IsValid;
                ret = ret && Format != string.Empty;
                ret = ret && Destination != string.Empty;
                ret = ret && Style != string.Empty;
                ret = ret && Name != string.Empty;
                return ret;
            }
        }

        public void AddOption(string elementName, string value)
        {
            // Adding an existing key is ignored and keeps the first value; to replace a value,
            // remove it first.
            if (!Options.ContainsKey(elementName)) Options.Add(elementName, value);
        }

        public void RemoveOption(string elementName)
        {
            // Removing a missing key does nothing.
            if (Options.ContainsKey(elementName)) Options.Remove(elementName);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is Report)) return false;
            return ReportGuid.Equals((obj as Report).ReportGuid);
        }

        public override int GetHashCode()
        {
            return ReportGuid.GetHashCode();
        }
    }
}
