/*
 * Contract that hands out synchronous and asynchronous SQLite connections and closes the
 * connection.
 */
using System.Threading.Tasks;
using SQLite;

namespace TelreRen.Mobile.Forms
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
        Task<SQLiteAsyncConnection> GetAsyncConnection();
        void CloseConnection();
    }
}
