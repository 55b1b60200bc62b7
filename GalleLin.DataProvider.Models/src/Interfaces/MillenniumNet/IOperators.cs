using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Define methods needed to handle operators
    /// </summary>
    public interface IOperators
    {
        /// <summary>
        /// Add submitted operator, if the login already exists method returns null
        /// </summary>
        /// <param name="oper">Operator to save</param>
        /// <returns>Saved operator</returns>
        Operator? Operators_Add(Operator oper);
        /// <inheritdoc cref="Operators_Add(Operator)"/>
        /// <returns>TASK</returns>
        Task<Operator?> Operators_AddAsync(Operator oper, CancellationToken ct = default);


        /// <summary>
        /// Delete Operator based on its ID, Also deletes all used operator tenants and tenant profiles for that operator
        /// </summary>
        /// <param name="ID">Operator identification</param>
        void Operators_Delete(int ID);
        /// <inheritdoc cref="Operators_Delete"/>
        /// <returns>TASK</returns>
        Task Operators_DeleteAsync(int ID, CancellationToken ct = default);


        /// <summary>
        /// Get Operators
        /// </summary>
        /// <param name="ID">Operator identification</param>
        /// <param name="OperatorID">Operator identification</param>
        /// <returns>Collection of operators</returns>
        IList<Operator> Operators_GetList(int? ID = null, int? OperatorID = null);
        /// <inheritdoc cref="Operators_GetList"/>
        /// <returns>TASK</returns>
        Task<IList<Operator>> Operators_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default);


        /// <summary>
        /// Update selected Operator
        /// </summary>
        /// <param name="oper">Operator to save</param>
        void Operators_Update(Operator oper);
        /// <inheritdoc cref="Operators_Update"/>
        /// <returns>TASK</returns>
        Task Operators_UpdateAsync(Operator oper, CancellationToken ct = default);


        /// <summary>
        /// Validate that operator login is not already used
        /// </summary>
        /// <param name="Name">Operator login to validate</param>
        /// <param name="ID">Operator identification</param>
        /// <returns><see langword="True"/> if name is valid, otherwise <see langword="false"/></returns>
        bool Operators_ValidateName(string Name, int? ID = null);
        /// <inheritdoc cref="Operators_ValidateName"/>
        /// <returns>TASK</returns>
        Task<bool> Operators_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);


        /// <summary>
        /// Change password for submitted operator
        /// </summary>
        /// <param name="ID">Operator identification</param>
        /// <param name="OldPassword">Operator old password</param>
        /// <param name="Password">Operator new password</param>
        void Operators_ChangePassword(int ID, string OldPassword, string Password);
        /// <inheritdoc cref="Operators_ChangePassword"/>
        /// <returns>TASK</returns>
        Task Operators_ChangePasswordAsync(int ID, string OldPassword, string Password, CancellationToken ct = default);


        /// <summary>
        /// Authenticate requesting operator
        /// </summary>
        /// <param name="Login">Operator login</param>
        /// <param name="Password">Operator password</param>
        /// <returns><see langword="null"/> if login/password pair does not match, otherwise returns <see cref="Operator"/></returns>
        Operator? Operators_Authenticate(string Login, string Password);
        /// <inheritdoc cref="Operators_Authenticate"/>
        /// <returns>TASK</returns>
        Task<Operator?> Operators_AuthenticateAsync(string Login, string Password, CancellationToken ct = default);


        /// <summary>
        /// Clear TFA secret for submitted operator
        /// </summary>
        /// <param name="ID">Operator identification</param>
        void Operators_ClearTFA_Secret(int ID);
        /// <inheritdoc cref="Operators_ClearTFA_Secret"/>
        /// <returns>TASK</returns>
        Task Operators_ClearTFA_SecretAsync(int ID, CancellationToken ct = default);


        /// <summary>
        /// Set TFA for all operators, not for self
        /// </summary>
        void Operators_SetTFA_ForAll();
        /// <inheritdoc cref="Operators_SetTFA_ForAll"/>
        /// <returns>TASK</returns>
        Task Operators_SetTFA_ForAllAsync(CancellationToken ct = default);
    }
}
