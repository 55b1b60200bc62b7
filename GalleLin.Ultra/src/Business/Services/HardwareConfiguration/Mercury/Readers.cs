/*
 * Loads the Mercury reader list from the server client and returns it as an ObservableCollection
 * of the view-model reader type. GetList takes its progress reporter from the owner when the owner
 * implements ILongTask, starts LoadReaders, awaits the client, sets IsFullObject and calls EndEdit
 * on each item, wraps them, and finishes the task. Exceptions are logged, the task is finished and
 * the error is handed with the owner to HttpExceptionParcer before an empty collection is
 * returned.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using ServerClient = GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Mercury;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.Mercury
{
    using Helpers = GalleLin.Common.Helpers;
    using MercuryReader = GalleLin.Ultra.ViewModels.Mercury.MercuryReader;
    /// <summary>
    /// MercuryReader in this class is bound by the alias above to
    /// GalleLin.Ultra.ViewModels.Mercury.MercuryReader, so the items loaded and returned are of
    /// that type.
    /// </summary>
    public class Readers : IReaders
    {
        #region Fields

        private readonly ILoggerAdapter<Readers> logger;
        /// <summary>
        /// Server client typed ServerClient.IReaders, whatever the field's name; its GetList
        /// supplies the readers.
        /// </summary>
        private readonly ServerClient.IReaders controllers;
        private readonly GlobalData globalData;

        #endregion Fields

        #region Constructors

        public Readers(ILoggerAdapter<Readers> logger, ServerClient.IReaders controllers,
            GlobalData globalData)
        {
            this.logger = logger;
            this.controllers = controllers;
            this.globalData = globalData;
        }

        #endregion Constructors

        #region Public Methods
        public async Task<ObservableCollection<MercuryReader>?> GetList(UIElement owner, ILongTask? LongTask = null)
        {
            ObservableCollection<MercuryReader>? mercuryReaders = null;
            // An owner implementing ILongTask replaces the LongTask argument as the progress
            // reporter.
            if (owner is ILongTask iLongTask) { LongTask = iLongTask; }
            LongTask?.LongTask?.Start(LongTaskType.LoadReaders);

            try
            {
                // After this await, ConfigureAwait(false) allows the continuation to run off the
                // caller's thread.
                var _controllers = await controllers.GetList().ConfigureAwait(false);
                // The explicit loop type makes foreach cast each element to MercuryReader; an
                // element that cannot be cast throws, and the catch block turns that into an empty
                // result.
                foreach (MercuryReader controller in _controllers)
                {
                    controller.IsFullObject = true;
                    controller.EndEdit();
                }

                mercuryReaders = new(_controllers);
                LongTask?.LongTask?.Finish(LongTaskType.LoadReaders);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadReaders);
                // The owner is passed so the handler has a UI element for reporting the request
                // error.
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }
            // Yields an empty collection when mercuryReaders was never assigned because of an
            // exception.
            return mercuryReaders ?? [];
        }
        #endregion Public Methods

        #region Enumerations

        private enum LongTaskType
        {
            LoadReaders
        }
        #endregion Enumerations
    }
}
