/*
 * Registers the services a MellaTor ExTask needs and builds a provider for it. These are HTTP
 * helpers, the two notification services, server-address helpers, the module itself, a settings
 * helper, the common library registrations and five gRPC clients for the recognition servers. Each
 * gRPC client uses a SocketsHttpHandler that presents the same client certificate, read from an
 * embedded resource. Each client takes its address from configuration, with a built-in fallback.
 * GetServiceProvider is the public entry: it calls the private AddExTask and then builds the
 * provider that ExTask.StartAsync uses.
 */
using Grpc.Net.ClientFactory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using RALNERIX.FaceRecognitionCommon.Cameras;
using RALNERIX.FaceRecognitionCommon.Collections;
using RALNERIX.FaceRecognitionCommon.Faces;
using RALNERIX.FaceRecognitionCommon.Notification;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Ultra.LPRRecognitionCommon.Notification;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.MellaTor.Interfaces;
using GalleLin.ExTasks.MellaTor.Services;
using GalleLin.ExTasks.SoltaVo;
using GalleLin.ExTasks.SoltaVo.Interfaces;
using GalleLin.ExTasks.SoltaVo.Models;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.MellaTor
{
    public static class ServiceConfigurationExtention
    {
        static void AddExTask(this IServiceCollection serviceCollection)
        {
            // Loads the certificate from the embedded cert.client.pfx resource under ExTask's
            // namespace. One certificate instance is captured by all five handler factories and is
            // loaded again on every AddExTask call.
            var sertificate = new X509Certificate2(ResourceHelper.GetResourceAsBytes(typeof(ExTask).Namespace, "cert.client.pfx"), "<client-certificate-password>");

            serviceCollection.AddTransient<IHttpAuthentication, HttpAuthenticationEmpty>();
            serviceCollection.AddTransient<IHttpClient, HttpClientHelper>();

            serviceCollection.AddTransient<IFaceRecognitionNotification, FaceRecognitionNotification>();
            serviceCollection.AddTransient<ILPRNotification, LPRNotification>();

            // Scoped services resolved straight from the root provider, as ExTask does, act as one
            // instance per built provider.
            serviceCollection.AddScoped<IMgiHelper, MgiHelper>();
            serviceCollection.AddScoped<IServerAddress, MgiServerAddress>();

            // The module that ExTask resolves with GetRequiredService.
            serviceCollection.AddScoped<IExTaskModule, MellaTor.Services.MellaTor>();
            serviceCollection.AddSingleton<IModuleSettingHelper, ModuleSettingHelper>();

            // This registration comes from the Dornemex common library and is added before the
            // gRPC clients.
            serviceCollection.AddMgi();

            // Typed client. The address lambda receives the built service provider, so
            // configuration is read there rather than at registration.
            serviceCollection.AddGrpcClient<CollectionService.CollectionServiceClient>((sp, o) =>
            {
                o.Address = Address(sp, "FaceRecognitionServer", "https://vision-a.example:17700");
            }).ConfigurePrimaryHttpMessageHandler(() =>
            {
                // EnableMultipleHttp2Connections lets the handler open more HTTP/2 connections
                // once one reaches its concurrent-stream limit. The client certificate is offered
                // during the TLS handshake.
                return new SocketsHttpHandler
                {
                    EnableMultipleHttp2Connections = true,
                    SslOptions = new SslClientAuthenticationOptions
                    {
                        ClientCertificates = new X509CertificateCollection()
                            {
                                sertificate
                            }
                    },
                };
            });

            serviceCollection.AddGrpcClient<CameraService.CameraServiceClient>((sp, o) =>
            {
                // Uses the same setting key and fallback as the collection client.
                o.Address = Address(sp, "FaceRecognitionServer", "https://vision-a.example:17700");
            }).ConfigurePrimaryHttpMessageHandler(() =>
            {
                return new SocketsHttpHandler
                {
                    EnableMultipleHttp2Connections = true,
                    SslOptions = new SslClientAuthenticationOptions
                    {
                        ClientCertificates = new X509CertificateCollection()
                            {
                                sertificate
                            }
                    },
                };
            });

            serviceCollection.AddGrpcClient<FaceService.FaceServiceClient>((sp, o) =>
            {
                // Uses the same server as the collection and camera clients.
                o.Address = Address(sp, "FaceRecognitionServer", "https://vision-a.example:17700");
            }).ConfigurePrimaryHttpMessageHandler(() =>
                {
                    return new SocketsHttpHandler
                    {
                        EnableMultipleHttp2Connections = true,
                        SslOptions = new SslClientAuthenticationOptions
                        {
                            ClientCertificates = new X509CertificateCollection()
                            {
                                sertificate
                            }
                        },
                    };
                });

            // Named client. Two generated NotificationServiceClient types from different
            // namespaces are registered, and the name "FaceRecognitionNotification" keeps this one
            // apart from the LPR one.
            serviceCollection.AddGrpcClient<RALNERIX.FaceRecognitionCommon.Notification.NotificationService.NotificationServiceClient>("FaceRecognitionNotification", (sp, o) =>
            {
                o.Address = Address(sp, "FaceRecognitionServer", "https://vision-a.example:17700");
            }).ConfigurePrimaryHttpMessageHandler(() =>
            {
                return new SocketsHttpHandler
                {
                    EnableMultipleHttp2Connections = true,
                    SslOptions = new SslClientAuthenticationOptions
                    {
                        ClientCertificates = new X509CertificateCollection()
                            {
                                sertificate
                            }
                    },
                };
            });

            serviceCollection.AddGrpcClient<Ultra.LPRRecognitionCommon.Notification.NotificationService.NotificationServiceClient>("LPRNotification", (sp, o) =>
            {
                // The only client that reads the LPRServer key, and it has its own fallback
                // address.
                o.Address = Address(sp, "LPRServer", "https://vision-b.example:17700");
            }).ConfigurePrimaryHttpMessageHandler(() =>
            {
                return new SocketsHttpHandler
                {
                    EnableMultipleHttp2Connections = true,
                    SslOptions = new SslClientAuthenticationOptions
                    {
                        ClientCertificates = new X509CertificateCollection()
                            {
                                sertificate
                            }
                    },
                };
            });
        }

        /// <summary>
        /// The recognition server's address from the host's settings
        /// (Ultra:ServicesConfiguration:FaceRecognitionServer / LPRServer), else the built-in one.
        /// </summary>
        static Uri Address(IServiceProvider serviceProvider, string name, string defaultAddress)
        {
            // For example, name "LPRServer" reads key "Ultra:ServicesConfiguration:LPRServer". If
            // there is no IConfiguration or no value, the fallback string is used. A malformed
            // value makes the Uri constructor throw UriFormatException.
            return new Uri(serviceProvider.GetService<IConfiguration>()?["Ultra:ServicesConfiguration:" + name] ?? defaultAddress);
        }

        public static IServiceProvider GetServiceProvider(this IServiceCollection serviceCollection)
        {
            // Each call adds every registration again. Calling this twice on one collection leaves
            // duplicates, and single-service resolution then returns the last one.
            serviceCollection.AddExTask();

            // Builds a new provider on every call, so providers from separate calls share no
            // scoped or singleton instances.
            return serviceCollection.BuildServiceProvider();
        }
    }
}
