/*
 * Adds the cardholder import services to dependency injection, each mapped to its interface.
 */
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;

namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    public static class RegisterInterfaces
    {
        /// <summary>
        /// Registers six scoped services, so every service that takes IImportLogger within one
        /// scope shares the same ImportLogger and log file path, while a new scope starts a new
        /// file.
        /// </summary>
        public static void CardholderImportRegisterInterfaces(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddScoped<IAccessLevelsHelper, AccessLevelsHelper>();
            serviceCollection.AddScoped<ICardholdersCommon, CardholdersCommon>();
            serviceCollection.AddScoped<IDropDownEntitiesHelper, DropDownEntitiesHelper>();
            serviceCollection.AddScoped<IImportCardsHelper, ImportCardsHelper>();
            serviceCollection.AddScoped<IImportCardholdersHelper, ImportCardholdersHelper>();
            serviceCollection.AddScoped<IImportLogger, ImportLogger>();
        }
    }
}
