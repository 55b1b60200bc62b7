using GalleLin.DataProvider.Models.MillenniumMaster;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.Intercom2N.Interfaces;

/// <summary>
/// The interface extends IDisposable, so an owner should dispose an instance once it is stopped.
/// </summary>
public interface IIntercomAction : IDisposable
{
    /// <summary>
    /// Starts event monitoring and synchronization of employee and visitor cards with outputs.
    /// </summary>
    /// <param name="company"></param>
    /// <param name="CardholderImagesPath"></param>
    void Start(IServiceProvider serviceProvider, Company company, GalleLin.DataProvider.Models.MillenniumNet.Intercom2N intercom, IModulesHolder ModulesHolder, string CardholderImagesPath);
    void Stop();

    void DownloadCardholders();

    /// <summary>
    /// Validate new or updated BaseAddress for intercom
    /// Delete the confifuration cache or create a new one
    /// </summary>
    /// <param name="BaseAddress"></param>
    /// <param name="CompanyID"></param>
    /// <returns></returns>
    Task<bool> ValidateAddress(IServiceProvider serviceProvider, string BaseAddress, int CompanyID);

    /// <summary>
    /// Login and password come as plain strings, checked against the given base address for the
    /// company.
    /// </summary>
    Task<bool> ValidateCredential(IServiceProvider serviceProvider, string BaseAddress, string Login, string Password, int CompanyID);
}
