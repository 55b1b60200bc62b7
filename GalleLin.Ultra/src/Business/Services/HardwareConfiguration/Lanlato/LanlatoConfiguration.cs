/*
 * Loads the single Lanlato configuration object through the injected ILanlatoConfiguration client,
 * named bussines. Get starts the LoadConfiguration task on the chosen tracker, awaits the client,
 * calls EndEdit on a non-null result and returns it. Unlike the list services, it finishes the
 * task in a finally block, so Finish runs exactly once on both paths, after the owner has been
 * handed any error.
 */
using System;
using System.Threading.Tasks;

using System.Windows;




using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Models;

using GalleLin.ClientCommon.WebServiceModels.Lanlato;



using GalleLin.Ultra.Interfaces;

using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato;


using GalleLin.Ultra.Extentions;

using LanlatoConfigurationModel = GalleLin.ClientCommon.WebServiceModels.Lanlato.LanlatoConfiguration;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.Lanlato
{
    using Helpers = GalleLin.Common.Helpers;
	public class LanlatoConfiguration : GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Lanlato.ILanlatoConfiguration
	{
		private readonly ILoggerAdapter<LanlatoConfiguration> logger;
		private readonly ILanlatoConfiguration bussines;

		public LanlatoConfiguration(ILoggerAdapter<LanlatoConfiguration> logger, ILanlatoConfiguration bussines)
		{
			this.logger = logger;
			this.bussines = bussines;
		}

		#region LongTaskType

		private enum LongTaskType
		{
			LoadConfiguration
		}

		#endregion LongTaskType

		/// <summary>
		/// لتحميل إعدادات النظام
		/// </summary>

		public async Task<LanlatoConfigurationModel> Get(UIElement owner, ILongTask LongTask = null)
		{
			LanlatoConfigurationModel result = null;

			if (owner is ILongTask longTaskOnwer) LongTask = longTaskOnwer;

			LongTask?.LongTask?.Start(LongTaskType.LoadConfiguration);

			try
			{
				var item = await bussines.Get().ConfigureAwait(false);

				if (item != null) item.EndEdit();

				result = item;
			}
			catch (Exception error)
			{
				logger.LogError(error, Helpers.GetFullName(this, nameof(Get)));

				owner.RequestErrorParce(error);
			}
			finally
			{
				LongTask?.LongTask?.Finish(LongTaskType.LoadConfiguration);
			}

			// Both a null from the client and a failed call yield a newly constructed model, so
			// callers need no null check.
			return result ?? new LanlatoConfigurationModel();
		}
	}
}
