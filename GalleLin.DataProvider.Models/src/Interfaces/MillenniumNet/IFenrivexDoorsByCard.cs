using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// FENRIVEX Doors assigned to <see cref="Card"/> data provider interface
    /// </summary>
    public interface IFenrivexDoorsByCard
    {
        /// <summary>
        /// Gets the list of FENRIVEX Doors assigned to visitor card<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_VIS_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="CardID">Card ID</param>
        IList<FenrivexDoorsByCard> FenrivexDoorsByCard_GetList(int CardID);

        /// <summary>
        /// Gets the list of FENRIVEX Doors assigned to visitor card<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_VIS_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="CardID">Card ID</param>
        /// <param name="ct"></param>
        Task<IList<FenrivexDoorsByCard>> FenrivexDoorsByCard_GetListAsync(int CardID, CancellationToken ct = default);

    }
}
