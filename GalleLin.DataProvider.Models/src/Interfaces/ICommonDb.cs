/*
 * Declares a database handle that opens, closes and disposes its connection and starts
 * transactions synchronously or awaitably. It also hands out the Entity Framework Core
 * DatabaseFacade alongside raw connection and command access.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace GalleLin.DataProvider.Interfaces
{
    public interface ICommonDb : IGetDbConnection, IDisposable
    {
        void Open();
        Task OpenAsync();
        IDbContextTransaction BeginTransaction();
        Task<IDbContextTransaction> BeginTransactionAsync(CancellationToken cancellationToken = default);
        void Close();
        bool IsPostgreSql();
        DatabaseFacade GetDatabase();
    }
}
