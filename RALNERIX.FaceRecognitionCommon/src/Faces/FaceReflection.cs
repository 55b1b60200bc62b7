/*
 * Builds and exposes the protobuf file descriptor for the face-recognition messages and service.
 * The static constructor decodes an embedded serialized descriptor and links it to the Timestamp
 * and wrapper well-known descriptors. It also binds each message in the descriptor to its
 * generated C# class, parser and property names. Generated message classes and gRPC code can then
 * read schema information through the Descriptor property.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
using wkt = global::Google.Protobuf.WellKnownTypes;
namespace RALNERIX.FaceRecognitionCommon.Faces {

  /// <summary>Holder for reflection information generated from Face.proto</summary>
  public static class FaceReflection {
    #region Descriptor

    /// <summary>
    /// The runtime runs the static constructor before this getter is first used, so callers get the
    /// fully built descriptor. If that construction throws, every access fails with a
    /// TypeInitializationException instead of returning a partial value.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Not readonly, but only the static constructor assigns it, and that happens exactly once per
    /// application domain.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static FaceReflection() {
      // The serialized descriptor is stored as base64 text split into chunks, which are joined
      // before decoding. Malformed text would make Convert.FromBase64String throw a
      // FormatException, which surfaces as a type initialization failure.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CgpGYWNlLnByb3RvEhNGYWNlUmVjb2duaXRpb25HcnBjGh9nb29nbGUvcHJv",
            "dG9idWYvdGltZXN0YW1wLnByb3RvGh5nb29nbGUvcHJvdG9idWYvd3JhcHBl",
            "cnMucHJvdG8iJgoMR2V0TGlzdE1vZGVsEhYKDkNvbGxlY3Rpb25OYW1lGAEg",
            "ASgJIj4KD0dldExpc3RSZXNwb25zZRIrCghGYWNlTGlzdBgBIAMoCzIZLkZh",
            "Y2VSZWNvZ25pdGlvbkdycGMuRmFjZSK8AQoERmFjZRIKCgJJRBgBIAEoBRIU",
            "CgxDYXJkaG9sZGVySUQYAiABKAUSDgoGRmFjZUlEGAMgASgJEi0KCUNyZWF0",
            "ZWRPbhgEIAEoCzIaLmdvb2dsZS5wcm90b2J1Zi5UaW1lc3RhbXASLQoJVXBk",
            "YXRlZE9uGAUgASgLMhouZ29vZ2xlLnByb3RvYnVmLlRpbWVzdGFtcBISCgpX",
            "ZXJlRXhpc3RzGAYgASgFEhAKCEZpbGVOYW1lGAcgASgJIi4KFkdldENhcmRo",
            "b2xkZXJzUmVzcG9uc2USFAoMQ2FyZGhvbGRlcklEGAEgAygFIj4KDlN0cmlu",
            "Z1Jlc3BvbnNlEiwKBlJlc3VsdBgBIAEoCzIcLmdvb2dsZS5wcm90b2J1Zi5T",
            "dHJpbmdWYWx1ZSJfCg9DcmVhdGVGYWNlTW9kZWwSFgoOQ29sbGVjdGlvbk5h",
            "bWUYASABKAkSEAoIRmlsZU5hbWUYAiABKAkSFAoMQ2FyZGhvbGRlcklEGAMg",
            "ASgFEgwKBEZpbGUYBCABKAwiNgoPRGVsZXRlRmFjZU1vZGVsEhYKDkNvbGxl",
            "Y3Rpb25OYW1lGAEgASgJEgsKA0lEcxgCIAMoBSI9ChNEZWxldGVMb3N0RmFj",
            "ZU1vZGVsEhYKDkNvbGxlY3Rpb25OYW1lGAEgASgJEg4KBkZhY2VJRBgCIAEo",
            "CTLKAwoLRmFjZVNlcnZpY2USUgoHR2V0TGlzdBIhLkZhY2VSZWNvZ25pdGlv",
            "bkdycGMuR2V0TGlzdE1vZGVsGiQuRmFjZVJlY29nbml0aW9uR3JwYy5HZXRM",
            "aXN0UmVzcG9uc2USYAoOR2V0Q2FyZGhvbGRlcnMSIS5GYWNlUmVjb2duaXRp",
            "b25HcnBjLkdldExpc3RNb2RlbBorLkZhY2VSZWNvZ25pdGlvbkdycGMuR2V0",
            "Q2FyZGhvbGRlcnNSZXNwb25zZRJTCgZDcmVhdGUSJC5GYWNlUmVjb2duaXRp",
            "b25HcnBjLkNyZWF0ZUZhY2VNb2RlbBojLkZhY2VSZWNvZ25pdGlvbkdycGMu",
            "U3RyaW5nUmVzcG9uc2USUwoGRGVsZXRlEiQuRmFjZVJlY29nbml0aW9uR3Jw",
            "Yy5EZWxldGVGYWNlTW9kZWwaIy5GYWNlUmVjb2duaXRpb25HcnBjLlN0cmlu",
            "Z1Jlc3BvbnNlElsKCkRlbGV0ZUxvc3QSKC5GYWNlUmVjb2duaXRpb25HcnBj",
            "LkRlbGV0ZUxvc3RGYWNlTW9kZWwaIy5GYWNlUmVjb2duaXRpb25HcnBjLlN0",
            "cmluZ1Jlc3BvbnNlQiKqAh9NUFcuRmFjZVJlY29nbml0aW9uQ29tbW9uLkZh",
            "Y2VzYgZwcm90bzM="));
      // FromGeneratedCode resolves the decoded descriptor's type references against the dependency
      // descriptors passed here, so the Timestamp and wrapper descriptors must be supplied. The
      // nested GeneratedClrTypeInfo entries are matched by position to the message types declared
      // in the descriptor, so their order must follow the declaration order. Each entry's property
      // names are matched to that message's fields in order; for example, Face lists seven names
      // from ID through FileName. The null arguments mean no file-level enums or extensions, and
      // no message has oneofs, nested enums, extensions or nested messages.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { wkt::TimestampReflection.Descriptor, wkt::WrappersReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Faces.GetListModel), global::RALNERIX.FaceRecognitionCommon.Faces.GetListModel.Parser, new[]{ "CollectionName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Faces.GetListResponse), global::RALNERIX.FaceRecognitionCommon.Faces.GetListResponse.Parser, new[]{ "FaceList" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Faces.Face), global::RALNERIX.FaceRecognitionCommon.Faces.Face.Parser, new[]{ "ID", "CardholderID", "FaceID", "CreatedOn", "UpdatedOn", "WereExists", "FileName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Faces.GetCardholdersResponse), global::RALNERIX.FaceRecognitionCommon.Faces.GetCardholdersResponse.Parser, new[]{ "CardholderID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse), global::RALNERIX.FaceRecognitionCommon.Faces.StringResponse.Parser, new[]{ "Result" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Faces.CreateFaceModel), global::RALNERIX.FaceRecognitionCommon.Faces.CreateFaceModel.Parser, new[]{ "CollectionName", "FileName", "CardholderID", "File" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Faces.DeleteFaceModel), global::RALNERIX.FaceRecognitionCommon.Faces.DeleteFaceModel.Parser, new[]{ "CollectionName", "IDs" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Faces.DeleteLostFaceModel), global::RALNERIX.FaceRecognitionCommon.Faces.DeleteLostFaceModel.Parser, new[]{ "CollectionName", "FaceID" }, null, null, null, null)
          }));
    }
    #endregion
  }
}
#endregion Designer generated code
