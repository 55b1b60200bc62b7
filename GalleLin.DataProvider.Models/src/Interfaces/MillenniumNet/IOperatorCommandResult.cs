using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Define methods needed to handle results of operator commands
    /// </summary>
    public interface IOperatorCommandResult
    {
        /// <summary>
        /// Add available result to given operator
        /// </summary>
        /// <param name="result">Command execution result to save</param>
        void OperatorCommandResult_Add(OperatorCommandResult result);
        /// <inheritdoc cref="OperatorCommandResult_Add(OperatorCommandResult)"/>
        /// <returns>TASK</returns>
        Task OperatorCommandResult_AddAsync(OperatorCommandResult door, CancellationToken ct = default);


        /// <summary>
        /// Delete operator result based on filter ID
        /// </summary>
        /// <param name="result">Command execution result to remove</param>
        void OperatorCommandResult_Delete(OperatorCommandResult result);
        /// <inheritdoc cref="OperatorCommandResult_Delete(OperatorCommandResult)"/>
        /// <returns>TASK</returns>
        Task OperatorCommandResult_DeleteAsync(OperatorCommandResult result, CancellationToken ct = default);

        /// <summary>
        /// Get operator results with command id / objectID filters
        /// </summary>
        /// <param name="OperatorID">Operator identification</param>
        /// <param name="CommandID">Operator command identification</param>
        /// <param name="ObjectID">Acu identification</param>
        /// <param name="ObjectTypeID">ObjectType identification</param>
        /// <returns>Collection of operator results</returns>
        IList<OperatorCommandResult> OperatorCommandResult_GetList(int? OperatorID = null, HardwareCommands? CommandID = null, int? ObjectID = null, ObjectType? ObjectTypeID = null);
        /// <inheritdoc cref="OperatorCommandResult_GetList(int?, HardwareCommands?, int?, ObjectType?)"/>
        /// <returns>TASK</returns>
        Task<IList<OperatorCommandResult>> OperatorCommandResult_GetListAsync(int? OperatorID = null, HardwareCommands? CommandID = null,
            int? ObjectID = null, ObjectType? ObjectTypeID = null, CancellationToken ct = default);
    }
}
