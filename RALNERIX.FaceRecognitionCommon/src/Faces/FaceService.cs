#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
using grpc = global::Grpc.Core;
using System;
using System.CodeDom.Compiler;
namespace RALNERIX.FaceRecognitionCommon.Faces {

  public static class FaceService
  {
    static readonly string __ServiceName = "FaceRecognitionGrpc.FaceService";

    /// <summary>Serializer for FaceRecognitionGrpc_GetListModel.</summary>
    [GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<RALNERIX.FaceRecognitionCommon.Faces.GetListModel> __Marshaller_FaceRecognitionGrpc_GetListModel = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, RALNERIX.FaceRecognitionCommon.Faces.GetListModel.Parser));

    /// <summary>Serializer for FaceRecognitionGrpc_GetListResponse.</summary>
    [GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<RALNERIX.FaceRecognitionCommon.Faces.GetListResponse> __Marshaller_FaceRecognitionGrpc_GetListResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, RALNERIX.FaceRecognitionCommon.Faces.GetListResponse.Parser));

    /// <summary>Serializer for FaceRecognitionGrpc_GetCardholdersResponse.</summary>
    [GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<RALNERIX.FaceRecognitionCommon.Faces.GetCardholdersResponse> __Marshaller_FaceRecognitionGrpc_GetCardholdersResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, RALNERIX.FaceRecognitionCommon.Faces.GetCardholdersResponse.Parser));

    /// <summary>Serializer for FaceRecognitionGrpc_CreateFaceModel.</summary>
    [GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<RALNERIX.FaceRecognitionCommon.Faces.CreateFaceModel> __Marshaller_FaceRecognitionGrpc_CreateFaceModel = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, RALNERIX.FaceRecognitionCommon.Faces.CreateFaceModel.Parser));

    /// <summary>Serializer for FaceRecognitionGrpc_StringResponse.</summary>
    [GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<RALNERIX.FaceRecognitionCommon.Faces.StringResponse> __Marshaller_FaceRecognitionGrpc_StringResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, RALNERIX.FaceRecognitionCommon.Faces.StringResponse.Parser));

    /// <summary>Serializer for FaceRecognitionGrpc_DeleteFaceModel.</summary>
    [GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<RALNERIX.FaceRecognitionCommon.Faces.DeleteFaceModel> __Marshaller_FaceRecognitionGrpc_DeleteFaceModel = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, RALNERIX.FaceRecognitionCommon.Faces.DeleteFaceModel.Parser));

    /// <summary>Serializer for FaceRecognitionGrpc_DeleteLostFaceModel.</summary>
    [GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<RALNERIX.FaceRecognitionCommon.Faces.DeleteLostFaceModel> __Marshaller_FaceRecognitionGrpc_DeleteLostFaceModel = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, RALNERIX.FaceRecognitionCommon.Faces.DeleteLostFaceModel.Parser));

    [GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<RALNERIX.FaceRecognitionCommon.Faces.GetListModel, RALNERIX.FaceRecognitionCommon.Faces.GetListResponse> __Method_GetList = new grpc::Method<RALNERIX.FaceRecognitionCommon.Faces.GetListModel, RALNERIX.FaceRecognitionCommon.Faces.GetListResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetList",
        __Marshaller_FaceRecognitionGrpc_GetListModel,
        __Marshaller_FaceRecognitionGrpc_GetListResponse);

    [GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<RALNERIX.FaceRecognitionCommon.Faces.GetListModel, RALNERIX.FaceRecognitionCommon.Faces.GetCardholdersResponse> __Method_GetCardholders = new grpc::Method<RALNERIX.FaceRecognitionCommon.Faces.GetListModel, RALNERIX.FaceRecognitionCommon.Faces.GetCardholdersResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetCardholders",
        __Marshaller_FaceRecognitionGrpc_GetListModel,
        __Marshaller_FaceRecognitionGrpc_GetCardholdersResponse);

    [GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<RALNERIX.FaceRecognitionCommon.Faces.CreateFaceModel, RALNERIX.FaceRecognitionCommon.Faces.StringResponse> __Method_Create = new grpc::Method<RALNERIX.FaceRecognitionCommon.Faces.CreateFaceModel, RALNERIX.FaceRecognitionCommon.Faces.StringResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Create",
        __Marshaller_FaceRecognitionGrpc_CreateFaceModel,
        __Marshaller_FaceRecognitionGrpc_StringResponse);

    [GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<RALNERIX.FaceRecognitionCommon.Faces.DeleteFaceModel, RALNERIX.FaceRecognitionCommon.Faces.StringResponse> __Method_Delete = new grpc::Method<RALNERIX.FaceRecognitionCommon.Faces.DeleteFaceModel, RALNERIX.FaceRecognitionCommon.Faces.StringResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Delete",
        __Marshaller_FaceRecognitionGrpc_DeleteFaceModel,
        __Marshaller_FaceRecognitionGrpc_StringResponse);

    [GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<RALNERIX.FaceRecognitionCommon.Faces.DeleteLostFaceModel, RALNERIX.FaceRecognitionCommon.Faces.StringResponse> __Method_DeleteLost = new grpc::Method<RALNERIX.FaceRecognitionCommon.Faces.DeleteLostFaceModel, RALNERIX.FaceRecognitionCommon.Faces.StringResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "DeleteLost",
        __Marshaller_FaceRecognitionGrpc_DeleteLostFaceModel,
        __Marshaller_FaceRecognitionGrpc_StringResponse);

    /// <summary>Service descriptor</summary>
    public static pbr::ServiceDescriptor Descriptor {
      get { return global::RALNERIX.FaceRecognitionCommon.Faces.FaceReflection.Descriptor.Services[0]; }
    }

    /// <summary>Base class for server-side implementations of FaceService</summary>
    [grpc::BindServiceMethod(typeof(FaceService), "BindService")]
    public abstract class FaceServiceBase
    {
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::RALNERIX.FaceRecognitionCommon.Faces.GetListResponse> GetList(global::RALNERIX.FaceRecognitionCommon.Faces.GetListModel request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::RALNERIX.FaceRecognitionCommon.Faces.GetCardholdersResponse> GetCardholders(global::RALNERIX.FaceRecognitionCommon.Faces.GetListModel request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse> Create(global::RALNERIX.FaceRecognitionCommon.Faces.CreateFaceModel request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse> Delete(global::RALNERIX.FaceRecognitionCommon.Faces.DeleteFaceModel request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse> DeleteLost(global::RALNERIX.FaceRecognitionCommon.Faces.DeleteLostFaceModel request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for FaceService</summary>
    public class FaceServiceClient : grpc::ClientBase<FaceServiceClient>
    {
      /// <summary>Creates a new client for FaceService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      [GeneratedCode("grpc_csharp_plugin", null)]
      public FaceServiceClient(grpc::ChannelBase channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for FaceService that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      [GeneratedCode("grpc_csharp_plugin", null)]
      public FaceServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      [GeneratedCode("grpc_csharp_plugin", null)]
      protected FaceServiceClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      [GeneratedCode("grpc_csharp_plugin", null)]
      protected FaceServiceClient(grpc::ClientBase.ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::RALNERIX.FaceRecognitionCommon.Faces.GetListResponse GetList(global::RALNERIX.FaceRecognitionCommon.Faces.GetListModel request, grpc::Metadata headers = null, DateTime? deadline = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetList(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::RALNERIX.FaceRecognitionCommon.Faces.GetListResponse GetList(global::RALNERIX.FaceRecognitionCommon.Faces.GetListModel request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetList, null, options, request);
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RALNERIX.FaceRecognitionCommon.Faces.GetListResponse> GetListAsync(global::RALNERIX.FaceRecognitionCommon.Faces.GetListModel request, grpc::Metadata headers = null, DateTime? deadline = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetListAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RALNERIX.FaceRecognitionCommon.Faces.GetListResponse> GetListAsync(global::RALNERIX.FaceRecognitionCommon.Faces.GetListModel request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetList, null, options, request);
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::RALNERIX.FaceRecognitionCommon.Faces.GetCardholdersResponse GetCardholders(global::RALNERIX.FaceRecognitionCommon.Faces.GetListModel request, grpc::Metadata headers = null, DateTime? deadline = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetCardholders(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::RALNERIX.FaceRecognitionCommon.Faces.GetCardholdersResponse GetCardholders(global::RALNERIX.FaceRecognitionCommon.Faces.GetListModel request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetCardholders, null, options, request);
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RALNERIX.FaceRecognitionCommon.Faces.GetCardholdersResponse> GetCardholdersAsync(global::RALNERIX.FaceRecognitionCommon.Faces.GetListModel request, grpc::Metadata headers = null, DateTime? deadline = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetCardholdersAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RALNERIX.FaceRecognitionCommon.Faces.GetCardholdersResponse> GetCardholdersAsync(global::RALNERIX.FaceRecognitionCommon.Faces.GetListModel request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetCardholders, null, options, request);
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse Create(global::RALNERIX.FaceRecognitionCommon.Faces.CreateFaceModel request, grpc::Metadata headers = null, DateTime? deadline = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return Create(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse Create(global::RALNERIX.FaceRecognitionCommon.Faces.CreateFaceModel request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_Create, null, options, request);
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse> CreateAsync(global::RALNERIX.FaceRecognitionCommon.Faces.CreateFaceModel request, grpc::Metadata headers = null, DateTime? deadline = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return CreateAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse> CreateAsync(global::RALNERIX.FaceRecognitionCommon.Faces.CreateFaceModel request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_Create, null, options, request);
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse Delete(global::RALNERIX.FaceRecognitionCommon.Faces.DeleteFaceModel request, grpc::Metadata headers = null, DateTime? deadline = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return Delete(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse Delete(global::RALNERIX.FaceRecognitionCommon.Faces.DeleteFaceModel request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_Delete, null, options, request);
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse> DeleteAsync(global::RALNERIX.FaceRecognitionCommon.Faces.DeleteFaceModel request, grpc::Metadata headers = null, DateTime? deadline = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return DeleteAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse> DeleteAsync(global::RALNERIX.FaceRecognitionCommon.Faces.DeleteFaceModel request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_Delete, null, options, request);
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse DeleteLost(global::RALNERIX.FaceRecognitionCommon.Faces.DeleteLostFaceModel request, grpc::Metadata headers = null, DateTime? deadline = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return DeleteLost(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse DeleteLost(global::RALNERIX.FaceRecognitionCommon.Faces.DeleteLostFaceModel request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_DeleteLost, null, options, request);
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse> DeleteLostAsync(global::RALNERIX.FaceRecognitionCommon.Faces.DeleteLostFaceModel request, grpc::Metadata headers = null, DateTime? deadline = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return DeleteLostAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse> DeleteLostAsync(global::RALNERIX.FaceRecognitionCommon.Faces.DeleteLostFaceModel request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_DeleteLost, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      [GeneratedCode("grpc_csharp_plugin", null)]
      protected override FaceServiceClient NewInstance(grpc::ClientBase.ClientBaseConfiguration configuration)
      {
        return new FaceServiceClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    [GeneratedCode("grpc_csharp_plugin", null)]
    public static grpc::ServerServiceDefinition BindService(FaceServiceBase serviceImpl)
    {
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_GetList, serviceImpl.GetList)
          .AddMethod(__Method_GetCardholders, serviceImpl.GetCardholders)
          .AddMethod(__Method_Create, serviceImpl.Create)
          .AddMethod(__Method_Delete, serviceImpl.Delete)
          .AddMethod(__Method_DeleteLost, serviceImpl.DeleteLost).Build();
    }

    /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.</summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    [GeneratedCode("grpc_csharp_plugin", null)]
    public static void BindService(grpc::ServiceBinderBase serviceBinder, FaceServiceBase serviceImpl)
    {
      serviceBinder.AddMethod(__Method_GetList, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::RALNERIX.FaceRecognitionCommon.Faces.GetListModel, global::RALNERIX.FaceRecognitionCommon.Faces.GetListResponse>(serviceImpl.GetList));
      serviceBinder.AddMethod(__Method_GetCardholders, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::RALNERIX.FaceRecognitionCommon.Faces.GetListModel, global::RALNERIX.FaceRecognitionCommon.Faces.GetCardholdersResponse>(serviceImpl.GetCardholders));
      serviceBinder.AddMethod(__Method_Create, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::RALNERIX.FaceRecognitionCommon.Faces.CreateFaceModel, global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse>(serviceImpl.Create));
      serviceBinder.AddMethod(__Method_Delete, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::RALNERIX.FaceRecognitionCommon.Faces.DeleteFaceModel, global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse>(serviceImpl.Delete));
      serviceBinder.AddMethod(__Method_DeleteLost, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::RALNERIX.FaceRecognitionCommon.Faces.DeleteLostFaceModel, global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse>(serviceImpl.DeleteLost));
    }

    #region Marshaller Helpers
    /// <summary>
    /// Serialize the given message and complete the request context.
    /// </summary>
    [GeneratedCode("grpc_csharp_plugin", null)]
    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
      // Fast path for buffer messages
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        context.SetPayloadLength(message.CalculateSize());
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        context.Complete();
        return;
      }

      // Fallback path
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    /// <summary>
    /// Deserialize bytes into a message.
    /// </summary>
    [GeneratedCode("grpc_csharp_plugin", null)]
    static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, pb::MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
    {
      if (__Helper_MessageCache<T>.IsBufferMessage)
      {
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }

      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    /// <summary>
    /// A class for storing a static field per type.
    /// More efficient than a dictionary keyed off the type name.
    /// </summary>
    [GeneratedCode("grpc_csharp_plugin", null)]
    static class __Helper_MessageCache<T>
    {
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    #endregion

  }
}
#endregion Designer generated code
