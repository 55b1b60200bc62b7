/*
 * Routes command messages for a Mercury controller to per-object handlers and carries out
 * controller-level commands through the driver. ExecCommand waits on the shared _evv event,
 * signals it again, then hands the message to _ParseCommandMsg. _ParseCommandMsg drops commands
 * that the current State does not allow and dispatches the rest by ObjectType. _ControllerCmnd
 * handles remove, download, online, offline, reset, status and firmware commands, and reports
 * progress and outcome through Event.Controller.Send, often with the requesting sender ID.
 * _AccessLevelCmnd builds packet tags and asks Device.System to delete or download access-level
 * data. Most branches catch their own exceptions as failure events and log entries, and
 * _ParseCommandMsg catches what escapes them.
 */
using System ;
using System.Collections.Generic ;
using System.IO ;

using Microsoft.Extensions.Logging ;

using GalleLin.Common ;
using static GalleLin.Common.EventStateValue.MercuryController;
using GalleLin.Common.Mercury ;
using GalleLin.ServerCommon.Interfaces ;

namespace GalleLin.Communicators.MercuryCommunicator ;

internal sealed partial class Controller
{
  /// <summary>
  /// Asks the driver to set the transaction index for this SCP to the fixed value -2. Unlike
  /// _DeleteScp, a failure is returned to the caller as false instead of being thrown.
  /// </summary>
  bool _EnableTransaction ( )
  {
    SCP_CMND cmnd = new SCP_CMND () ;

    cmnd.command                    = CommandType.SetTransactionIndex ;
    cmnd.cu.tran_idx.scp_number     = Scp ;
    cmnd.cu.tran_idx.tran_index     = -2 ;

    return Driver.Command ( ref cmnd , Scp ) ;
  }

  /// <summary>
  /// Builds the duress PIN setting from _settings. Each matching option overwrites its local value,
  /// so if a key appears more than once the last entry enumerated wins. Absent options keep their
  /// defaults of false and 0, and a status counts as on only when it converts to a value greater
  /// than zero. Example: DurStatus "1", DurAlarmStatus "0" and DurPin2 "7" give Type Append with
  /// Value 7, while DurAlarmStatus "1" with DurPin1 "3" gives Add with Value 3.
  /// </summary>
  DuressPin _GetDuressPin ( )
  {
    DuressPin dp = new DuressPin () ;

    bool enabled    = false ;
    bool enableADS  = false ;
    byte pinCode1   = 0 ;
    byte pinCode2   = 0 ;

    foreach ( KeyValuePair < MercuryOption , string > setting in _settings )
    {
      switch ( setting.Key )
      {
        case MercuryOption.DurStatus :

          enabled = Converter.ToInt32 ( setting.Value ) > 0 ;

          break ;

        case MercuryOption.DurAlarmStatus :

          enableADS = Converter.ToInt32 ( setting.Value ) > 0 ;

          break ;

        case MercuryOption.DurPin1 :

          pinCode1 = Converter.ToByte ( setting.Value ) ;

          break ;

        case MercuryOption.DurPin2 :

          pinCode2 = Converter.ToByte ( setting.Value ) ;

          break ;
      }
    }

    // When duress is off, Value is not assigned and both pin codes are ignored.
    if ( ! enabled )
    {
      dp.Type = DuressPin.DuressType.Disabled ;
    }
    else if (   enabled  &&   enableADS )
    {
      // The alarm option chooses both the type and the pin used: Add takes DurPin1, and Append
      // below takes DurPin2.
      dp.Type   = DuressPin.DuressType.Add ;
      dp.Value  = pinCode1 ;
    }
    else if (   enabled  &&  ! enableADS )
    {
      dp.Type   = DuressPin.DuressType.Append ;
      dp.Value  = pinCode2 ;
    }

    return dp ;
  }

  /// <summary>
  /// Removes this SCP from the driver. A rejected command throws InvalidOperationException naming
  /// Channel and Scp, so the caller decides how to report it.
  /// </summary>
  void _DeleteScp ( )
  {
    SCP_CMND cmnd = new SCP_CMND () ;

    cmnd.command                 = CommandType.enCcDeleteScp ;
    cmnd.cu.deletescp.nSCPid     = Scp ;

    if ( ! Driver.Command ( ref cmnd , Scp ) )
    {
      throw new InvalidOperationException ( $@"Controller._DeleteScp(): Delete Scp is failed. Channel:{Channel}, Scp:{Scp}" ) ;
    }
  }

  void _ResumeCommandThread ( )
  {
  }

  void _SuspendCommandThread ( )
  {
  }

  /// <summary>
  /// Public entry point for one command. It waits up to 130 seconds (130,000 ms) on _evv, and on
  /// timeout it only logs and carries on. The finally block sets _evv whether the wait succeeded,
  /// timed out or threw, so the event is left signalled before the message is parsed.
  /// </summary>
  public void ExecCommand ( CommandMessage cmndMsg )
  {
    DebugLogger.Write ( $@"Exec {cmndMsg}" , Scp ) ;

    try
    {
      if ( ! _evv.WaitOne ( ( int ) TimeSpan.FromSeconds ( 130 ) . TotalMilliseconds ) )
      {
        _logger.LogError ( "ControllerCommand.ExecCommand(): wait timeout" ) ;
      }
    }
    finally
    {
      _evv.Set () ;
    }

    _ParseCommandMsg ( cmndMsg ) ;
  }

  /// <summary>
  /// Filters by controller state, then dispatches by ObjectType. Any exception escaping a handler
  /// is logged with the full message and reported as ControlStatus Fail to the sender, and it is
  /// not rethrown.
  /// </summary>
  void _ParseCommandMsg ( CommandMessage cmndMsg )
  {
    try
    {
      // First gate: while not Online, only System-group messages or controller-object messages
      // pass. Example: a door command arriving while Offline is logged and dropped here.
      if ( State != ControllerState.Online  &&  cmndMsg.GroupType is not GlobalHardwareType.System
                                           &&  cmndMsg.ObjectType is not ObjectType.MercuryController )
      {
        _logger.LogInformation (
            "Command is not executed\r\n\tController={0}, State={1}\r\n\t\r\n\t{2}" ,
            ID ,
            State ,
            cmndMsg ) ;

        return ;
      }

      // Second gate: while not Online and bOnlineOffline is 0, even a System-group message is
      // dropped unless it targets the controller itself. Controller commands such as Online
      // therefore always get past both gates.
      if ( State != ControllerState.Online  &&  bOnlineOffline == 0  &&  cmndMsg.ObjectType is not ObjectType.MercuryController )
      {
        _logger.LogInformation (
            "Command is not executed\r\n\tController={0}, State={1}\r\n\t\r\n\t{2}" ,
            ID ,
            State ,
            cmndMsg ) ;

        return ;
      }

      switch ( cmndMsg.ObjectType )
      {
        case ObjectType.MercuryController :
          // Every handler receives the shared _RootCmndTag as parent; the door, cardholder and
          // time-period handlers also get true as a third argument.
          _ControllerCmnd ( cmndMsg , _RootCmndTag ) ;

          break ;

        case ObjectType.MercurySio :
          _SioCmnd ( cmndMsg , _RootCmndTag ) ;

          break ;

        case ObjectType.MercuryDoor :
          _DoorCmnd ( cmndMsg , _RootCmndTag , true ) ;

          break ;

        case ObjectType.CardFormat :
          _CardFormatCmnd ( cmndMsg , _RootCmndTag ) ;

          break ;

        case ObjectType.AccessLevel :
          _AccessLevelCmnd ( cmndMsg , _RootCmndTag ) ;

          break ;

        case ObjectType.MercuryInput :
          _InputCmnd ( cmndMsg , _RootCmndTag ) ;

          break ;

        case ObjectType.MercuryOutput :
          _OutputCmnd ( cmndMsg , _RootCmndTag ) ;

          break ;

        case ObjectType.MercuryReader :
          _ReaderCmnd ( cmndMsg , _RootCmndTag ) ;

          break ;

        case ObjectType.CardHoldersInfo :
          _CardHolderCmnd ( cmndMsg , _RootCmndTag , true ) ;

          break ;

        case ObjectType.TimePeriod :
          _TimePeriodCmnd ( cmndMsg , _RootCmndTag , true ) ;

          break ;

        case ObjectType.AreaInfo :
          _RegionCmnd ( cmndMsg , _RootCmndTag ) ;

          break ;

        case ObjectType.Holiday :
          _HolidayCmnd ( cmndMsg , _RootCmndTag ) ;

          break ;

        case ObjectType.MercuryElevator :
          _ElevatorCmnd ( cmndMsg , _RootCmndTag ) ;

          break ;

        case ObjectType.FloorButton :
          _FloorCmnd ( cmndMsg , _RootCmndTag ) ;

          break ;

        // Monitor points, control points and any other object type are accepted with no action and
        // no event.
        case ObjectType.MonitorPoint : break ;

        case ObjectType.ControlPoint : break ;

        default : break ;
      }
    }
    catch ( Exception ex )
    {
      _logger.LogError ( ex ,
                         $"ControllerThreadCommand._ParseCommandMsg. CommandMessage:\r\n{cmndMsg}\r\n" ) ;
      Event.Controller.Send ( this ,
                              ControlStatus.ValueIDs.Fail ,
                              _communicator ,
                              DateTime.Now ,
                              cmndMsg.SenderID ) ;
    }
  }

  /// <summary>
  /// Handles commands aimed at the controller itself. Every branch except Removed and the default
  /// wraps its work in try/catch, so a failure becomes a status event and log entry instead of
  /// reaching _ParseCommandMsg.
  /// </summary>
  void _ControllerCmnd ( CommandMessage cmndMsg ,
                         Tag parentTag )
  {
    switch ( cmndMsg.CommandID )
    {
      // Removing the controller fans the same message out to each object handler in this fixed
      // order, holidays first and cardholders last. A throw from one handler skips the remaining
      // ones and is caught by _ParseCommandMsg.
      case HardwareCommands.Removed :
        _HolidayCmnd ( cmndMsg , _RootCmndTag ) ;
        _TimePeriodCmnd ( cmndMsg , _RootCmndTag , true ) ;
        _SioCmnd ( cmndMsg , _RootCmndTag ) ;
        _InputCmnd ( cmndMsg , _RootCmndTag ) ;
        _OutputCmnd ( cmndMsg , _RootCmndTag ) ;
        _DoorCmnd ( cmndMsg , _RootCmndTag , true ) ;
        _ElevatorCmnd ( cmndMsg , _RootCmndTag ) ;
        _CardFormatCmnd ( cmndMsg , _RootCmndTag ) ;
        _AccessLevelCmnd ( cmndMsg , _RootCmndTag ) ;
        _CardHolderCmnd ( cmndMsg , _RootCmndTag , true ) ;
        break ;

      case HardwareCommands.Download :
      case HardwareCommands.EraseAndDownload :
      case HardwareCommands.DeleteAndDownload :
        try
        {
          // All three download variants are handled the same way here; the CommandID is not
          // inspected again.
          Event.Controller.Send ( this ,
                                  DownloadStatus.ValueIDs.ProcessingDownload ,
                                  _communicator ,
                                  DateTime.Now ,
                                  cmndMsg.SenderID ) ;

          // Every listed state runs Download. Only a state outside this list throws, and the catch
          // reports that as DownloadStatus Fail without the sender ID.
          switch ( State )
          {
            case ControllerState.Online :
              Download () ;
              break ;
            case ControllerState.Error :
            case ControllerState.Offline :
            case ControllerState.Connecting :
            case ControllerState.Disconnected :
              Download () ;
              break ;
            default :
              throw new InvalidOperationException ( $@"ControllerThreadCommand._ControllerCmnd().Download: Controller Download is failed. Controller State {State} is Unknow." ) ;
          }
        }
        catch ( Exception ex )
        {
          Event.Controller.Send ( this ,
                                  DownloadStatus.ValueIDs.Fail ,
                                  _communicator ,
                                  DateTime.Now ) ;
          _logger.LogError ( ex , "ControllerThreadCommand._ControllerCmnd().Download: " ) ;
        }

        break ;

      case HardwareCommands.Online :
        try
        {
          // The Command_Online acknowledgement goes out first, and then the action depends on the
          // current State.
          Event.Controller.Send ( this ,
                                  ControlStatus.ValueIDs.Command_Online ,
                                  _communicator ,
                                  DateTime.Now ,
                                  cmndMsg.SenderID ) ;

          switch ( State )
          {
            // When already online, the branch only reports Online and Executed_Online. The second
            // event carries sender -1 instead of the requesting sender.
            case ControllerState.Online :
              Event.Controller.Send ( this ,
                                      CommunicationStatus.ValueIDs.Online ,
                                      _communicator ,
                                      DateTime.Now ) ;
              Event.Controller.Send ( this ,
                                      ControlStatus.ValueIDs.Executed_Online ,
                                      _communicator ,
                                      DateTime.Now ,
                                      -1 ) ;

              break ;

            case ControllerState.Connecting :
              Event.Controller.Send ( this ,
                                      CommunicationStatus.ValueIDs.Connecting ,
                                      _communicator ,
                                      DateTime.Now ) ;
              // While connecting, no new connection is started; only the Online status is handed
              // to _StartControllerCommand with false.
              _StartControllerCommand ( new Controller.CntrlrCmndStatus ( Controller.CntrlrCmndStatus.CmndStatus.Online ,
                                                                          false ) ) ;

              break ;

            case ControllerState.Error :
            case ControllerState.Offline :
              // From Error or Offline the connection is restarted by calling Offline before
              // Online. The same Online status tracking as in Connecting follows.
              Offline () ;
              Online () ;
              _StartControllerCommand ( new Controller.CntrlrCmndStatus ( Controller.CntrlrCmndStatus.CmndStatus.Online ,
                                                                          false ) ) ;

              break ;

            case ControllerState.Disconnected :
              // Disconnected goes straight to Online without an Offline call first.
              Online () ;
              _StartControllerCommand ( new Controller.CntrlrCmndStatus ( Controller.CntrlrCmndStatus.CmndStatus.Online ,
                                                                          false ) ) ;

              break ;

            default :
              throw new ArgumentException ( $@"ControllerThreadCommand._ControllerCmnd().Online: Controller command Online is failed. State {State} is Unknow." ) ;
          }
        }
        catch ( Exception ex )
        {
          Event.Controller.Send ( this ,
                                  ControlStatus.ValueIDs.Failed_Online ,
                                  _communicator ,
                                  DateTime.Now ) ;
          _logger.LogError ( ex , "ControllerThreadCommand._ControllerCmnd().Online: " ) ;
        }

        break ;

      case HardwareCommands.Offline :
        try
        {
          Event.Controller.Send ( this ,
                                  ControlStatus.ValueIDs.Command_Offline ,
                                  _communicator , DateTime.Now, cmndMsg.SenderID ) ;

          switch ( State )
          {
            // Online falls through into Connecting, so both states call Offline and then report
            // Offline and Executed_Offline.
            case ControllerState.Online :

            case ControllerState.Connecting :
              Offline () ;
              Event.Controller.Send ( this ,
                                      CommunicationStatus.ValueIDs.Offline ,
                                      _communicator ,
                                      DateTime.Now ) ;
              Event.Controller.Send ( this ,
                                      ControlStatus.ValueIDs.Executed_Offline ,
                                      _communicator ,
                                      DateTime.Now ) ;
              break ;
            // In Error the controller is not taken offline. Only a Failed communication status is
            // sent, and no Executed_Offline follows.
            case ControllerState.Error :
              Event.Controller.Send ( this ,
                                      CommunicationStatus.ValueIDs.Failed ,
                                      _communicator ,
                                      DateTime.Now ) ;
              break ;
            // If the controller is already offline or disconnected, Offline is not called. The
            // same success events are still sent, so the requester gets a result.
            case ControllerState.Offline :
            case ControllerState.Disconnected :
              Event.Controller.Send ( this ,
                                      CommunicationStatus.ValueIDs.Offline ,
                                      _communicator ,
                                      DateTime.Now ) ;
              Event.Controller.Send ( this ,
                                      ControlStatus.ValueIDs.Executed_Offline ,
                                      _communicator ,
                                      DateTime.Now ) ;
              break ;
            default :
              throw new InvalidOperationException ( $@"Controller command Offline is failed. Controller State {State} is Unknow." ) ;
          }
        }
        catch ( Exception ex )
        {
          Event.Controller.Send ( this ,
                                  ControlStatus.ValueIDs.Failed_Offline ,
                                  _communicator ,
                                  DateTime.Now ) ;
          _logger.LogError ( ex , "ControllerManagerThreadCommand._ControllerOffline: " ) ;
        }

        break ;

      case HardwareCommands.Reset :
        try
        {
          Event.Controller.Send ( this ,
                                  ControlStatus.ValueIDs.Command_Reset ,
                                  _communicator ,
                                  DateTime.Now ,
                                  cmndMsg.SenderID ) ;

          // A reset is only sent when Online, and Reset is followed by _StartControllerCommand
          // with the Reset status and true. Every other state reports Failed_Reset and logs
          // instead of trying.
          switch ( State )
          {
            case ControllerState.Online :
              Reset () ;
              _StartControllerCommand ( new Controller.CntrlrCmndStatus ( Controller.CntrlrCmndStatus.CmndStatus.Reset ,
                                                                          true ) ) ;

              break ;
            case ControllerState.Error :
            case ControllerState.Offline :
            case ControllerState.Connecting :
            case ControllerState.Disconnected :
              Event.Controller.Send ( this ,
                                      ControlStatus.ValueIDs.Failed_Reset ,
                                      _communicator ,
                                      DateTime.Now ) ;
              _logger.LogError ( @"ControllerThreadCommand._ControllerCmnd().Reset: Controller reset is failed. controller {0} state is {1}" ,
                                 ID ,
                                 State.ToString () ) ;

              break ;
            default :
              Event.Controller.Send ( this , ControlStatus.ValueIDs.Failed_Reset , _communicator , DateTime.Now ) ;

              _logger.LogError ( "ControllerThreadCommand._ControllerCmnd().Reset: controller status {0} is unknown" ,
                                 State.ToString () ) ;

              break ;
          }
        }
        catch ( Exception ex )
        {
          // Only this exception path also calls _FailedControllerCommand, in addition to the
          // failure event.
          Event.Controller.Send ( this ,
                                  ControlStatus.ValueIDs.Failed_Reset ,
                                  _communicator ,
                                  DateTime.Now ) ;
          _FailedControllerCommand () ;
          _logger.LogError ( ex , "ControllerThreadCommand._ControllerCmnd().Reset: " ) ;
        }

        break ;

      case HardwareCommands.GetStatus :
        try
        {
          // The status request is sent only when Online; in any other state the command does
          // nothing and sends no event. A rejected driver command is thrown and then only logged.
          if ( State == ControllerState.Online )
          {
            SCP_CMND cmnd = new SCP_CMND () ;
            cmnd.command             = CommandType.ScpStatusRequest ;
            cmnd.cu.idrq.scp_number  = Scp ;

            if ( ! Driver.Command ( ref cmnd , Scp ) )
            {
              throw new InvalidOperationException ( $@"Controller command Status Request is failed. Channel {Channel}, Scp {Scp}, State {State}." ) ;
            }
          }
        }
        catch ( Exception ex )
        {
          _logger.LogError ( ex , "ControllerThreadCommand._ControllerCmnd().StatusRequest: " ) ;
        }

        break ;

      case HardwareCommands.FirmwareDownload :
        try
        {
          SCP_CMND cmnd = new SCP_CMND () ;
          cmnd.command                     = CommandType.SaveCfgSettings ;
          cmnd.cu.configsave.scp_number    = Scp ;
          // The firmware image goes under the common application data folder in an Xtra subfolder.
          // That folder is created when the path has no extension.
          string filePath = Environment.GetFolderPath ( Environment.SpecialFolder.CommonApplicationData ) + @"\Xtra" ;
          if ( ! Path.HasExtension ( filePath ) )
          {
            Directory.CreateDirectory ( filePath ) ;
          }

          filePath += @"\firmware.crc" ;
          // A path longer than 99 characters is logged and ends the command. This break leaves the
          // switch from inside the try, so no file is written and no driver command is sent.
          if ( filePath.Length > 99 )
          {
            _logger.LogError ( "ControllerThreadCommand._ControllerCmnd().FirmwareDownload: file path is too long max 99 {0}" , filePath ) ;

            break ;
          }

          // FileMode.Create replaces any earlier firmware.crc. The hex text is read from
          // AdditionalParameters under FirmwareHex and converted to bytes with String2ByteArray
          // before it is written.
          using ( FileStream stream = File.Open ( filePath , FileMode.Create , FileAccess.Write ) )
          {
            string firmwareHex = ( string ) cmndMsg.AdditionalParameters [ CommandMessage.AdditionalParametersEnum.FirmwareHex ] ;
            if ( ! stream.CanWrite )
            {
              _logger.LogError ( "ControllerThreadCommand._ControllerCmnd().FirmwareDownload: Cannot write to file {0}" , filePath ) ;

              // Leaving through break still disposes the stream, because the using block closes
              // it.
              break ;
            }

            byte [ ] firmware = CommandMessage.String2ByteArray ( firmwareHex ) ;
            stream.Write ( firmware , 0 , firmware.Length ) ;
          }

          // The driver gets a text command made of 206, the SCP number and the quoted file path.
          // The using block has closed the file by this point, so the full image is on disk.
          if ( ! Driver.Command ( $@"206 {Scp} ""{filePath}""" ) )
          {
            throw new InvalidOperationException ( $@"Controller command FirmWare Download is failed. Channel {Channel}, Scp {Scp}, State {State}." ) ;
          }
        }
        catch ( Exception ex )
        {
          _logger.LogError ( ex , "ControllerThreadCommand._ControllerCmnd().FirmwareDownload: " ) ;
        }

        break ;

      // Unknown controller commands report Fail to the sender and are logged.
      default :
        Event.Controller.Send ( this ,
                                ControlStatus.ValueIDs.Fail ,
                                _communicator ,
                                DateTime.Now ,
                                cmndMsg.SenderID ) ;
        _logger.LogError ( @"COntrollerThread._ControllerCmnd: " +
                           $@"Controller command {cmndMsg.CommandID} is unknown." ) ;

        break ;
    }
  }

  /// <summary>
  /// Handles access-level commands by building a packet tag under parentTag and asking
  /// Device.System to delete or download. The ElevatorAccessLevel instance for this controller is
  /// reset on every call before the command is examined, including for unknown commands.
  /// </summary>
  void _AccessLevelCmnd ( CommandMessage cmndMsg ,
                          Tag parentTag )
  {
    Tag tag = null;
    string msg = null;
    ElevatorAccessLevel.GetInstance ( this ).Reset () ;

    switch ( cmndMsg.CommandID )
    {
      case HardwareCommands.Removed :
        try
        {
          Event.Controller.Send ( this ,
                                  DownloadStatus.ValueIDs.Deleting ,
                                  _communicator ,
                                  DateTime.Now ,
                                  cmndMsg.SenderID ) ;
          // tag is assigned before the remaining steps, so the catch can clear a partly built
          // packet.
          tag = parentTag.AddChild ( Tag.Value.Packet ) ;
          using ( EditingTag etag = new EditingTag ( tag ) )
          {
            // The packet is filled in inside the EditingTag scope. The grant and reject messages
            // carry the status for success (Downloading) and for failure (FailToDelete).
            tag.ObjectID = cmndMsg.ObjectID ;
            tag.DeviceType = MercuryDeviceType.Organization ;

            tag.CompanyID = cmndMsg.CompanyID ;
            tag.GrantMsg = new DownloadStatus ( DownloadStatus.ValueIDs.Downloading ) ;
            tag.RejectMsg = new DownloadStatus ( DownloadStatus.ValueIDs.FailToDelete ) ;

            // Access levels are sent first, then EACT, both with the flags true and false and the
            // requesting sender ID.
            Device.System.Download ( this , MercuryDeviceType.AccessLevel , tag , true , false , cmndMsg.SenderID ) ;
            Device.System.Download ( this , MercuryDeviceType.EACT , tag , true , false , cmndMsg.SenderID ) ;
          }
        }
        catch ( Exception ex )
        {
          Event.Controller.Send ( this ,
                                  DownloadStatus.ValueIDs.FailToDelete ,
                                  _communicator ,
                                  DateTime.Now ) ;

          // A failure always sends FailToDelete, but the exception is logged only while Online.
          // Any partly built tag is then cleared.
          if ( State == ControllerState.Online )
          {
            _logger.LogError ( ex , "ControllerThreadCommand._AccessLevelCmnd.AccessLevel_Download:: " ) ;
          }

          if ( tag != null )
          {
            tag.Clear () ;
          }
        }

        break ;

      case HardwareCommands.DeleteAndDownload :
      case HardwareCommands.EraseAndDownload :
      case HardwareCommands.Download :
        try
        {
          // Looks up the EACT device maps to delete and to download. When both lists are empty,
          // the method returns without sending an event or building a tag.
          IList < DeviceMap > dmList = DeviceMap.GetToDelete ( this , MercuryDeviceType.EACT ) ;

          IList < DeviceMap > downloadList = DeviceMap.GetToDownload ( this , MercuryDeviceType.EACT , false ) ;

          if ( dmList . Count == 0 && downloadList . Count == 0 )
          {
            return ;
          }

          Event.Controller.Send ( this ,
                                  DownloadStatus.ValueIDs.Deleting ,
                                  _communicator ,
                                  DateTime.Now ,
                                  cmndMsg.SenderID ) ;
          tag = parentTag.AddChild ( Tag.Value.Packet ) ;
          using ( EditingTag editingTag = new EditingTag ( tag ) )
          {
            // The object and sender IDs are copied into locals that the AddCommit delegate
            // captures. Unlike the Removed branch, CompanyID comes from the controller's Company
            // instead of the message.
            int controllerID = cmndMsg.ObjectID ;
            int senderID = cmndMsg.SenderID ;
            tag.CompanyID = Company ;
            tag.ObjectID = cmndMsg.ObjectID ;
            tag.DeviceType = MercuryDeviceType.Organization ;
            // AddCommit runs whenever the tag invokes it. It adds a second packet under the same
            // tag and downloads EACT into it, so EACT data gets its own packet beside the elevator
            // access levels.
            tag.AddCommit = delegate
                            {
                              Tag elevatorAccessLevelTag = tag ;
                              Tag accesslevelTag = elevatorAccessLevelTag.AddChild ( Tag.Value.Packet ) ;
                              accesslevelTag.ObjectID = controllerID ;
                              accesslevelTag.DeviceType = MercuryDeviceType.Organization ;
                              Device.System.Download ( this ,
                                                       MercuryDeviceType.EACT ,
                                                       accesslevelTag ,
                                                       true ,
                                                       false ,
                                                       senderID ) ;
                            } ;

            // The elevator access levels are downloaded straight into the outer tag, with the same
            // flags and sender ID as the other downloads.
            Device.System.Download ( this ,
                                     MercuryDeviceType.ElevatorAccessLevel ,
                                     tag ,
                                     true ,
                                     false ,
                                     cmndMsg.SenderID ) ;
          }
        }
        catch ( Exception ex )
        {
          Event.Controller.Send ( this ,
                                  DownloadStatus.ValueIDs.FailToDelete ,
                                  _communicator ,
                                  DateTime.Now ) ;

          if ( State == ControllerState.Online )
          {
            _logger.LogError ( ex , "ControllerThreadCommand._AccessLevelCmnd.AccessLevel_Download:: " ) ;
          }

          if ( tag != null )
          {
            tag.Clear () ;
          }
        }

        break ;

      default :
        // Unknown commands send UnknownCommand to the sender and are logged.
        Event.Controller.Send ( this ,
                                ControlStatus.ValueIDs.UnknownCommand ,
                                _communicator ,
                                DateTime.Now ,
                                cmndMsg.SenderID ) ;

        _logger.LogError ( $@"ControllerThreadCommand._AccessLevelCmnd.default: Unknown command {cmndMsg.CommandID}" ) ;

        break ;
    }
  }
}
