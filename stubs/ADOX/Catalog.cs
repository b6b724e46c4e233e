// Stand-in for the COM interop type ADOX.Catalog of Microsoft ADO Extensions, which cannot be had
// here. It declares only the member DataManager calls. There is no COM under Mono, so no object
// implementing it is ever created: DataService.CreateMdbFile ends in its own DbException there.
namespace ADOX
{
    /// <summary>
    /// Catalog of a Jet database; Create makes a new, empty database file from a connection string.
    /// </summary>
    public interface Catalog
    {
        object Create(string ActiveConnection);
    }
}
