using SQLite.Net;

namespace DalmeTro
{
    // Implemented by each platform and registered with the DependencyService
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
