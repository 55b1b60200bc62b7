/*
 * Gives raw ADO.NET access: the connection, the transaction currently begun on it, and a factory
 * for the wrapped command type.
 */
using System.Data;
using Microsoft.EntityFrameworkCore.Storage;
using GalleLin.DataProvider.Interfaces;

namespace GalleLin.DataProvider.Interfaces
{
    public interface IGetDbConnection
    {
        IDbConnection GetDbConnection();
        IDbContextTransaction CurrentTransaction { get; }

        IUltraDbCommand CreateCommand();
    }
}
