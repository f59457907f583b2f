/*
 * A provider supplies the nodes for the keys it supports and can refresh a single node.
 */
namespace ObraNia.Context
{
    public interface IContextProvider
    {
        IContextManager Manager { get; set;}
		string[] SupportedKeys { get; }
		bool SupportsKey( string key ) ;
		bool Refresh( IContextNode item );
		IContextNode[] GetContextNodes( IContextNode parent, string key );
	}
}
