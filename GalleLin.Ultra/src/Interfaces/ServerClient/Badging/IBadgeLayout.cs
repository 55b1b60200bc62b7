/*
 * Badge layout contract with no access modifier, so it is internal. Layout names come back as a
 * string array, and GetLayout and SaveLayout work with file paths rather than returned data.
 */
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Badging
{
    interface IBadgeLayout
    {
        #region Methods

        Task<string[]> GetLayoutNames(CancellationToken token = default);
        Task GetLayout(string layoutName, string filePath, CancellationToken token = default);
        Task SaveLayout(string badgeFilename, string badgeName, CancellationToken token = default);

        #endregion
    }
}
