using System;
using System.Collections.Generic;
using System.Linq;
using ObraNia.Context;

namespace Client.Tests.Context
{
    /// <summary>
    /// Test helper: a context provider whose nodes for each key come from a function of the
    /// parent node. The providers of the first commit (013) need ObraNia.Sources and a local cache.
    /// </summary>
    internal sealed class TestProvider : IContextProvider
    {
        private readonly Dictionary<string, Func<IContextNode, IContextNode[]>> _builders =
            new Dictionary<string, Func<IContextNode, IContextNode[]>>();

        public IContextManager Manager { get; set; }
        public bool RefreshRemoves { get; set; }

        public TestProvider For(string key, Func<IContextNode, IContextNode[]> build)
        {
            _builders[key] = build;
            return this;
        }

        public string[] SupportedKeys { get { return _builders.Keys.ToArray(); } }
        public bool SupportsKey(string key) { return _builders.ContainsKey(key); }
        public bool Refresh(IContextNode item) { return RefreshRemoves; }
        public IContextNode[] GetContextNodes(IContextNode parent, string key) { return _builders[key](parent); }

        public static ContextNode Node(string key, string name, string text = null, object contextObject = null)
        {
            return new ContextNode(key) { Name = name, Text = text, ContextObject = contextObject };
        }
    }
}
