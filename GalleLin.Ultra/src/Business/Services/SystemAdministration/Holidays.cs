/*
 * Fetches the holiday list from the server client for the UI and marks a progress task as started
 * and finished around the call. Failures go to the logger and the HTTP error handler instead of
 * being thrown.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using IHolidaysClient = GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.IHolidays;

namespace GalleLin.Ultra.Business.Services.SystemAdministration
{
    public class Holidays : IHolidays
    {
        private readonly ILoggerAdapter<Holidays> logger;
        private readonly IHolidaysClient holidays;

        public Holidays(ILoggerAdapter<Holidays> logger, IHolidaysClient holidays)
        {
            this.logger = logger;
            this.holidays = holidays;
        }

        public async Task<ObservableCollection<Holiday>> GetList(UIElement owner, ILongTask LongTask = null)
        {
            var result = new ObservableCollection<Holiday>();
            // An owner that itself implements ILongTask takes precedence, so in that case any
            // LongTask argument passed in is ignored.
            if (owner is ILongTask obj)
            {
                LongTask = obj;
            }
            LongTask?.LongTask?.Start(LongTaskType.LoadHolidays);

            try
            {
                // Because of ConfigureAwait(false), the rest of this method, including Finish and
                // the error handler, may run off the UI thread.
                var r = await holidays.GetList().ConfigureAwait(false);

                foreach (var item in r)
                {
                    item.EndEdit();
                }
                result = new ObservableCollection<Holiday>(r);

                LongTask?.LongTask?.Finish(LongTaskType.LoadHolidays);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, GalleLin.Common.Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadHolidays);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // If an exception is thrown before the assignment in the try block, the method returns
            // the empty collection created at the start.
            return result ?? new ObservableCollection<Holiday>();
        }

        enum LongTaskType
        {
            LoadHolidays,
        }
    }
}
