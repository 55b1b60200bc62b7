/*
 * Contract for deleting cards for a company and operator from a given date, returning success as a
 * bool.
 */
using System;
using System.Threading.Tasks;

namespace GalleLin.ServerCommon.Interfaces.DbTools
{
    public interface IDeleteInActiveCards
    {
        Task<bool> DeleteCards(int CompanyID, int OperatorID, DateTime FromDate, bool IsDelete);
    }
}
