/*
 * These tests check what crosses the services' gRPC calls, in two halves. The mapping tests take
 * domain objects to their gRPC messages through the controller-manager AutoMapper profile and back
 * again, then compare the round-tripped values with the originals. The error tests run a throwing
 * handler through ErrorHandlingInterceptor and capture the RpcException it raises. They then give
 * that exception to ExceptionHandler.TryGetException, as a client would, and check which status
 * code, exception type, message and visibility flag come out.
 */
using System;
using System.Threading.Tasks;
using AutoMapper;
using GalleLin.Common;
using GalleLin.GrpcCommon;
using GalleLin.GrpcCommonControllerManager;
using Grpc.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;
using GrpcCommandMessage = GalleLin.Grpc.ControllerManager.CommandMessage;
using GrpcComponentVersion = GalleLin.Grpc.ControllerManager.ComponentVersion;

namespace GalleLin.Tests.Grpc
{
    /// <summary>
    /// What crosses the services' gRPC calls: the controller-manager profile's conversions, and a
    /// service's exception as the interceptor answers it and the client reads it back.
    /// </summary>
    public class GrpcContractTests
    {
        /// <summary>
        /// Each call builds a fresh container, with the profile's assembly scanned by
        /// AddAutoMapper, so no mapper state is shared between tests.
        /// </summary>
        private static IMapper Mapper()
        {
            var services = new ServiceCollection();
            services.AddLogging();
            services.AddAutoMapper(typeof(ControllerManagerAutomapperProfile));
            return services.BuildServiceProvider().GetRequiredService<IMapper>();
        }

        [Fact]
        public void A_command_keeps_its_fields_and_typed_additional_parameters_through_the_message()
        {
            var mapper = Mapper();
            var command = new CommandMessage
            {
                CompanyID = 3,
                CommandID = HardwareCommands.Door_Unlock,
                ObjectID = 7,
                ObjectType = ObjectType.DCDDoor,
                Time = new DateTime(2026, 5, 4, 3, 2, 1, DateTimeKind.Local),
            };
            // One int value and one string value are stored so the test can check that each keeps
            // its type, not just its text.
            command.AdditionalParameters[CommandMessage.AdditionalParametersEnum.CardholderID] = 42;
            command.AdditionalParameters[CommandMessage.AdditionalParametersEnum.Pin] = "1234";

            var message = mapper.Map<GrpcCommandMessage>(command);
            var back = mapper.Map<CommandMessage>(message);

            // The gRPC message holds the command as the enum's integer value, and the reverse
            // mapping turns it back into the enum.
            Assert.Equal((int)HardwareCommands.Door_Unlock, message.CommandID);
            Assert.Equal(HardwareCommands.Door_Unlock, back.CommandID);
            Assert.Equal(ObjectType.DCDDoor, back.ObjectType);
            // DateTime equality compares ticks and ignores Kind, so this checks the clock value
            // but not that the value stays Local.
            Assert.Equal(command.Time, back.Time);
            // The expected value is a boxed int, so a value that came back as a string or a long
            // would not be equal.
            Assert.Equal(42, back.AdditionalParameters[CommandMessage.AdditionalParametersEnum.CardholderID]);
            Assert.Equal("1234", back.AdditionalParameters[CommandMessage.AdditionalParametersEnum.Pin]);
        }

        [Fact]
        public void A_component_version_comes_back_with_its_category_and_version()
        {
            var mapper = Mapper();
            var version = new ComponentVersion(ComponentCategories.Communicators) { ProductName = "DCD", ProductVersion = new Version(1, 2, 3, 4) };

            var back = mapper.Map<ComponentVersion>(mapper.Map<GrpcComponentVersion>(version));

            Assert.Equal(ComponentCategories.Communicators, back.Category);
            Assert.Equal("DCD", back.ProductName);
            Assert.Equal(new Version(1, 2, 3, 4), back.ProductVersion);
        }

        /// <summary>
        /// This stub gives fixed values for every abstract member, so the interceptor can run
        /// without a real server; asking it for a propagation token throws.
        /// </summary>
        private class CallContext : ServerCallContext
        {
            protected override string MethodCore => "/GalleLin.Grpc.ControllerManager.ControllerManager/SendCommandMessage";
            protected override string HostCore => "localhost";
            protected override string PeerCore => "ipv4:127.0.0.1:1";
            protected override DateTime DeadlineCore => DateTime.MaxValue;
            protected override Metadata RequestHeadersCore => new Metadata();
            protected override System.Threading.CancellationToken CancellationTokenCore => default;
            protected override Metadata ResponseTrailersCore => new Metadata();
            protected override Status StatusCore { get; set; }
            protected override WriteOptions WriteOptionsCore { get; set; }
            protected override AuthContext AuthContextCore => null!;
            protected override ContextPropagationToken CreatePropagationTokenCore(ContextPropagationOptions options) => throw new NotSupportedException();
            protected override Task WriteResponseHeadersAsyncCore(Metadata responseHeaders) => Task.CompletedTask;
        }

        /// <summary>
        /// ThrowsAsync needs exactly an RpcException, so the test fails if the interceptor lets the
        /// original exception through or returns normally.
        /// </summary>
        private static async Task<RpcException> Answer(Exception thrown)
        {
            var interceptor = new ErrorHandlingInterceptor(new LoggerAdapter<ErrorHandlingInterceptor>(NullLogger<ErrorHandlingInterceptor>.Instance));
            return await Assert.ThrowsAsync<RpcException>(() => interceptor.UnaryServerHandler<string, string>(
                "request", new CallContext(), (request, context) => throw thrown));
        }

        [Fact]
        public async Task A_service_ExecutionException_reaches_the_client_as_it_was_thrown()
        {
            var rpc = await Answer(new ExecutionException("Door is offline", isVisibleToUser: true));

            // An ExecutionException is answered with the Aborted status, and the client rebuilds
            // it with the same message and the same visibility flag.
            Assert.Equal(StatusCode.Aborted, rpc.StatusCode);
            var back = Assert.IsType<ExecutionException>(ExceptionHandler.TryGetException(rpc, "Controller Manager"));
            Assert.Equal("Door is offline", back.Message);
            Assert.True(back.IsVisibleToUser);
        }

        [Fact]
        public async Task Any_other_service_error_is_an_internal_status_named_after_the_service_on_the_client()
        {
            var rpc = await Answer(new InvalidOperationException("boom"));

            // Any other exception becomes Internal. On the client side its message gets the
            // service name passed to TryGetException as a prefix, for example "boom" becomes
            // "Controller Manager: boom", and the result is marked as not visible to the user.
            Assert.Equal(StatusCode.Internal, rpc.StatusCode);
            var back = Assert.IsType<ExecutionException>(ExceptionHandler.TryGetException(rpc, "Controller Manager"));
            Assert.Equal("Controller Manager: boom", back.Message);
            Assert.False(back.IsVisibleToUser);
        }
    }
}
