/*
 * Wraps two stored procedures: it reads the cards on a controller (as a list, either synchronously
 * or asynchronously, or as an open reader) and sets a card's state. Each method builds its command
 * lazily inside a delegate that it passes to ExecutionExceptionHelper. The delegate runs the
 * command, logs the parameters at debug level and returns the outcome. Any exception goes to
 * ParseException together with the command, and the method throws whatever ParseException returns.
 * The command is disposed in finally whether the call succeeded or failed.
 */
using System.Data;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
  #region GalleLin Custom Code

  /// <summary>
  /// Each optional filter defaults to null and is sent to the procedure as a null parameter value.
  /// </summary>
  public IList<DCDCardsOnController> DCDCardsOnControllers_GetList(int ControllerID, short? Mode = null, DateTime? CurrentTime = null, int? ObjectID = null, ObjectType? ObjectTypeID = null, int? CardID = null)
  {
    // The list is captured outside the read callback so that the callback can hand it back to the
    // delegate.
    IList<DCDCardsOnController> result = null;

    // The command is declared outside the try so that both the catch and the finally can reach it.
    IUltraDbCommand command = null;

    try
    {
      var ret = ExecutionExceptionHelper.ExecuteCode(this, () =>
      {
        // If the helper invokes the delegate a second time, this check reuses the command built on
        // the first call instead of adding its parameters again.
        if (command is null)
        {
          command = this.LoadStoredProc("DCDCardsOnControllers_GetList")
                             .WithSqlParam("ControllerID", DbType.Int32, (object)ControllerID)
                             .WithSqlParam("Mode", DbType.Int16, (object)Mode)
                             .WithSqlParam("CurrentTime", DbType.DateTime, (object)CurrentTime)
                             .WithSqlParam("ObjectID", DbType.Int32, (object)ObjectID)
                             .WithSqlParam("ObjectTypeID", DbType.Int32, (object)(int?)ObjectTypeID)
                             .WithSqlParam("CardID", DbType.Int32, (object)CardID);
        }

        // ADO.NET command timeouts are counted in seconds, so 3600 allows the procedure up to one
        // hour.
        command.CommandTimeout = 3600;
        command.ExecuteStoredProc(h =>
        {
          result = h.ReadToList<DCDCardsOnController>();
        }, CommandBehavior.SingleResult);

        logger.LogDebug($"DCDCardsOnControllers_GetList @ControllerID={ControllerID}, @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID}, @Mode={Mode}, @CurrentTime={CurrentTime}, @CardID={CardID}{Environment.NewLine}{result?.ToJson()}");

        // When nothing was assigned to the list, the delegate returns an empty one rather than
        // null.
        return result ?? [];
      });

      return ret;
    }
    catch (Exception e)
    {
      // The command is null here if the failure happened before LoadStoredProc returned.
      throw ExecutionExceptionHelper.ParseException(command, e, logger);
    }

    finally
    {
      command?.Dispose();
    }
  }


  /// <summary>
  /// Follows the same steps as the synchronous version, but passes the token to the helper, to the
  /// execution and to the row read, so cancellation can stop any of these stages.
  /// </summary>
  public async Task<IList<DCDCardsOnController>> DCDCardsOnControllers_GetListAsync(int ControllerID, short? Mode = null, DateTime? CurrentTime = null, int? ObjectID = null, ObjectType? ObjectTypeID = null, int? CardID = null, CancellationToken ct = default)
  {
    IList<DCDCardsOnController> result = null;

    IUltraDbCommand command = null;

    try
    {
      var ret = await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
      {
        if (command is null)
        {
          command = this.LoadStoredProc("DCDCardsOnControllers_GetList")
                             .WithSqlParam("ControllerID", DbType.Int32, (object)ControllerID)
                             .WithSqlParam("Mode", DbType.Int16, (object)Mode)
                             .WithSqlParam("CurrentTime", DbType.DateTime, (object)CurrentTime)
                             .WithSqlParam("ObjectID", DbType.Int32, (object)ObjectID)
                             .WithSqlParam("ObjectTypeID", DbType.Int32, (object)(int?)ObjectTypeID)
                             .WithSqlParam("CardID", DbType.Int32, (object)CardID);
        }

        command.CommandTimeout = 3600;
        await command.ExecuteStoredProcAsync(async h =>
        {
          result = await h.ReadToListAsync<DCDCardsOnController>(ct: ct);
        }, ct: ct);

        logger.LogDebug($"DCDCardsOnControllers_GetList @ControllerID={ControllerID}, @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID}, @Mode={Mode}, @CurrentTime={CurrentTime}, @CardID={CardID}{Environment.NewLine}{result?.ToJson()}");

        return result ?? [];
      }, ct).ConfigureAwait(false);

      return ret;
    }
    catch (Exception e)
    {
      throw ExecutionExceptionHelper.ParseException(command, e, logger);
    }

    finally
    {
      // The command is disposed asynchronously only if it was actually created.
      if (command is not null)
        await command.DisposeAsync().ConfigureAwait(false);
    }
  }


  /// <summary>
  /// Runs the same list procedure as the methods above, but returns the reader itself instead of
  /// reading rows into a list.
  /// </summary>
  public async Task<IUltraDbDataReader> DCDCardsOnControllers_GetReaderAsync(int ControllerID, short? Mode = null, DateTime? CurrentTime = null, int? ObjectID = null, ObjectType? ObjectTypeID = null, int? CardID = null, CancellationToken ct = default)
  {
    IUltraDbDataReader result = null;

    IUltraDbCommand command = null;

    try
    {
      var ret = await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
      {
        if (command is null)
        {
          command = this.LoadStoredProc("DCDCardsOnControllers_GetList")
                             .WithSqlParam("ControllerID", DbType.Int32, (object)ControllerID)
                             .WithSqlParam("Mode", DbType.Int16, (object)Mode)
                             .WithSqlParam("CurrentTime", DbType.DateTime, (object)CurrentTime)
                             .WithSqlParam("ObjectID", DbType.Int32, (object)ObjectID)
                             .WithSqlParam("ObjectTypeID", DbType.Int32, (object)(int?)ObjectTypeID)
                             .WithSqlParam("CardID", DbType.Int32, (object)CardID);
        }

        command.CommandTimeout = 3600;
        // CommandBehavior.Default is used here rather than SingleResult as in the list methods.
        result = await command.ExecuteReaderAsync(CommandBehavior.Default, cancellationToken: ct).ConfigureAwait(false);

        // The log carries only the parameters, since no rows have been read at this point.
        logger.LogDebug($"DCDCardsOnControllers_GetList @ControllerID={ControllerID}, @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID}, @Mode={Mode}, @CurrentTime={CurrentTime}, @CardID={CardID}{Environment.NewLine}");

        return result;
      }, ct).ConfigureAwait(false);

      return ret;
    }
    catch (Exception e)
    {
      throw ExecutionExceptionHelper.ParseException(command, e, logger);
    }

    finally
    {
      if (command is not null)
        await command.DisposeAsync().ConfigureAwait(false);
    }
  }

  /// <summary>
  /// Unlike the list methods, every argument is required, so no parameter value here can be null.
  /// </summary>
  public int DCDCardsOnControllers_SetState(int ControllerID, int CardID, int ObjectID, ObjectType ObjectTypeID, int State)
  {
    var result = 0;
    IUltraDbCommand command = null;

    try
    {
      var ret = ExecutionExceptionHelper.ExecuteCode(this, () =>
      {
        if (command is null)
        {
          command = this.LoadStoredProc("DCDCardsOnControllers_SetState")
                             .WithSqlParam("ControllerID", DbType.Int32, (object)ControllerID)
                             .WithSqlParam("ObjectID", DbType.Int32, (object)ObjectID)
                             .WithSqlParam("ObjectTypeID", DbType.Int32, (object)(int)ObjectTypeID)
                             .WithSqlParam("CardID", DbType.Int32, (object)CardID)
                             .WithSqlParam("State", DbType.Int32, (object)State);
        }

        // ExecuteNonQuery's return value, by ADO.NET convention the number of affected rows, is
        // both logged and returned to the caller.
        result = command.ExecuteNonQuery();

        logger.LogDebug($"DCDCardsOnControllers_SetState @ControllerID={ControllerID}, @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID}, @State={State},@CardID={CardID}{Environment.NewLine}{result}");

        return result;
      });

      return ret;
    }
    catch (Exception e)
    {
      throw ExecutionExceptionHelper.ParseException(command, e, logger);
    }

    finally
    {
      command?.Dispose();
    }
  }

  #endregion
}
