// Stand-in for ADOX.Catalog (Microsoft ADO Ext. for DDL and Security). The real Create asks the
// OLE DB provider named in the connection string (Jet) to make an empty database file. The Jet
// engine is not on this machine, so this Create makes nothing: no file is written, and the
// OLE DB connection the caller opens next to fill the database fails as it would with no engine.
namespace ADOX
{
    public class Catalog
    {
        /// <summary>
        /// Takes the connection string of the database to create; creates nothing (see the note above).
        /// </summary>
        public void Create(string ConnectString)
        {
        }
    }
}
