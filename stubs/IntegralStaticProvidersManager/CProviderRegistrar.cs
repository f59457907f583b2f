// Stands in for CProviderRegistrarClass / IProviderRegistrar of the IntegralStaticProvidersManager
// COM interop: the native registrar where a sample provider is put under an id, so that the media
// source playing the address "DranetiaDSConnex://id" finds it. That media source is not here; the
// stand-in keeps the providers in one table for the process, as the native registrar keeps them
// beyond the life of a registrar object.
using System;
using System.Collections.Generic;

namespace IntegralStaticProvidersManager
{
    public interface IProviderRegistrar
    {
        void RegisterProvider(string id, object provider);

        void UnRegisterProvider(string id);
    }

    public class CProviderRegistrarClass : IProviderRegistrar
    {
        static readonly Dictionary<string, object> Providers = new Dictionary<string, object>();

        public virtual void RegisterProvider(string id, object provider)
        {
            if (id == null)
                throw new ArgumentNullException("id");

            lock (Providers)
                Providers[id] = provider;
        }

        public virtual void UnRegisterProvider(string id)
        {
            lock (Providers)
                Providers.Remove(id);
        }
    }
}
