namespace Zaldedor.Tools.Services.DAO.DataAccess
{
    /// <summary>
    /// The database provider an ItsDao talks to. Microsoft is the Access (OLE DB) provider.
    /// </summary>
    public enum DataProviderType
    {
        Microsoft
    }
}
