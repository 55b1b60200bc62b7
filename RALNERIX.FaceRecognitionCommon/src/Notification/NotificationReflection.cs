/*
 * Builds and exposes the protobuf file descriptor for the notification messages. A static
 * constructor decodes an embedded serialized descriptor, links it to the well-known Empty type's
 * descriptor, and binds four generated message classes to their properties and oneofs. The
 * Descriptor getter returns that result, and because a static constructor runs before any static
 * member is first read, the getter never sees an unset field.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace RALNERIX.FaceRecognitionCommon.Notification {

  /// <summary>Holder for reflection information generated from Notification.proto</summary>
  public static partial class NotificationReflection {

    #region Descriptor
    /// <summary>
    /// Assigned once, in the static constructor, and never changed afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Runs once per application domain. If decoding or descriptor building throws here, the type
    /// becomes unusable and later accesses raise TypeInitializationException.
    /// </summary>
    static NotificationReflection() {
      // The chunks are joined before decoding, so the split points carry no meaning.
      // Convert.FromBase64String throws FormatException if the joined text is not valid base64.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChJOb3RpZmljYXRpb24ucHJvdG8SE0ZhY2VSZWNvZ25pdGlvbkdycGMaG2dv",
            "b2dsZS9wcm90b2J1Zi9lbXB0eS5wcm90byKGAQoNQWN0aW9uTWVzc2FnZRI2",
            "CgdDb25uZWN0GAEgASgLMiMuRmFjZVJlY29nbml0aW9uR3JwYy5Db25uZWN0",
            "TWVzc2FnZUgAEjMKBFBpbmcYAiABKAsyIy5GYWNlUmVjb2duaXRpb25HcnBj",
            "LkNvbm5lY3RNZXNzYWdlSABCCAoGYWN0aW9uIigKDkNvbm5lY3RNZXNzYWdl",
            "EhYKDkNvbGxlY3Rpb25OYW1lGAEgASgJItQBChNOb3RpZmljYXRpb25NZXNz",
            "YWdlEioKCFNodXRkb3duGAEgASgLMhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5",
            "SAASNAoHTWVzc2FnZRgCIAEoCzIhLkZhY2VSZWNvZ25pdGlvbkdycGMuRXZl",
            "bnRNZXNzYWdlSAASJgoEUGluZxgDIAEoCzIWLmdvb2dsZS5wcm90b2J1Zi5F",
            "bXB0eUgAEikKB1Jlc3RhcnQYBCABKAsyFi5nb29nbGUucHJvdG9idWYuRW1w",
            "dHlIAEIICgZhY3Rpb24iNgoMRXZlbnRNZXNzYWdlEhAKCENhbWVyYUlEGAEg",
            "ASgFEhQKDENhcmRob2xkZXJJRBgCIAEoBTJyChNOb3RpZmljYXRpb25TZXJ2",
            "aWNlElsKB0Nvbm5lY3QSIi5GYWNlUmVjb2duaXRpb25HcnBjLkFjdGlvbk1l",
            "c3NhZ2UaKC5GYWNlUmVjb2duaXRpb25HcnBjLk5vdGlmaWNhdGlvbk1lc3Nh",
            "Z2UoATABQimqAiZNUFcuRmFjZVJlY29nbml0aW9uQ29tbW9uLk5vdGlmaWNh",
            "dGlvbmIGcHJvdG8z"));
      // The Empty descriptor is passed as a dependency so its type resolves inside this file. Each
      // entry pairs a CLR type and parser with property names; ActionMessage's Connect and Ping,
      // for example, sit in its Action oneof.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Notification.ActionMessage), global::RALNERIX.FaceRecognitionCommon.Notification.ActionMessage.Parser, new[]{ "Connect", "Ping" }, new[]{ "Action" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Notification.ConnectMessage), global::RALNERIX.FaceRecognitionCommon.Notification.ConnectMessage.Parser, new[]{ "CollectionName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Notification.NotificationMessage), global::RALNERIX.FaceRecognitionCommon.Notification.NotificationMessage.Parser, new[]{ "Shutdown", "Message", "Ping", "Restart" }, new[]{ "Action" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Notification.EventMessage), global::RALNERIX.FaceRecognitionCommon.Notification.EventMessage.Parser, new[]{ "CameraID", "CardholderID" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
