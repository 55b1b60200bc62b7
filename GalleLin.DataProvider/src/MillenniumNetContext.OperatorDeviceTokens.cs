/*
 * Wraps the OperatorDeviceTokens_Add and OperatorDeviceTokens_Delete stored procedures for this
 * partial database context, each in a synchronous and an asynchronous form. Every public method
 * hands a prepared command field and a delegate to _PrepareCommand. The delegate binds parameters
 * through the shared _OperatorDeviceTokens_SetParams helper, runs the procedure without reading
 * results, then writes a debug log entry. Add sends the operator, token and device from an
 * OperatorDeviceToken, while Delete sends only operator and token, so its Device parameter is
 * never bound.
 */
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;

// ReSharper disable once CheckNamespace
namespace GalleLin.DataProvider;

partial class MillenniumNetContext
{
    /// <summary>
    /// Stored Procedure: OperatorDeviceTokens_Add <c>(void)</c><para>
    /// Parameters:</para>
    /// <list type="number">
    /// <item><description><paramref name="deviceToken">OperatorDeviceToken deviceToken</paramref></description></item>
    /// </list>
    /// </summary>
    public void OperatorDeviceTokens_Add(OperatorDeviceToken deviceToken)
    {
        _PrepareCommand(OperatorDeviceTokens_AddCmd,
            c =>
            {
                // Parameters are bound inside the delegate, just before execution, so each call's
                // values go onto the command that _PrepareCommand passes in. A null deviceToken
                // argument throws here, before the procedure runs.
                _OperatorDeviceTokens_SetParams(c, deviceToken.OperatorID, deviceToken.DeviceToken, deviceToken.Device);
                c.ExecuteNonQuery();
                logger.LogDebug($"{nameof(OperatorDeviceTokens_Add)} " +
                                $"{deviceToken.ToJson()}");
            });
    }

    /// <summary>
    /// Stored Procedure: OperatorDeviceTokens_Add Asynchronously <c>(void)</c><para>
    /// Parameters:</para>
    /// <list type="number">
    /// <item><description><paramref name="deviceToken">OperatorDeviceToken deviceToken</paramref></description></item>
    /// </list>
    /// </summary>
    public async Task OperatorDeviceTokens_AddAsync(OperatorDeviceToken deviceToken, CancellationToken ct = default)
    {
        await _PrepareCommand(OperatorDeviceTokens_AddCmd,
            async c =>
            {
                _OperatorDeviceTokens_SetParams(c, deviceToken.OperatorID, deviceToken.DeviceToken, deviceToken.Device);
                // The cancellation token reaches both this execution and _PrepareCommand.
                // ConfigureAwait(false) keeps the continuation off any captured synchronization
                // context.
                await c.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"{nameof(OperatorDeviceTokens_Add)} " +
                                $"{deviceToken.ToJson()}");
            }, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Stored Procedure: OperatorDeviceTokens_Delete <c>(void)</c><para>
    /// Parameters:</para>
    /// <list type="number">
    /// <item><description><paramref name="operatorID">Int32? operatorID</paramref></description></item>
    /// <item><description><paramref name="deviceToken">String deviceToken</paramref></description></item>
    /// </list>
    /// </summary>
    public void OperatorDeviceTokens_Delete(int? operatorID = null, string deviceToken = null)
    {
        _PrepareCommand(OperatorDeviceTokens_DeleteCmd,
            c =>
            {
                // Device is left at its default null, so the helper skips that parameter.
                // operatorID and deviceToken are still sent even when both are null, and what that
                // means is left to the procedure.
                _OperatorDeviceTokens_SetParams(c, operatorID, deviceToken);
                c.ExecuteNonQuery();
                logger.LogDebug($"{nameof(OperatorDeviceTokens_Delete)} " +
                                $"{deviceToken.ToJson()}");
            });
    }

    /// <summary>
    /// Stored Procedure: OperatorDeviceTokens_Delete Asynchronously <c>(void)</c><para>
    /// Parameters:</para>
    /// <list type="number">
    /// <item><description><paramref name="operatorID">Int32? operatorID</paramref></description></item>
    /// <item><description><paramref name="deviceToken">String deviceToken</paramref></description></item>
    /// </list>
    /// </summary>
    public async Task OperatorDeviceTokens_DeleteAsync(int? operatorID = null, string deviceToken = null, CancellationToken ct = default)
    {
        await _PrepareCommand(OperatorDeviceTokens_DeleteCmd,
            async c =>
            {
                // Same binding as the synchronous Delete: two parameters, no Device.
                _OperatorDeviceTokens_SetParams(c, operatorID, deviceToken);
                await c.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"{nameof(OperatorDeviceTokens_Delete)} " +
                                $"{deviceToken.ToJson()}");
            }, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Binds OperatorID and DeviceToken on every call, null values included, and binds Device only
    /// when it has text. For example, a device of "" or null produces a call with two parameters,
    /// and "ios" produces three. A null command makes the method return without binding anything.
    /// </summary>
    private void _OperatorDeviceTokens_SetParams(IUltraDbCommand command, int? operatorID, string deviceToken, string device = null)
    {
        if (command == null)
            return;

        // Add Parameters to SPROC
        command.WithSqlParam("OperatorID", DbType.Int32, operatorID);
        command.WithSqlParam("DeviceToken", DbType.String, deviceToken);

        // if Device is not null or empty
        if (!string.IsNullOrEmpty(device))
            command.WithSqlParam("Device", DbType.String, device);
    }
}
