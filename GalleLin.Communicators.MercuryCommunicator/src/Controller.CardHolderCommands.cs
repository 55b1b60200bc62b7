/*
 * Turns a controller's command messages into packet tags of per-item hardware commands, for
 * cardholders and their cards, time periods, SIO modules and holidays. Each entry method switches
 * on the command ID. A packet tag is added under the caller's parent tag and filled inside an
 * EditingTag scope, and each card or module adds a child tag with an AddCommit callback. A failure
 * on one item marks the packet Failed and moves on, while an outer failure sends a failure event
 * and clears the packet. Unknown command IDs send a CmndUnknown event and are logged.
 */
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.Common.CentralStorage;
using static GalleLin.Common.EventStateValue.Cardholder;
using static GalleLin.Common.EventStateValue.MercuryController;
using GalleLin.Common.Mercury;
using GalleLin.Database;
using GalleLin.ServerCommon.Interfaces;
using static GalleLin.Communicators.MercuryCommunicator.Device;
using EventStateValue = GalleLin.Common.EventStateValue;
using ControlStatus = GalleLin.Common.EventStateValue.Cardholder.ControlStatus;

namespace GalleLin.Communicators.MercuryCommunicator;

internal sealed partial class Controller
{
    //  Controller commands

    private void _CardHolderCmnd(CommandMessage? cmndMsg, Tag parentTag, bool showMsg)
    {
        // A null message cannot be dispatched, so it is logged with the parent tag's text and then
        // thrown, so the caller sees the failure instead of an empty result.
        if (cmndMsg == null)
        {
            _logger.LogError("ControllerThreadCommand._CardHolderCmnd() CommandMessage is null. Tag:\r\n" + parentTag);
            throw new NullReferenceException("ControllerThreadCommand._CardHolderCmnd() CommandMessage is null");
        }

        // packetTag holds the packet that a case adds under the parent tag. The cardholder cases
        // also start tag from that packet.
        Tag? packetTag = null;
        // Only the cardholder cases use tag: each card call returns a tag, and the next call
        // starts from it.
        Tag? tag;
        
        switch (cmndMsg.CommandID)
        {
            // Full download: every card pending removal and every card pending download for this
            // controller goes into one packet, with 0 passed as the day count.
            case HardwareCommands.DeleteAndDownloadCHoldersDB:
                try
                {
                    // The stopwatch times the whole download, and the result is logged at the end
                    // of this case.
                    var dwatch = new System.Diagnostics.Stopwatch();
                    dwatch.Start();
                    // The received event carries the sender's ID, while the zero-card and failure
                    // events below pass -1.
                    Event.Controller.Send(this, EventStateValue.MercuryController.DownloadStatus.ValueIDs.DownloadCmndReceived, _communicator, DateTime.Now, cmndMsg.SenderID);
                    
                    Card[] removeCards = Card.GetToDelete(SqlConn, ID, 0);
                    Card[] downloadCards = Card.GetToDownload(SqlConn, ID, 0, true);

                    // With nothing to remove or send, no packet is added. This break leaves the
                    // switch, so the timing log below is skipped.
                    if (removeCards.Length == 0 && downloadCards.Length == 0)
                    {
                        Event.Controller.Send(this, EventStateValue.MercuryController.DownloadStatus.ValueIDs.ZeroCardsToDownload, _communicator, DateTime.Now, -1);
                        break;
                    }

                    // The packet is added only after the card lists are loaded, so a query that
                    // throws leaves packetTag null and the catch has nothing to clear.
                    packetTag = parentTag.AddChild(Tag.Value.Packet);

                    // The EditingTag is disposed when the block ends, also when an exception
                    // leaves it.
                    using (new EditingTag(packetTag))
                    {
                        packetTag.ObjectID = ID;
                        packetTag.DeviceType = MercuryDeviceType.Controller;
                        packetTag.CompanyID = cmndMsg.CompanyID;
                        // The grant and reject messages are the success and failure download
                        // statuses carried by the packet.
                        packetTag.GrantMsg = new DownloadStatus(DownloadStatus.ValueIDs.DownloadSuccess);
                        packetTag.RejectMsg = new DownloadStatus(DownloadStatus.ValueIDs.DownloadFailed);
                        // With 3 cards to download and 2 to remove, this reads "3 cards uploaded,
                        // 2 cards removed".
                        packetTag.AdditionalInfo = $"{downloadCards.Length} cards uploaded, {removeCards.Length} cards removed";

                        // Removals are queued before downloads, all under the same packet.
                        foreach (var card in removeCards)
                        {
                            try
                            {
                                // Remove returns the child tag built for this card. AddCommit then
                                // attaches the card's CheckRemove as the callback, and the tag's
                                // ID is passed to _sensQueue.Minus.
                                tag = card.Remove(this, packetTag);
                                tag.AddCommit = card.CheckRemove;
                                // Created is reset after each card that is added, so it holds the
                                // time of the last one.
                                packetTag.Created = DateTime.Now;
                                _sensQueue.Minus((ulong)tag.ID);
                            }
                            catch (Exception ex)
                            {
                                var msg = "ControllerThreadCommand._CardHolderCmnd().Cardholder_Download.Remove: ";

                                if (ex is InvalidOperationException)
                                {
                                    _logger.LogWarning(msg, ex);
                                }
                                else
                                {
                                    _logger.LogError(msg, ex);
                                }

                                // A failed card does not stop the loop: the rest are still queued,
                                // but the whole packet is marked Failed.
                                packetTag.Status = CommandStatus.Failed;
                            }
                        }
                        
                        DeviceMap.GetItem(this, 0, MercuryDeviceType.SiteController, true);
                        // Download mirrors the remove loop, but uses CheckComplete as the commit
                        // callback.
                        foreach (var card in downloadCards)
                        {
                            try
                            {
                                tag = card.Download(this, packetTag);
                                tag.AddCommit = card.CheckComplete;
                                packetTag.Created = DateTime.Now;
                                _sensQueue.Minus((ulong)tag.ID);
                            }
                            catch (Exception ex)
                            {
                                var msg = "ControllerThreadCommand._CardHolderCmnd().Cardholder_Download.Download: ";

                                if (ex is InvalidOperationException)
                                {
                                    _logger.LogWarning(msg, ex);
                                }
                                else
                                {
                                    _logger.LogError(msg, ex);
                                }

                                packetTag.Status = CommandStatus.Failed;
                            }
                        }
                    }
                    dwatch.Stop();
                    // Only reached when the packet was built without an outer exception.
                    _logger.LogInformation(
                        "Dowloaded cards {0}, removed {1} to controller {2} time {3}",
                        downloadCards.Count(), removeCards.Count(), Name, dwatch.Elapsed.ToString());
                }
                catch (Exception ex)
                {
                    // Any exception that escapes the card loops or the queries sends
                    // DownloadFailed and clears the packet, so partial work is dropped. It is not
                    // rethrown.
                    Event.Controller.Send(this, EventStateValue.MercuryController.DownloadStatus.ValueIDs.DownloadFailed, _communicator, DateTime.Now, -1);
                    _logger.LogError(ex, "ControllerThreadCommand._CardHolderCmnd().Cardholder_Download: ");

                    packetTag?.Clear();
                }
                break;
            // All three incremental commands share one path. The day count from the message
            // narrows which cards are picked, and null goes where the full download passes true.
            case HardwareCommands.IncrementaAddToDB:
            case HardwareCommands.IncrementalDeleteFromDB:
            case HardwareCommands.IncrementalDownload:
                try
                {
                    var dwatch = new System.Diagnostics.Stopwatch();
                    dwatch.Start();
                    // If the lookup or the int cast throws, control goes to the outer catch:
                    // DownloadFailed is sent and, when showMsg is set, the exception is rethrown.
                    var parameter = (int)cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.NumberOfDaysBackInTime];
                    Card[] removeCards = Card.GetToDelete(SqlConn, ID, parameter);
                    Card[] downloadCards = Card.GetToDownload(SqlConn, ID, parameter, null);
                    
                    if ((removeCards.Length == 0) && (downloadCards.Length == 0))
                    {
                        // With no changes there is no event, no packet and no timing log.
                        break;
                    }
                    
                    // When showMsg is false the run is quiet: no received event, no grant message
                    // and no summary text. The reject message is still set on the packet.
                    if (showMsg)
                    {
                        Event.Controller.Send(this, EventStateValue.MercuryController.DownloadStatus.ValueIDs.IncrementalDownloadCmndReceived,  _communicator, DateTime.Now, cmndMsg.SenderID);
                    }

                    packetTag = parentTag.AddChild(Tag.Value.Packet);

                    using (new EditingTag(packetTag))
                    {
                        packetTag.ObjectID = ID;
                        packetTag.DeviceType = MercuryDeviceType.Controller;
                        packetTag.CompanyID = cmndMsg.CompanyID;
                        if (showMsg)
                        {
                            packetTag.GrantMsg = new DownloadStatus(DownloadStatus.ValueIDs.IncrementalDownloadSuccess);
                            packetTag.AdditionalInfo = $"{downloadCards.Length} cards uploaded, {removeCards.Length} cards removed";
                        }
                        packetTag.RejectMsg = new DownloadStatus(DownloadStatus.ValueIDs.IncrementalDownloadFailed);

                        foreach (var card in removeCards)
                        {
                            try
                            {
                                // Each card is logged by number before its command is built, so a
                                // failing card can be found in the log.
                                _logger.LogInformation("Remove card {0}, controller {1}({2})", card.CardNumber, Name, ID);
                                tag = card.Remove(this, packetTag);
                                tag.AddCommit = card.CheckRemove;
                                // Here _sensQueue.Minus runs before Created is updated, the
                                // reverse of the full-download order. Both steps run only if
                                // Remove returned.
                                _sensQueue.Minus((ulong)tag.ID);
                                packetTag.Created = DateTime.Now;
                            }
                            catch (InvalidOperationException ioEx)
                            {
                                _logger.LogWarning(ioEx, "ControllerThreadCommand._CardHolderCmnd().Cardholder_IncrtementalDownload.Download: ");

                                packetTag.Status = CommandStatus.Failed;
                            }
                            catch (Exception ex)
                            {
                                // Other errors are logged only while the controller is online. The
                                // packet is marked Failed either way and the loop goes on to the
                                // next card.
                                if (State == ControllerState.Online)
                                {
                                    _logger.LogError(ex, "ControllerThreadCommand._CardHolderCmnd().Cardholder_IncrementalDownload.Remove: ");
                                }

                                packetTag.Status = CommandStatus.Failed;
                            }
                        }

                        foreach (var card in downloadCards)
                        {
                            try
                            {
                                _logger.LogInformation("Download card {0}, comtroller {1}({2})", card.CardNumber, Name, ID);
                                tag = card.Download(this, packetTag);
                                tag.AddCommit = card.CheckComplete;
                                _sensQueue.Minus((ulong)tag.ID);
                                packetTag.Created = DateTime.Now;
                            }
                            catch (InvalidOperationException ioEx)
                            {
                                _logger.LogWarning(ioEx, "ControllerThreadCommand._CardHolderCmnd().Cardholder_IncrtementalDownload.Download: ");

                                packetTag.Status = CommandStatus.Failed;
                            }
                            catch (Exception ex)
                            {
                                // Unlike the remove loop, a non-InvalidOperationException while
                                // the controller is not online ends the download loop. The
                                // remaining cards are not queued, and this failure leaves the
                                // packet status unchanged.
                                if (State == ControllerState.Online)
                                {
                                    _logger.LogError(ex, "ControllerThreadCommand._CardHolderCmnd().Cardholder_IncrementalDownload.Download: ");
                                }
                                else
                                {
                                    break;
                                }

                                packetTag.Status = CommandStatus.Failed;
                            }
                        }
                    }
                    dwatch.Stop();
                    _logger.LogInformation(
                        "Incremental dowloaded cards {0}, removed {1} to controller {2} time {3}",
                        downloadCards.Count(), removeCards.Count(), Name, dwatch.Elapsed.ToString());
                }
                catch (Exception ex)
                {
                    Event.Controller.Send(this, EventStateValue.MercuryController.DownloadStatus.ValueIDs.DownloadFailed, _communicator, DateTime.Now, -1);
                    // As in the loops, the error is logged only when online. The event and the
                    // clearing happen in every state.
                    if (State == ControllerState.Online)
                    {
                        _logger.LogError(ex, "ControllerThreadCommand._CardHolderCmnd().Cardholder_IncrementalDownload: ");
                    }
                    
                    packetTag?.Clear();
                    
                    if (showMsg)
                    {
                        // When showMsg is set the caller receives the exception after the event
                        // and the clearing. In quiet runs it is swallowed here.
                        throw;
                    }
                }
                break;
            // The four cardholder commands below share one pattern. A received event is sent for
            // the cardholder, a packet tag is made for it with this controller as origin, and each
            // of its cards is chained through tag.
            case HardwareCommands.ForgiveAPB:
                try
                {
                    Event.CardHolder.Send(this, cmndMsg.ObjectID, EventStateValue.Cardholder.ControlStatus.ValueIDs.CancellationCmndReceived, _communicator, DateTime.Now);
                    // tag and packetTag start as the same packet. packetTag keeps the packet for
                    // the catch, while tag is reassigned by the loop.
                    tag = packetTag = parentTag.AddChild(Tag.Value.Packet);

                    // The EditingTag wraps the packet, because its argument is read once here,
                    // before tag is reassigned.
                    using (new EditingTag(tag))
                    {
                        tag.ObjectID = cmndMsg.ObjectID;
                        tag.DeviceType = MercuryDeviceType.Cardholder;
                        // Cardholder packets take the controller's Company rather than the
                        // message's CompanyID.
                        tag.CompanyID = Company;
                        tag.OriginID = ID;
                        tag.OriginTypeID = MercuryDeviceType.Controller;
                        tag.GrantMsg = new ControlStatus(ControlStatus.ValueIDs.CancellationSuccess);
                        tag.RejectMsg = new ControlStatus(ControlStatus.ValueIDs.CancellationFailed);

                        // The cards are loaded by the cardholder ID in the message. With no cards
                        // the packet stays with no card commands and no exception is raised.
                        Cards cards = new Cards(SqlConn, cmndMsg.ObjectID);
                        foreach (var card in cards.Fields)
                        {
                            // Each card gets the tag returned by the previous call, so every card
                            // command builds on the one before it.
                            tag = card.ForgiveAPB(this, tag);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure at any step sends CancellationFailed for the cardholder and clears
                    // whatever the packet holds.
                    Event.CardHolder.Send(this, cmndMsg.ObjectID, EventStateValue.Cardholder.ControlStatus.ValueIDs.CancellationFailed, _communicator, DateTime.Now);
                    if (State == ControllerState.Online)
                    {
                        _logger.LogError(ex, "ControllerThreadCommand._CardHolderCmnd().Forgive_APB: ");
                    }
                    packetTag?.Clear();
                }
                break;
            case HardwareCommands.Cardholder_Active:
                try
                {
                    Event.CardHolder.Send(this, cmndMsg.ObjectID, EventStateValue.Cardholder.ControlStatus.ValueIDs.ActivateCmndReceived, _communicator, DateTime.Now);
                    tag = packetTag = parentTag.AddChild(Tag.Value.Packet);

                    using (new EditingTag(tag))
                    {
                        tag.ObjectID = cmndMsg.ObjectID;
                        tag.DeviceType = MercuryDeviceType.Cardholder;
                        tag.CompanyID = Company;
                        tag.OriginID = ID;
                        tag.OriginTypeID = MercuryDeviceType.Controller;
                        tag.GrantMsg = new ControlStatus(ControlStatus.ValueIDs.ActivateSuccess);
                        tag.RejectMsg = new ControlStatus(ControlStatus.ValueIDs.ActivateFailed);

                        Cards cards = new Cards(SqlConn, cmndMsg.ObjectID);
                        foreach (var card in cards.Fields)
                        {
                            // true asks ActiveInactive to activate. The Inactive case below passes
                            // false to the same method.
                            tag = card.ActiveInactive(this, true, tag);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Event.CardHolder.Send(this, cmndMsg.ObjectID, EventStateValue.Cardholder.ControlStatus.ValueIDs.ActivateFailed, _communicator, DateTime.Now);
                    if (State == ControllerState.Online)
                    {
                        _logger.LogError(ex, "ControllerThreadCommand._CardHolderCmnd().Active: ");
                    }
                    packetTag?.Clear();
                }
                break;
            case HardwareCommands.Cardholder_Inactive:
                try
                {
                    Event.CardHolder.Send(this, cmndMsg.ObjectID, EventStateValue.Cardholder.ControlStatus.ValueIDs.InactivateCmndReceived, _communicator, DateTime.Now);
                    tag = packetTag = parentTag.AddChild(Tag.Value.Packet);

                    using (new EditingTag(tag))
                    {
                        tag.ObjectID = cmndMsg.ObjectID;
                        tag.DeviceType = MercuryDeviceType.Cardholder;
                        tag.CompanyID = Company;
                        tag.OriginID = ID;
                        tag.OriginTypeID = MercuryDeviceType.Controller;
                        tag.GrantMsg = new ControlStatus(ControlStatus.ValueIDs.InactivateSuccess);
                        tag.RejectMsg = new ControlStatus(ControlStatus.ValueIDs.InactivateFailed);

                        Cards cards = new Cards(SqlConn, cmndMsg.ObjectID);
                        foreach (var card in cards.Fields)
                        {
                            tag = card.ActiveInactive(this, false, tag);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Event.CardHolder.Send(this, cmndMsg.ObjectID, EventStateValue.Cardholder.ControlStatus.ValueIDs.InactivateFailed, _communicator, DateTime.Now);
                    if (State == ControllerState.Online)
                    {
                        _logger.LogError(ex, "ControllerThreadCommand._CardHolderCmnd().Inactive: ");
                    }
                    packetTag?.Clear();
                }
                break;
            case HardwareCommands.Cardholder_Cardholder_InOut:
                try
                {
                    // This Send overload also takes -1 and the controller's Company. The failure
                    // event in the catch uses the same form.
                    Event.CardHolder.Send(this, cmndMsg.ObjectID, -1, Company, EventStateValue.Cardholder.ControlStatus.ValueIDs.MarkInCmndReceived, _communicator, DateTime.Now);
                    tag = packetTag = parentTag.AddChild(Tag.Value.Packet);

                    using (new EditingTag(tag))
                    {
                        tag.ObjectID = cmndMsg.ObjectID;
                        tag.DeviceType = MercuryDeviceType.Cardholder;
                        tag.CompanyID = Company;
                        tag.OriginID = ID;
                        tag.OriginTypeID = MercuryDeviceType.Controller;
                        tag.GrantMsg = new ControlStatus(ControlStatus.ValueIDs.MarkInSuccess);
                        tag.RejectMsg = new ControlStatus(ControlStatus.ValueIDs.MarkInFailed);

                        Cards cards = new Cards(SqlConn, cmndMsg.ObjectID);
                        foreach (var card in cards.Fields)
                        {
                            // Each card's MarkOut call takes the tag from the previous card, as in
                            // the other cardholder cases.
                            tag = card.MarkOut(this, tag);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Event.CardHolder.Send(this, cmndMsg.ObjectID, -1, Company, EventStateValue.Cardholder.ControlStatus.ValueIDs.MarkInFailed, _communicator, DateTime.Now);
                    if (State == ControllerState.Online)
                    {
                        _logger.LogError(ex, "ControllerThreadCommand._CardHolderCmnd().InOut: ");
                    }
                    packetTag?.Clear();
                }
                break;
            default:
                // Unknown cardholder commands are reported to the sender by ID and logged, and no
                // tag is added.
                Event.Controller.Send(this, EventStateValue.MercuryController.ControlStatus.ValueIDs.CmndUnknown, _communicator, DateTime.Now, cmndMsg.SenderID);
                _logger.LogError($"ControllerThreadCommand._CardHolderCmnd.default: Unknown command {cmndMsg.CommandID}");
                break;
        }
    }

    /// <summary>
    /// Time periods have no per-item path here. All four download commands go to the shared system
    /// download for the TraceTimePeriod type.
    /// </summary>
    private void _TimePeriodCmnd(CommandMessage cmndMsg, Tag parentTag, bool showMsg)
    {
        switch (cmndMsg.CommandID)
        {
            case HardwareCommands.DeleteAndDownloadCHoldersDB:
            case HardwareCommands.IncrementaAddToDB:
            case HardwareCommands.IncrementalDeleteFromDB:
            case HardwareCommands.IncrementalDownload:
                // The fourth argument is true only for DeleteAndDownloadCHoldersDB, so
                // IncrementalDownload passes false. showMsg and the sender ID are passed on
                // unchanged.
                Device.System.Download(this, MercuryDeviceType.TraceTimePeriod, parentTag, cmndMsg.CommandID == HardwareCommands.DeleteAndDownloadCHoldersDB, showMsg, cmndMsg.SenderID);
                break;
            default:
                Event.Controller.Send(this, EventStateValue.MercuryController.ControlStatus.ValueIDs.CmndUnknown, _communicator, DateTime.Now, cmndMsg.SenderID);
                _logger.LogError($"ControllerThreadCommand._TimePeriodCmnd.default: Unknown command {cmndMsg.CommandID}");
                break;
        }
    }

    /// <summary>
    /// SIO modules are handled as whole modules rather than by day count. Any of the four download
    /// commands removes the modules DeviceMap lists for deletion, then downloads the ones it lists
    /// for download.
    /// </summary>
    private void _SioCmnd(CommandMessage cmndMsg, Tag parentTag)
    {
        // tag and packetTag start as null so the catches can tell how far a step got.
        Tag? tag = null, packetTag = null;

        switch (cmndMsg.CommandID)
        {
            case HardwareCommands.DeleteAndDownloadCHoldersDB:
            case HardwareCommands.IncrementaAddToDB:
            case HardwareCommands.IncrementalDeleteFromDB:
            case HardwareCommands.IncrementalDownload:
                try
                {
                    // The DownloadSio controller command is started before the packet exists. The
                    // packet's AddCommit is set to _CompleteControllerCommand, which pairs this
                    // start with its completion.
                    _StartControllerCommand(new CntrlrCmndStatus
                        (CntrlrCmndStatus.CmndStatus.DownloadSio, false));

                    // If _StartControllerCommand throws, packetTag is still null and the outer
                    // catch's clear does nothing.
                    packetTag = parentTag.AddChild(Tag.Value.Packet);

                    using (new EditingTag(packetTag))
                    {
                        packetTag.ObjectID = cmndMsg.ObjectID;
                        packetTag.DeviceType = MercuryDeviceType.Controller;
                        packetTag.CompanyID = cmndMsg.CompanyID;
                        packetTag.AddCommit = _CompleteControllerCommand;

                        var map = DeviceMap.GetToDeleteSio(this); //  Sio's to be deleted from the DB
                        foreach (var item in map)
                        {
                            try
                            {
                                tag = null;
                                // A Sio object is built from the map item's channel, address and
                                // model, and Remove adds its child tag under the packet. The map
                                // item's Remove becomes that tag's commit callback.
                                var sio = new Sio(this, item.Channel, item.Sio, (short)item.SioModel);
                                tag = sio.Remove(packetTag);

                                tag.AddCommit = item.Remove;
                            }
                            catch (Exception ex)
                            {
                                if (State == ControllerState.Online)
                                {
                                    _logger.LogError(ex, "ControllerThreadCommand._SioCmnd.Sio_Download.Remove: ");
                                }
                                // tag is null if this module has produced no tag. In that case
                                // the packet is marked as Failed.
                                if (tag != null)
                                {
                                    tag.Status = CommandStatus.Failed;
                                }
                                else
                                {
                                    packetTag.Status = CommandStatus.Failed;
                                }
                            }
                        }

                        map = DeviceMap.GetToDownloadSio(this); //  Sio's to be added to the DB
                        foreach (var item in map)
                        {
                            try
                            {
                                tag = null;
                                var sio = new Sio(this, item.Channel, item.Sio, (short)item.SioModel);
                                // The same flow as removal applies, with DownloadComplete as the
                                // commit callback. A failure before a tag exists marks the packet
                                // Failed, and a failure after marks only that module's tag.
                                tag = sio.Download(packetTag);

                                tag.AddCommit = item.DownloadComplete;
                            }
                            catch (Exception ex)
                            {
                                if (State == ControllerState.Online)
                                {
                                    _logger.LogError(ex, "ControllerThreadCommand._SioCmnd.Sio_Download.Download: ");
                                }
                                if (tag != null)
                                {
                                    tag.Status = CommandStatus.Failed;
                                }
                                else
                                {
                                    packetTag.Status = CommandStatus.Failed;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An outer failure sends SioDownloadFailed and clears the packet. Per-module
                    // failures are handled in the loops and do not reach this catch.
                    Event.Controller.Send(this, EventStateValue.MercuryController.DownloadStatus.ValueIDs.SioDownloadFailed, _communicator, DateTime.Now, -1);

                    if (State == ControllerState.Online)
                    {
                        _logger.LogError(ex, "ControllerThreadCommand._SioCmnd.Sio_Download: ");
                    }
                    packetTag?.Clear();
                }
                break;
            // The firmware content from the message is written to a file under the common
            // application data folder, in an Xtra subfolder, and the driver is then told to load
            // it.
            case HardwareCommands.ControllerSioFirmwareDownload:
                try
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Xtra";
                    // The folder path has no extension, so this branch creates the Xtra directory.
                    // CreateDirectory does nothing when the directory is already there.
                    if (!System.IO.Path.HasExtension(path))
                    {
                        System.IO.Directory.CreateDirectory(path);
                    }

                    path += @"\" + "SIO_firm.aax";
                    // Paths over 99 characters stop the command. For example, a 100-character path
                    // is logged, no file is written, no command is sent, and this return leaves
                    // the method without any event.
                    if (path.Length > 99)
                    {
                        _logger.LogError("ControllerThreadCommand._ControllerCmnd().Controller_SioFirmwareDownload: file path is too long max 99 {0}", path);
                        return;
                    }

                    // FileMode.Create replaces any earlier SIO_firm.aax, so only the latest
                    // firmware is kept on disk.
                    using (var fs = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        string fileContent = (string)cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.FirmwareFileContent];

                        if (!fs.CanWrite)
                        {
                            _logger.LogError("ControllerThreadCommand._ControllerCmnd().Controller_SioFirmwareDownload: Cannot write to file {0}", path);
                            return;
                        }
                        // String2ByteArray turns the message's string form of the firmware into
                        // the bytes that are written.
                        byte[] array = CommandMessage.String2ByteArray(fileContent);
                        fs.Write(array, 0, array.Length);
                    }

                    string fileNamePrefix = (string)cmndMsg.AdditionalParameters[CommandMessage.AdditionalParametersEnum.FileNamePreFix];

                    // With Scp 5, prefix "ab" and a path P, the driver receives: 328 5 ab "P". The
                    // path is quoted so it reaches the driver as one argument.
                    const string FORMAT = "328 {0} {1} \"{2}\"";
                    if (!Driver.Command(string.Format(FORMAT, Scp, fileNamePrefix, path)))
                    {
                        // A false result from the driver is thrown so it is logged by the catch
                        // below. This case sends no event for it.
                        throw new InvalidOperationException(
                            $"Controller command Sio FirmWare Download is failed. Channel {Channel}, Scp {Scp}, State {State}.");
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "ControllerThreadCommand._ControllerCmnd().Controller_SioFirmwareDownload: ");
                }
                break;
            default:
                Event.Controller.Send(this, EventStateValue.MercuryController.ControlStatus.ValueIDs.CmndUnknown, _communicator, DateTime.Now, -1);
                _logger.LogError($"ControllerThreadCommand._SioCmnd.default: Unknown command {cmndMsg.CommandID}");
                break;
        }
    }

    /// <summary>
    /// Holidays are always replaced in full, whichever of the four download commands arrives.
    /// </summary>
    private void _HolidayCmnd(CommandMessage cmndMsg, Tag parentTag)
    {
        switch (cmndMsg.CommandID)
        {
            case HardwareCommands.DeleteAndDownloadCHoldersDB:
            case HardwareCommands.IncrementaAddToDB:
            case HardwareCommands.IncrementalDeleteFromDB:
            case HardwareCommands.IncrementalDownload:
                // All holidays are removed under parentTag before the download. The holiday
                // download then runs with both flags true, and the time period download follows
                // with the first flag true and the second false.
                Holiday.RemoveAll(this, parentTag);
                Device.System.Download(this, MercuryDeviceType.Holiday, parentTag, true, true, cmndMsg.SenderID);
                Device.System.Download(this, MercuryDeviceType.TraceTimePeriod, parentTag, true, false, cmndMsg.SenderID);
                break;
            default:
                // As in the SIO handler, the unknown-command event passes -1 where the cardholder
                // and time period handlers pass the sender ID.
                Event.Controller.Send(this, EventStateValue.MercuryController.ControlStatus.ValueIDs.CmndUnknown, _communicator, DateTime.Now, -1);
                _logger.LogError($"ControllerThreadCommand._HolidayCmnd.default: Unknown command {cmndMsg.CommandID}");
                break;
        }
    }
}
