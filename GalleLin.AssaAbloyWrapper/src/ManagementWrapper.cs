/*
 * Wraps the generated ManagementInterfaceClient for the DSR management service, passing each call
 * straight through. The calls list, add, confirm, enable, disable, clear and remove access points,
 * read version and type information, and register or unregister a callback URL. It follows the
 * same Wrapper pattern as the access-control wrapper, with Open handed to the base and a null-safe
 * Close.
 */
using System.Net.Http.Headers;
using GalleLin.AssaAbloyWrapper.Management;

namespace GalleLin.AssaAbloyWrapper
{
    public class ManagementWrapper : Wrapper<ManagementInterfaceClient>
    {
        protected override ManagementInterfaceClient Create(System.ServiceModel.WSHttpBinding binding, System.ServiceModel.EndpointAddress address)
        {
            return new ManagementInterfaceClient(binding, address);
        }

        protected override System.ServiceModel.Description.ClientCredentials GetClientCredentials()
        {
            return _client.ClientCredentials;
        }

        /// <summary>
        /// Forwards url and the encryption flag to the base Open; the calls below use _client
        /// without any null check, unlike Close.
        /// </summary>
        public void Open(string url, bool useEncryption)
        {
            base.Open(url, useEncryption);
        }

        /// <summary>
        /// Null-conditional, so closing a wrapper that never got a client does nothing.
        /// </summary>
        public void Close()
        {
            _client?.Close();
        }

        public versionInfo getVersionInfo()
        {
            return _client.getVersionInfo();
        }

        /// <summary>
        /// Array results here are returned exactly as the client gives them, without the
        /// access-control wrapper's null-to-empty mapping, so an empty answer may arrive as null.
        /// </summary>
        public AccessPoint[] listAllAccessPoints()
        {
            return _client.listAllAccessPoints();
        }

        public string addAndConfirmAccessPoint(string doorTypeId, string serialNumber)
        {
            return _client.addAndConfirmAccessPoint(doorTypeId, serialNumber);
        }

        public AccessPointType[] getAccessPointTypes()
        {
            return _client.getAccessPointTypes();
        }

        public CredentialFormat[] getSupportedCredentialFormats(string type)
        {
            return _client.getSupportedCredentialFormats(type);
        }

        /// <summary>
        /// The URL is sent unchanged; nothing here checks that anything is listening at it.
        /// </summary>
        public void registerCallback(string callbackURL)
        {
            _client.registerCallback(callbackURL);
        }

        public void unRegisterCallback(string callbackURL)
        {
            _client.unRegisterCallback(callbackURL);
        }

        public void removeAccessPoint(string accessPointId)
        {
            _client.removeAccessPoint(accessPointId);
        }

        public void confirmAccessPoint(string accessPointId, bool confirmed)
        {
            _client.confirmAccessPoint(accessPointId, confirmed);
        }

        public void setAccessPointEndpointParams(string accessPointId, EndpointParam endpointParam)
        {
            _client.setAccessPointEndpointParams(accessPointId, endpointParam);
        }

        public void enableAccessPoint(string accessPointId)
        {
            _client.enableAccessPoint(accessPointId);
        }

        public void disableAccessPoint(string accessPointId)
        {
            _client.disableAccessPoint(accessPointId);
        }

        public void clearAccessPoint(string accessPointId)
        {
            _client.clearAccessPoint(accessPointId);
        }
    }
}
