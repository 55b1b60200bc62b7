/*
 * Declares firmware uploads from a named file to devices identified by ID, hardware type and
 * object type, within a tree form.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Доступ к сервисам по работе с сетевыми устройствами.
    /// </summary>
    public interface IFirmwareDownloader
    {
        Task UploadFirmware(ITreeForm form, int DeviceID, HardwareType HardwareType, ObjectType ObjectType, string filename);

        /// <summary>
        /// The multi-device form takes a sequence of IDs and returns a bool, while the
        /// single-device form has no result.
        /// </summary>
        Task<bool> UploadFirmwareMultiply(ITreeForm form, IEnumerable<int> DevicesID, HardwareType HardwareType, ObjectType ObjectType, string filename);
    }
}
