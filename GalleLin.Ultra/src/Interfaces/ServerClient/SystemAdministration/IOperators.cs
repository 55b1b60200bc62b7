/*
 * Asynchronous contract for operators: logging in through Login or LoginSso, logging off by
 * session ID, and changing passwords and reading the password policy. It also covers the TFA
 * verification and QR code calls and listing, adding, updating and deleting operator records.
 */
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Collections.Generic;



namespace GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration
{
    public interface IOperators
    {
        /// <summary>
        /// Login and LoginSso both return LoginInformation, so code after either login path can
        /// handle the result the same way.
        /// </summary>
        Task<LoginInformation> Login(OperatorLogin data, CancellationToken token = default);

        Task LogOff(string SessionID, CancellationToken token = default);

        Task ChangePassword(ChangePasswordParams data, CancellationToken token = default);

        Task<OperatorPasswordPolicy> OperatorPasswordPolicy_Get(CancellationToken token = default);

        Task <bool> TFA_Verify(string VerificationToken, CancellationToken token = default);

        Task<byte[]> Get_TFA_QrCode(CancellationToken token = default);

        Task<IEnumerable<Operator>> GetList(CancellationToken token = default);

        /// <summary>
        /// Returns the full Operator rather than an int.
        /// </summary>
        Task<Operator> Add(Operator oper, CancellationToken token = default);

        Task Update(Operator oper, CancellationToken token = default);

        Task Delete(int ID, CancellationToken token = default);

        Task ClearToken(int OperatorID, CancellationToken token = default);

        Task OperatorStartUpgarde(CancellationToken token = default);

        /// <summary>
        /// Produces a string from a Company object; LoginSso is a separate call that takes a string
        /// Token.
        /// </summary>
        Task<string> GetUrlSso(Company data, CancellationToken token = default);

        Task<LoginInformation> LoginSso(string Token, CancellationToken token = default);
    }


}
