using Grpc.Net.ClientFactory;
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
    /// <summary>
    /// Registers the services and remote gRPC clients this task needs.
    /// </summary>
    public static class ServiceConfigurationExtention
    {
        static void AddExTask(this IServiceCollection serviceCollection)
        {
            // The client certificate is loaded once from an embedded resource and shared by every
            // handler below. Failing to read or decrypt it throws while the service provider is
            // being set up.
            var sertificate = new X509Certificate2(ResourceHelper.GetResourceAsBytes(typeof(ExTask).Namespace, "cert.client.pfx"), "<client-certificate-password>");

            serviceCollection.AddTransient<IHttpAuthentication, HttpAuthenticationEmpty>();
            serviceCollection.AddTransient<IHttpClient, HttpClientHelper>();

            serviceCollection.AddTransient<IFaceRecognitionNotification, FaceRecognitionNotification>();
            serviceCollection.AddTransient<ILPRNotification, LPRNotification>();

            // The two scoped registrations are resolved from the root provider, so they act as
            // single instances.
            serviceCollection.AddScoped<IMgiHelper, MgiHelper>();
            serviceCollection.AddScoped<IServerAddress, MgiServerAddress>();

            serviceCollection.AddScoped<IExTaskModule, MellaTor.Services.MellaTor>();
            serviceCollection.AddSingleton<IModuleSettingHelper, ModuleSettingHelper>();

            // This registration comes from the Dornemex common library and is added before the
            // gRPC clients.
            serviceCollection.AddMgi();

            serviceCollection.AddGrpcClient<CollectionService.CollectionServiceClient>(o =>
            {
                o.Address = new Uri("https://vision-a.example:17700");
            }).ConfigurePrimaryHttpMessageHandler(() =>
            {
                // Each client gets its own handler, and all of them present the same client
                // certificate for mutual TLS. Multiple HTTP/2 connections let calls continue past
                // the per-connection stream limit.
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

            serviceCollection.AddGrpcClient<CameraService.CameraServiceClient>(o =>
            {
                o.Address = new Uri("https://vision-a.example:17700");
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

            serviceCollection.AddGrpcClient<FaceService.FaceServiceClient>(o =>
            {
                o.Address = new Uri("https://vision-a.example:17700");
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

            // A named client, because both notification services generate a class called
            // NotificationServiceClient. The name must match the one the consumer asks the client
            // factory for.
            serviceCollection.AddGrpcClient<RALNERIX.FaceRecognitionCommon.Notification.NotificationService.NotificationServiceClient>("FaceRecognitionNotification", o =>
            {
                o.Address = new Uri("https://vision-a.example:17700");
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

            // Licence-plate notifications go to a different host from all of the face services
            // above.
            serviceCollection.AddGrpcClient<Ultra.LPRRecognitionCommon.Notification.NotificationService.NotificationServiceClient>("LPRNotification", o =>
            {
                o.Address = new Uri("https://vision-b.example:17700");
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
        /// Not idempotent: calling it twice on the same collection registers everything again, and
        /// adding gRPC clients with the same name twice stacks their configuration actions.
        /// </summary>
        public static IServiceProvider GetServiceProvider(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddExTask();

            return serviceCollection.BuildServiceProvider();
        }
    }
}
