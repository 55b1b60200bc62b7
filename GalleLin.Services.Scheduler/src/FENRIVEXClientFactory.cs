using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Services.BackgroundTasks;
using GalleLin.Services.Scheduler.Interfaces;

namespace GalleLin.Services.Scheduler
{
    public class FENRIVEXClientFactory : IUMCClientFactory
    {
        private ILoggerAdapter<FENRIVEXClient> logger;
        private readonly IServiceProvider factory;
		private readonly Microsoft.Extensions.Configuration.IConfiguration configuration;
		private readonly IEventSender eventSender;

		public FENRIVEXClientFactory(ILoggerAdapter<FENRIVEXClient> logger, IServiceProvider factory, Microsoft.Extensions.Configuration.IConfiguration configuration, IEventSender eventSender)
        {
            this.logger = logger;
            this.factory = factory;
            this.configuration = configuration;
            this.eventSender = eventSender;
        }

        /// <summary>
        /// Ultra:FENRIVEX:UseGrpc set to "true", in any letter case, selects the gRPC client. A missing
        /// setting or any other value selects the SignalR client. Both are built with the same
        /// arguments.
        /// </summary>
        public IUMCClient CreateInstance(int CompanyID, string DatabaseName, string CompanyName, string Token)
        {
            if(configuration[$"Ultra:FENRIVEX:UseGrpc"]?.Equals("true", StringComparison.InvariantCultureIgnoreCase) ?? false)
            {
                return new FENRIVEXClientGrpc(logger, configuration, factory, CompanyID, DatabaseName, CompanyName, Token, eventSender);
            }

            return new FENRIVEXClient(logger, configuration, factory, CompanyID, DatabaseName, CompanyName, Token, eventSender);
        }
	}
}
