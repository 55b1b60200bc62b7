/*
 * Declares listing, add-or-update and delete operations for Salto encoders in blocking and Async
 * forms. The write operations identify an encoder by controller and name, not by a numeric ID, and
 * each carries a DateUpdate timestamp.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common.Salto;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface ISaltoEncoders
{
    /// <summary>
    /// All three filters are optional. ControllerID comes first here, unlike the ID-first order of
    /// the other GetList methods.
    /// </summary>
    IList<SaltoEncoder> SaltoEncoders_GetList(int? ControllerID = null, int? ID = null, int? OperatorID = null);
    Task<IList<SaltoEncoder>> SaltoEncoders_GetListAsync(int? ControllerID = null, int? ID = null, int? OperatorID = null, CancellationToken ct = default);

    /// <summary>
    /// EncoderType comes from GalleLin.Common.Salto. All four values are required, including
    /// DateUpdate.
    /// </summary>
    void SaltoEncoders_AddOrUpdate(int ControllerID, string Name, EncoderType TypeID, DateTime DateUpdate);
    Task SaltoEncoders_AddOrUpdateAsync(int ControllerID, string Name, EncoderType TypeID, DateTime DateUpdate, CancellationToken ct = default);

    /// <summary>
    /// The key is ControllerID plus Name, not an ID. A DateUpdate value is required on delete as
    /// well.
    /// </summary>
    void SaltoEncoders_Delete(int ControllerID, string Name, DateTime DateUpdate);
    Task SaltoEncoders_DeleteAsync(int ControllerID, string Name, DateTime DateUpdate, CancellationToken ct = default);
}
