/*
 * Builds, once, the Protobuf file descriptor for the ControllerManager messages and exposes it
 * through a static property. The static constructor turns a base64 text of the serialized
 * descriptor into bytes. It then hands those bytes to the Protobuf runtime together with the
 * descriptors of the Empty and Timestamp well-known types it depends on, and a table linking each
 * message to its CLR type, parser and property names. Message classes can then read field metadata
 * through Descriptor.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace GalleLin.Grpc.ControllerManager {

  /// <summary>Holder for reflection information generated from ControllerManager.proto</summary>
  public static class ControllerManagerReflection {

    #region Descriptor
    /// <summary>File descriptor for ControllerManager.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The runtime runs the static constructor before the first access to any static member, so
      // this getter never returns the field before it is built.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only by the static constructor and never changed afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before first use of the class. If anything here throws, the type stays unusable
    /// for the rest of the process, and every later access raises TypeInitializationException.
    /// </summary>
    static ControllerManagerReflection() {
      // The descriptor bytes are stored as base64 chunks joined in order by string.Concat.
      // Editing, dropping or reordering any chunk changes the decoded bytes and therefore the
      // descriptor parsed from them.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChdDb250cm9sbGVyTWFuYWdlci5wcm90bxIRQ29udHJvbGxlck1hbmFnZXIa",
            "G2dvb2dsZS9wcm90b2J1Zi9lbXB0eS5wcm90bxofZ29vZ2xlL3Byb3RvYnVm",
            "L3RpbWVzdGFtcC5wcm90byIqChVDb21wYW55RGVsZXRlZFJlcXVlc3QSEQoJ",
            "Q29tcGFueUlEGAEgASgFIigKE0NvbXBhbnlBZGRlZFJlcXVlc3QSEQoJQ29t",
            "cGFueUlEGAEgASgFItkCCg5Db21tYW5kTWVzc2FnZRIRCglDb21wYW55SUQY",
            "ASABKAUSEQoJQ29tbWFuZElEGAIgASgFEhAKCE9iamVjdElEGAMgASgFEhIK",
            "Ck9iamVjdFR5cGUYBCABKAUSEAoIU2VuZGVySUQYBSABKAUSEQoJR3JvdXBU",
            "eXBlGAYgASgFEigKBFRpbWUYByABKAsyGi5nb29nbGUucHJvdG9idWYuVGlt",
            "ZXN0YW1wEhQKDEhhcmR3YXJlVHlwZRgIIAEoBRJZChRBZGRpdGlvbmFsUGFy",
            "YW1ldGVycxgJIAMoCzI7LkNvbnRyb2xsZXJNYW5hZ2VyLkNvbW1hbmRNZXNz",
            "YWdlLkFkZGl0aW9uYWxQYXJhbWV0ZXJzRW50cnkaOwoZQWRkaXRpb25hbFBh",
            "cmFtZXRlcnNFbnRyeRILCgNrZXkYASABKAUSDQoFdmFsdWUYAiABKAw6AjgB",
            "IlAKGVNlbmRDb21tYW5kTWVzc2FnZVJlcXVlc3QSMwoIY29tbWFuZHMYASAD",
            "KAsyIS5Db250cm9sbGVyTWFuYWdlci5Db21tYW5kTWVzc2FnZSJICgd2ZXJz",
            "aW9uEg0KBW1ham9yGAEgASgFEg0KBW1pbm9yGAIgASgFEg0KBWJ1aWxkGAMg",
            "ASgFEhAKCHJldmlzaW9uGAQgASgFIm0KEENvbXBvbmVudFZlcnNpb24SEAoI",
            "Y2F0ZWdvcnkYASABKAUSEwoLcHJvZHVjdE5hbWUYAiABKAkSMgoOUHJvZHVj",
            "dFZlcnNpb24YAyABKAsyGi5Db250cm9sbGVyTWFuYWdlci52ZXJzaW9uIksK",
            "EkdldFZlcnNpb25zVmVyc2lvbhI1CghWZXJzaW9ucxgBIAMoCzIjLkNvbnRy",
            "b2xsZXJNYW5hZ2VyLkNvbXBvbmVudFZlcnNpb24iJwoSR2V0VmVyc2lvbnNS",
            "ZXF1ZXN0EhEKCUNvbXBhbnlJRBgBIAEoBTK7AwoRQ29udHJvbGxlck1hbmFn",
            "ZXISWgoSU2VuZENvbW1hbmRNZXNzYWdlEiwuQ29udHJvbGxlck1hbmFnZXIu",
            "U2VuZENvbW1hbmRNZXNzYWdlUmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1Zi5F",
            "bXB0eRJSCg5Db21wYW55RGVsZXRlZBIoLkNvbnRyb2xsZXJNYW5hZ2VyLkNv",
            "bXBhbnlEZWxldGVkUmVxdWVzdBoWLmdvb2dsZS5wcm90b2J1Zi5FbXB0eRJO",
            "CgxDb21wYW55QWRkZWQSJi5Db250cm9sbGVyTWFuYWdlci5Db21wYW55QWRk",
            "ZWRSZXF1ZXN0GhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5EkkKCkdldFZlcnNp",
            "b24SFi5nb29nbGUucHJvdG9idWYuRW1wdHkaIy5Db250cm9sbGVyTWFuYWdl",
            "ci5Db21wb25lbnRWZXJzaW9uElsKC0dldFZlcnNpb25zEiUuQ29udHJvbGxl",
            "ck1hbmFnZXIuR2V0VmVyc2lvbnNSZXF1ZXN0GiUuQ29udHJvbGxlck1hbmFn",
            "ZXIuR2V0VmVyc2lvbnNWZXJzaW9uQiOqAiBVbHRyYUNvcmUuR3JwYy5Db250",
            "cm9sbGVyTWFuYWdlcmIGcHJvdG8z"));
      // The dependency array supplies the Empty and Timestamp descriptors so that references to
      // those types in the bytes can be resolved, and reading them initializes those classes
      // first. The type-info entries are matched to the descriptor's messages by position. Each
      // entry gives the message's CLR type, its static Parser and its property names in field
      // order. The two leading nulls mean there are no file-level enums or extensions.
      // CommandMessage's single null nested entry stands for the map entry type behind
      // AdditionalParameters, which has no class of its own.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.ControllerManager.CompanyDeletedRequest), global::GalleLin.Grpc.ControllerManager.CompanyDeletedRequest.Parser, new[]{ "CompanyID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.ControllerManager.CompanyAddedRequest), global::GalleLin.Grpc.ControllerManager.CompanyAddedRequest.Parser, new[]{ "CompanyID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.ControllerManager.CommandMessage), global::GalleLin.Grpc.ControllerManager.CommandMessage.Parser, new[]{ "CompanyID", "CommandID", "ObjectID", "ObjectType", "SenderID", "GroupType", "Time", "HardwareType", "AdditionalParameters" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.ControllerManager.SendCommandMessageRequest), global::GalleLin.Grpc.ControllerManager.SendCommandMessageRequest.Parser, new[]{ "Commands" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.ControllerManager.version), global::GalleLin.Grpc.ControllerManager.version.Parser, new[]{ "Major", "Minor", "Build", "Revision" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.ControllerManager.ComponentVersion), global::GalleLin.Grpc.ControllerManager.ComponentVersion.Parser, new[]{ "Category", "ProductName", "ProductVersion" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.ControllerManager.GetVersionsVersion), global::GalleLin.Grpc.ControllerManager.GetVersionsVersion.Parser, new[]{ "Versions" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.ControllerManager.GetVersionsRequest), global::GalleLin.Grpc.ControllerManager.GetVersionsRequest.Parser, new[]{ "CompanyID" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
