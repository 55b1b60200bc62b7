/*
 * Builds a WCF client of type T over WSHttpBinding, either with no security or with transport
 * security, and loads the X.509 certificates the secured channel uses. Subclasses build the client
 * through Create and expose its credentials through GetClientCredentials. Open passes to OpenSSL
 * when encryption is requested, and both paths store the new client in _client. _InitCertificate
 * fills the two certificate fields, so it must run before OpenSSL if a client certificate is to be
 * attached.
 */
using System.ServiceModel;
using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;

namespace GalleLin.AssaAbloyWrapper
{
    public class Wrapper<T>
    {
        /// <summary>
        /// Holds the client last built by Open or OpenSSL, and stays default until one of them
        /// runs.
        /// </summary>
        protected T _client;

        protected X509Certificate2 clientSertificate;
        protected X509Certificate2 serviceSertificate;

        /// <summary>
        /// The base version returns default, so subclasses override it to build the actual client
        /// from the binding and address.
        /// </summary>
        protected virtual T Create(WSHttpBinding binding, EndpointAddress address)
        {
            return default;
        }

        /// <summary>
        /// The base version returns null, so OpenSSL needs an override that returns the credentials
        /// of the client now held in _client.
        /// </summary>
        protected virtual System.ServiceModel.Description.ClientCredentials GetClientCredentials()
        {
            return null;
        }

        protected void Open(string url, bool useEncryption)
        {
            if (useEncryption)
            {
                OpenSSL(url);
                return;
            }
            // The limits of 2147483647 equal int.MaxValue and lift the default caps on message
            // size, string length and array length.
            var binding = new WSHttpBinding(SecurityMode.None)
            {
                MaxBufferPoolSize = 2147483647,
                MaxReceivedMessageSize = 2147483647,
                ReaderQuotas = { MaxStringContentLength = int.MaxValue, MaxArrayLength = int.MaxValue }
            };

            var endpoint = new EndpointAddress(new Uri(url));


            _client = Create(binding, endpoint);
        }

        class MyX509Validator : X509CertificateValidator
        {
            public override void Validate(X509Certificate2 certificate)
            {
            }
        }

        protected void OpenSSL(string url)
        {
            url = url.Replace("http://", "https://");
            var binding = new WSHttpBinding(SecurityMode.Transport)
            {
                MaxBufferPoolSize = 2147483647,
                MaxReceivedMessageSize = 2147483647,
                ReaderQuotas = { MaxStringContentLength = int.MaxValue, MaxArrayLength = int.MaxValue }
            };

            // The binding asks for certificate authentication only when a client certificate has
            // been loaded.
            if (clientSertificate != null)
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;

            var endpoint = new EndpointAddress(new Uri(url));

            _client = Create(binding, endpoint);
            // These settings must come after Create, because the credentials belong to the client
            // that was just built.
            if (clientSertificate != null)
                GetClientCredentials().ClientCertificate.Certificate = clientSertificate;
            GetClientCredentials().ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.Custom;
            GetClientCredentials().ServiceCertificate.Authentication.CustomCertificateValidator = new MyX509Validator();
            GetClientCredentials().ServiceCertificate.Authentication.RevocationMode = X509RevocationMode.NoCheck;
        }

        protected void _InitCertificate()
        {
            // Opens the LocalMachine personal store, and OpenExistingOnly makes Open fail if that
            // store does not exist.
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.OpenExistingOnly);
            // If several certificates share a friendly name, the last match in the store wins.
            foreach (X509Certificate2 certificate in store.Certificates)
            {
                if (certificate.FriendlyName == "dsrservicekey")
                    serviceSertificate = certificate;

                if (certificate.FriendlyName == "dsrclientkey")
                    clientSertificate = certificate;
            }
            store.Close();

            // The service certificate is looked for in three places in turn: the store, then this
            // relative file path, then the embedded resource.
            if (serviceSertificate == null && File.Exists("certificates/dsrlock.cer"))
                serviceSertificate = new X509Certificate2("certificates/dsrlock.cer");


            if (serviceSertificate == null)
            {
                using (var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("AssaAbloyWrapper.certificates.DsrService.p12"))
                {
                    var bytes = new byte[stream.Length];
                    stream.Read(bytes, 0, bytes.Length);

                    serviceSertificate = new X509Certificate2(bytes, "<p12-password>");
                }
            }


            // The client certificate is looked for in only two places: the store, then the
            // embedded resource.
            if (clientSertificate == null)
            {
                using (var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("AssaAbloyWrapper.certificates.DsrClient.p12"))
                {
                    var bytes = new byte[stream.Length];
                    stream.Read(bytes, 0, bytes.Length);

                    clientSertificate = new X509Certificate2(bytes, "<p12-password>");
                }
            }
        }
    }
}
