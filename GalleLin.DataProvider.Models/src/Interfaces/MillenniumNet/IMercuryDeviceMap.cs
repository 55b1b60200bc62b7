using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IMercuryDeviceMap
    {
        #region MercuryDeviceMap_Add
        /// <summary>
        /// Synchronous version of MercuryDeviceMap_AddAsync()
        /// </summary>
        /// <param name="deviceMap">MercuryDeviceMap collection to add</param>
        void MercuryDeviceMap_Add(MercuryDeviceMap deviceMap);

        /// <summary>
        /// Asynchronously add item to the DeviceMap
        /// </summary>
        /// <param name="deviceMap">MercuryDeviceMap collection to add</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryDeviceMap_AddAsync(MercuryDeviceMap deviceMap, CancellationToken ct = default);
        #endregion

        #region MercuryDeviceMap_CheckComplete
        /// <summary>
        /// Synchronous version of MercuryDeviceMap_CheckCompleteAsync()
        /// </summary>
        /// <param name="deviceMap">MercuryDeviceMap collection to verify</param>
        void MercuryDeviceMap_CheckComplete(MercuryDeviceMap deviceMap);

        /// <summary>
        /// Asynchronously check successful completion of a download or upload transaction via mobile LockOne
        /// </summary>
        /// <param name="deviceMap">MercuryDeviceMap collection to verify</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryDeviceMap_CheckCompleteAsync(MercuryDeviceMap deviceMap, CancellationToken ct = default);
        #endregion

        #region MercuryDeviceMap_Delete
        /// <summary>
        /// Synchronous version of MercuryDeviceMap_DeleteAsync()
        /// </summary>
        /// <param name="deviceMap">MercuryDeviceMap collection to delete</param>
        void MercuryDeviceMap_Delete(MercuryDeviceMap deviceMap);

        /// <summary>
        /// Asynchronously delete item from the DeviceMap
        /// </summary>
        /// <param name="deviceMap">MercuryDeviceMap collection to delete</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryDeviceMap_DeleteAsync(MercuryDeviceMap deviceMap, CancellationToken ct = default);
        #endregion

        #region MercuryDeviceMap_GetAdded
        /// <summary>
        /// Synchronous version of MercuryDeviceMap_GetAddedAsync()
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="DeviceType">Mercury device type being downloaded</param>
        /// <returns>List of MercuryDeviceMap objects, by default all for the controller</returns>
        IList<MercuryDeviceMap> MercuryDeviceMap_GetAdded(int ControllerID, MercuryDeviceType DeviceType);

        /// <summary>
        /// Asynchronously provide list of device <br/>
        /// The list of all device numbers added to the database
        /// The useful part is how much memory is being used, and the collection, for further processing
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="DeviceType">Mercury device type being downloaded</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>List of MercuryDeviceMap objects, by default all for the controller</returns>
        Task<IList<MercuryDeviceMap>> MercuryDeviceMap_GetAddedAsync(int ControllerID, MercuryDeviceType DeviceType, CancellationToken ct = default);
        #endregion

        #region MercuryDeviceMap_GetBusyDeviceNumbers
        /// <summary>
        /// Synchronous version of MercuryDeviceMap_GetBusyDeviceNumbersAsync()
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="DeviceType">Mercury device type being downloaded</param>
        /// <returns>List of busy device numbers for the controller</returns>
        IList<int> MercuryDeviceMap_GetBusyDeviceNumbers(int ControllerID, MercuryDeviceType DeviceType);

        /// <summary>
        /// Asynchronously provide list of busy device numbers in the controller
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="DeviceType">Mercury device type being downloaded</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>List of busy device numbers for the controller</returns>
        Task<IList<int>> MercuryDeviceMap_GetBusyDeviceNumbersAsync(int ControllerID, MercuryDeviceType DeviceType, CancellationToken ct = default);
        #endregion

        #region MercuryDeviceMap_GetItem
        /// <summary>
        /// Synchronous version of MercuryDeviceMap_GetItemAsync()
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="DeviceType">Mercury device type being downloaded</param>
        /// <param name="ObjectID">ID of the changing object from the data provider, Optional: defaults to all available</param>
        /// <param name="DeviceNumber">Device number of the controller, Optional: defaults to all available</param>
        /// <returns>Returns list of class instances</returns>
        IList<MercuryDeviceMap> MercuryDeviceMap_GetItem(int ControllerID, MercuryDeviceType DeviceType, int? ObjectID = default, int? DeviceNumber = default);

        /// <summary>
        /// Asynchronously get the list of DeviceMaps
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="DeviceType">Mercury device type being downloaded</param>
        /// <param name="ObjectID">ID of the changing object from the data provider, Optional: defaults to all available</param>
        /// <param name="DeviceNumber">Device number of the controller, Optional: defaults to all available</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Returns list of class instances</returns>
        Task<IList<MercuryDeviceMap>> MercuryDeviceMap_GetItemAsync(int ControllerID, MercuryDeviceType DeviceType, int? ObjectID = default, int? DeviceNumber = default, CancellationToken ct = default);
        #endregion

        #region MercuryDeviceMap_GetToDelete
        /// <summary>
        /// Synchronous version of MercuryDeviceMap_GetToDeleteAsync()
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="DeviceType">Mercury device type being downloaded</param>
        /// <returns>List of MercuryDeviceMap objects, by default all for the controller</returns>
        IList<MercuryDeviceMap> MercuryDeviceMap_GetToDelete(int ControllerID, MercuryDeviceType DeviceType);

        /// <summary>
        /// Asynchronously Create a list of device numbers for deletion from the file
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="DeviceType">Mercury device type being downloaded</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>List of MercuryDeviceMap objects, by default all for the controller</returns>
        Task<IList<MercuryDeviceMap>> MercuryDeviceMap_GetToDeleteAsync(int ControllerID, MercuryDeviceType DeviceType, CancellationToken ct = default);
        #endregion

        #region MercuryDeviceMap_GetToDownload
        /// <summary>
        /// Synchronous version of MercuryDeviceMap_GetToDownloadAsync()
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="DeviceType">Mercury device type being downloaded</param>
        /// <param name="FullDownload">Mark all existing DBA records for download as well: used for full refreshes</param>
        /// <returns>List of MercuryDeviceMap objects, by default all for the controller</returns>
        IList<MercuryDeviceMap> MercuryDeviceMap_GetToDownload(int ControllerID, MercuryDeviceType DeviceType, bool FullDownload = false);

        /// <summary>
        /// Asynchronously provide list of device <br/>
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="DeviceType">Mercury device type being downloaded</param>
        /// <param name="FullDownload">Mark all existing DBA records for download as well: used for full refreshes</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>List of MercuryDeviceMap objects, by default all for the controller</returns>
        Task<IList<MercuryDeviceMap>> MercuryDeviceMap_GetToDownloadAsync(int ControllerID, MercuryDeviceType DeviceType, bool FullDownload = false, CancellationToken ct = default);
        #endregion

        #region MercuryDeviceMap_Reset
        /// <summary>
        /// Synchronous version of MercuryDeviceMap_ResetAsync()
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        void MercuryDeviceMap_Reset(int ControllerID);

        /// <summary>
        /// Asynchronously delete controller from the DeviceMap
        /// </summary>
        /// <param name="ControllerID">ID of the controller from MercuryControllers</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        Task MercuryDeviceMap_ResetAsync(int ControllerID, CancellationToken ct = default);
        #endregion

    }
}
