using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.AssaAbloyWrapper.AccessControl;
using static GalleLin.Common.EventStateValue.AssaAbloyController;
using DayException = GalleLin.AssaAbloyWrapper.AccessControl.DayException;
using DayExceptionGroup = GalleLin.AssaAbloyWrapper.AccessControl.DayExceptionGroup;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
  internal class Holiday
  {
    private class ModifyHolidayComparer : IEqualityComparer<Item>
    {
      /// <summary>
      /// Two items are equal only when ID, address and date all match, so Except with this comparer
      /// keeps items whose address or date differ from the mapped copy.
      /// </summary>
      public bool Equals(Item x, Item y)
      {
        return x.ID == y.ID && x.Address == y.Address && x.Date == y.Date;
      }

      public int GetHashCode(Item obj)
      {
        // XOR of the same three fields, so items that are equal under Equals also get equal
        // hashes.
        return (obj.ID.GetHashCode() ^ obj.Address.GetHashCode() ^ obj.Date.GetHashCode());
      }
    }

    /// <summary>
    /// Links a database holiday ID to the id the controller uses (Address) and the date held there.
    /// </summary>
    public class Item
    {
      public int ID;
      public string Address;
      public LocalDate Date;
    }


    public static void ProcessDownload(CommandMessage cmd, Dsr dsr, bool full)
    {
      string errors = "";
      var dsrE = dsr.Event;

      try
      {
        var fromItemsId = dsr.clientAccessControl.getDayExceptionIds();
        var items = dsr.clientAccessControl.findDayExceptions(fromItemsId.Select(v => (v.ToString())).ToArray());
        // Builds the mapped list from the device map; map entries whose address is not among the
        // controller's day exceptions are dropped from the map here.
        var downloadedItems = GetDownloadedList(dsr.ID, items);

        var fromItemGroupsId = dsr.clientAccessControl.getDayExceptionGroupIds();
        var itemGroups = dsr.clientAccessControl.findDayExceptionGroups(fromItemGroupsId);

        // Find not used, not mapped on this dsr
        foreach (var h in IEnumerableExtension.Except(items, downloadedItems, a => a.id, b => b.Address))
        {
          // Remove not mapped on this dsr and not used day exceptions
          RemoveFromAllHolidayGroups(dsr, h.id, itemGroups);
          // The holiday is taken out of every group before it is deleted, so no group keeps its
          // address.
          Remove(dsr, h.id);
        }

        // Find not used, not mapped on this dsr
        var downloadedItemGroups = HolidayGroup.GetDownloadedList(dsr.ID, itemGroups);
        // Groups present on the controller that the device map does not link to this dsr.
        var notMappedItemGroups = IEnumerableExtension.Except(itemGroups, downloadedItemGroups, a => a.id, b => b.Address);

        // Stays an empty array unless schedules are fetched; they are read from the controller
        // only when some group must first be detached from them.
        var sch = new GalleLin.AssaAbloyWrapper.AccessControl.Schedule[0];
        if (notMappedItemGroups.Count() != 0)
        {
          var schIds = dsr.clientAccessControl.getScheduleIds();
          sch = dsr.clientAccessControl.findSchedules(schIds);
        }

        foreach (var h in notMappedItemGroups)
        {
          HolidayGroup.RemoveFromAllSchedules(dsr, h.id, sch);
          HolidayGroup.Remove(dsr, h.id);
        }

        var toDownloadItems = GetToDownloadList(dsr.TenantID, downloadedItems);
        var rev1 = IEnumerableExtension.Except(downloadedItems, toDownloadItems, a => a.ID, b => b.ID);
        var rev2 = IEnumerableExtension.Except(toDownloadItems, downloadedItems, a => a.ID, b => b.ID);
        var rev3 = IEnumerableExtension.Intersect(toDownloadItems, downloadedItems, a => a.ID, b => b.ID);
        // rev1 holds mapped holidays no longer wanted, so they are removed; rev2 holds wanted
        // holidays with no mapping, so they are added; rev3 matches on ID alone; rev3a keeps the
        // rev3 entries that have no exact ID, address and date match in the mapped list. Example:
        // ID 5 mapped with date D1 and now wanted with D2 lands in rev3 and rev3a.
        var rev3a = rev3.Except(downloadedItems, new ModifyHolidayComparer());

        var toDownloadItemGroups = HolidayGroup.GetToDownloadList(downloadedItemGroups, toDownloadItems);
        var rev4 = IEnumerableExtension.Except(downloadedItemGroups, toDownloadItemGroups, a => a.ID, b => b.ID);
        var rev5 = IEnumerableExtension.Except(toDownloadItemGroups, downloadedItemGroups, a => a.ID, b => b.ID);
        var rev6 = IEnumerableExtension.Intersect(toDownloadItemGroups, downloadedItemGroups, a => a.ID, b => b.ID);
        // Same split for groups: rev4 remove, rev5 add, rev6 shared IDs, rev6a changed groups.
        var rev6a = rev6.Except(downloadedItemGroups, new ModifyHolidayGroupComparer());

        // With no difference and no full download, the method returns without sending any status.
        if (!full && rev1.Count() == 0 && rev2.Count() == 0 && rev3a.Count() == 0 &&
            rev4.Count() == 0 && rev5.Count() == 0 && rev6a.Count() == 0)
        {
          return;
        }

        dsrE.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.RefreshHoliday, "", "");

        // Remove
        foreach (var h in rev1)
        {
          // RemoveFromAllHolidayGroups also edits itemGroups in memory, so later removals see the
          // updated membership.
          RemoveFromAllHolidayGroups(dsr, h.Address, itemGroups);
          errors = Util.AppenLine(errors, Remove(dsr, h));
        }

        // Add
        foreach (var h in rev2)
        {
          errors = Util.AppenLine(errors, Add(dsr, h));
        }

        // Modify
        if (full)
        {
          // A full download rewrites every holiday found in both lists, changed or not.
          foreach (var h in rev3)
          {
            errors = Util.AppenLine(errors, Modify(dsr, h));
          }
        }
        else
        {
          foreach (var h in rev3a)
          {
            errors = Util.AppenLine(errors, Modify(dsr, h));
          }
        }

        // Remove from all Schedules
        if (rev4.Count() != 0)
        {
          // Schedules are read again here, replacing any fetched earlier.
          var schIds = dsr.clientAccessControl.getScheduleIds();
          sch = dsr.clientAccessControl.findSchedules(schIds);
        }

        foreach (var hg in rev4)
        {
          HolidayGroup.RemoveFromAllSchedules(dsr, hg.Address, sch);
          errors = Util.AppenLine(errors, HolidayGroup.Remove(dsr, hg));
        }

        // Add HolidayGroups
        foreach (var hg in rev5)
        {
          errors = Util.AppenLine(errors, HolidayGroup.Add(dsr, hg));
        }

        // Modify HolidayGroup
        if (full)
        {
          foreach (var hg in rev6)
          {
            errors = Util.AppenLine(errors, HolidayGroup.Modify(dsr, hg));
          }
        }
        else
        {
          foreach (var hg in rev6a)
          {
            errors = Util.AppenLine(errors, HolidayGroup.Modify(dsr, hg));
          }
        }

        // An empty errors string is reported as Ok; otherwise the gathered text goes out with
        // Error.
        if (errors == "")
        {
          dsrE.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.Ok, "", "");
        }
        else
        {
          dsrE.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.Error, errors, "");
        }
      }
      catch (Exception ex)
      {
        // Any exception stops the run and is reported as Error; changes already sent to the
        // controller stay.
        dsr.DebugLogger.WriteError("Holiday.ProcessDownload(): Command:{0}", ex, cmd);
        dsrE.Dsr.Send(cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.Error, ex.Message, "");
      }
    }

    // Получить список объектов на контроллер
    public static IEnumerable<Item> GetToDownloadList(int dsrTenantID, IEnumerable<Item> mapHoliday)
    {
      // Builds the holidays the controller should hold, with dates worked out for the current
      // year.
      List<Item> items = new List<Item>();

      // Holidays dated before today are dropped below. Example: today is 10 May, so a fixed
      // holiday on 1 May is left out, and its mapped copy then falls into rev1 and is removed.
      var date = DateTime.Now.Date;
      // Locking on the shared SqlAccess keeps this query from running alongside other code that
      // locks the same object.
      lock (AssaAbloyCommunicator.Instance.SqlAccess)
      {
        var holidays = AssaAbloyCommunicator.Instance.SqlAccess.Holidays_GetList(null);
        foreach (var h in holidays)
        {
          int holidayID = h.ID;
          // Relative holidays get this date replaced by the computed one; annual holidays use only
          // its month and day.
          var localDate = h.HolidayDate.Value;

          switch (h.HolidayType)
          {
            case HolidayType.Relative:
              // A holiday whose date can't be computed for this year is skipped.
              if (!Helpers.GetRelativeHoliday(out localDate, date.Year, h.Month, h.DayOfWeek, h.Occurrence))
              {
                continue;
              }
              break;

            case HolidayType.Annual:
              if (!Helpers.GetAnnualHoliday(out localDate, date.Year, localDate.Month, localDate.Day))
              {
                continue;
              }
              break;
          }

          if (localDate >= date)
          {
            // A fresh GUID is the address for a holiday not yet mapped; a mapped one keeps its
            // address, so an ID match doesn't look like an address change.
            var address = Guid.NewGuid().ToString();
            var device = mapHoliday.FirstOrDefault(v => v.ID == holidayID);
            if (device != null)
            {
              address = device.Address;
            }

            // Tenant 0 matches every dsr; otherwise the holiday must list this dsr's tenant.
            if (h.InTenant.Any(t => t == 0 || t == dsrTenantID))
            {
              items.Add(new Item {ID = holidayID, Address = address, Date = Util.ToHardwareLocalDate(localDate)});
            }
          }
        }
      }

      return items;
    }

    // Получить список загруженных объектов из справочника сопоставлений
    public static IEnumerable<Item> GetDownloadedList(int dsrID, IEnumerable<DayException> mapHardware)
    {
      List<Item> items = new List<Item>();

      // Each device-map entry for this dsr becomes one item only if the controller still has that
      // address.
      foreach (var m in DeviceMap.GetList(dsrID, ObjectType.AccessHoliday))
      {
        var da = mapHardware.FirstOrDefault(v => v.id == m.Address);
        if (da == null)
        {
          Settings.Default.Logger.LogWarning("Holiday.GetDownloadedList(): Not downloaded holiday. DSR {0}, ID {1}, Address {2}",
            dsrID, m.ID, m.Address);
          // The stale mapping is dropped, so the holiday reappears in rev2 and is added again.
          DeviceMap.Remove(dsrID, m.ID, ObjectType.AccessHoliday);
          continue;
        }

        // The date comes from the controller, so rev3a compares against what the controller holds
        // now.
        items.Add(new Item {ID = m.ID, Address = m.Address, Date = da.localDate});
      }

      return items;
    }

    public static void RemoveFromAllHolidayGroups(Dsr dsr, string addressHoliday,
      DayExceptionGroup[] mapHardwareHolidayGroup)
    {
      // Remove day from all hardware's holidayGroups
      try
      {
        var strAddressHoliday = addressHoliday.ToString();

        // Only groups whose id list contains this address are touched; groups with no list are
        // skipped.
        foreach (var map in mapHardwareHolidayGroup
          .Where(v => v.dayExceptionIds != null)
          .Where(v => Array.Exists(v.dayExceptionIds, a => a == strAddressHoliday)))
        {
          // Each group has its own try, so one failed removal doesn't stop the rest.
          try
          {
            dsr.clientAccessControl.removeDayExceptionFromDayExceptionGroup(map.id.ToString(),
              strAddressHoliday, new DsrUUID());
            // Keeps the in-memory group in step with the controller for later callers that share
            // the array.
            map.dayExceptionIds = map.dayExceptionIds.Where(v => v != strAddressHoliday).ToArray();
          }
          catch (Exception e)
          {
            dsr.DebugLogger.WriteError("Holiday.RemoveFromAllHolidayGroups(): DSR {0}, HolidayGroup {1}, Holiday {2}",
              e, dsr.ID, map.id, addressHoliday);
          }
        }
      }
      catch (Exception ex)
      {
        dsr.DebugLogger.WriteError("Holiday.RemoveFromAllHolidayGroups(): DSR {0}, Holiday {1}", ex, dsr.ID, addressHoliday);
      }
    }

    // Скачать на Dsr
    public static string Add(Dsr dsr, Item h)
    {
      string result = "";

      try
      {
        DayException v = new DayException();
        v.id = h.Address;
        v.localDate = h.Date;
        // The controller returns the id it assigned; it replaces the address in both the item and
        // the device map.
        h.Address = v.id = dsr.clientAccessControl.addDayException(v, new DsrUUID());

        // Save result
        DeviceMap.Update(dsr.ID, h.ID, ObjectType.AccessHoliday, h.Address);
      }
      catch (Exception ex)
      {
        result = String.Format("Holiday: DSR {0}, ID {1}, Address {2}, Date {3}", dsr.ID, h.ID, h.Address, h);
        dsr.DebugLogger.WriteError("Holiday.Add(): {0}", ex, result);
      }

      return result;
    }

    public static string Modify(Dsr dsr, Item h)
    {
      string result = "";

      try
      {
        DayException v = new DayException();
        v.id = h.Address;
        v.localDate = h.Date;
        // The address is unchanged; only the date is sent again.
        dsr.clientAccessControl.modifyDayException(v, new DsrUUID());

        DeviceMap.Update(dsr.ID, h.ID, ObjectType.AccessHoliday, h.Address);
      }
      catch (Exception ex)
      {
        result = String.Format("Holiday: DSR {0}, ID {1}, Address {2}, Date {3}", dsr.ID, h.ID, h.Address, h);
        dsr.DebugLogger.WriteError("Holiday.Modify(): {0}", ex, result);
      }

      return result;
    }

    public static string Remove(Dsr dsr, Item h)
    {
      string result = "";

      try
      {
        // The map entry is removed only after the controller removal succeeds; on failure the
        // mapping stays.
        dsr.clientAccessControl.removeDayException(h.Address, new DsrUUID());

        DeviceMap.Remove(dsr.ID, h.ID, ObjectType.AccessHoliday);
      }
      catch (Exception ex)
      {
        result = String.Format("Holiday: DSR {0}, ID {1}, Address {2}, Date {3}", dsr.ID, h.ID, h.Address, h);
        dsr.DebugLogger.WriteError("Holiday.Remove(): {0}", ex, result);
      }

      return result;
    }

    public static string Remove(Dsr dsr, string address)
    {
      // Used for controller objects with no map entry: ID -1 and a placeholder date only carry the
      // address, and DeviceMap.Remove is then called with ID -1.
      return Remove(dsr, new Item {ID = -1, Address = address, Date = Util.ToHardwareLocalDate(PublicConst.FakeDate)});
    }
  }
}
