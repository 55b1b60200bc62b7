/*
 * Extends the common handle so it can be pointed at another database by name or at a new
 * connection string, and can report its current database name.
 */
using System.Data.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;

namespace GalleLin.DataProvider.Interfaces
{
    public interface ICustomerDatabase : ICommonDb
    {
        void ChangeDatabase(string databaseName);
        string GetDatabaseName();
        void ChangeConnection(string ConnectionString);
    }


}
