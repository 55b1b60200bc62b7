/*
 * Builds the protobuf file descriptor for the historical-log messages once and exposes it through
 * a static property. The static constructor decodes an embedded Base64 payload into a serialized
 * descriptor. It links that descriptor to the Timestamp and Wrappers well-known descriptors and
 * registers four generated message classes with their parsers and property names. Message types
 * and gRPC service code elsewhere can then reflect over the same shared descriptor instance.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace GalleLin.Grpc.HistoricalLog {

  /// <summary>Holder for reflection information generated from HistoricalLog.proto</summary>
  public static class HistoricalLogReflection {

    #region Descriptor
    /// <summary>File descriptor for HistoricalLog.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the field assigned in the static constructor. The runtime runs that constructor
      // before the first read, so callers never see an unset value unless initialization threw.
      get { return descriptor; }
    }
    /// <summary>
    /// Written only by the static constructor and read through Descriptor, so a single descriptor
    /// instance is shared by every caller.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once per application domain. If decoding or building fails, any later access to this
    /// class throws a type initialization exception instead of returning a partial descriptor.
    /// </summary>
    static HistoricalLogReflection() {
      // The concatenated chunks form one Base64 text. Any character altered or removed makes the
      // decode fail or produces a descriptor that no longer matches the CLR types registered
      // below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChNIaXN0b3JpY2FsTG9nLnByb3RvEg1IaXN0b3JpY2FsTG9nGh9nb29nbGUv",
            "cHJvdG9idWYvdGltZXN0YW1wLnByb3RvGh5nb29nbGUvcHJvdG9idWYvd3Jh",
            "cHBlcnMucHJvdG8iIQoPQm9vbGVhblJlc3BvbnNlEg4KBlJlc3VsdBgBIAEo",
            "CCK2AgoXR2V0SGlzdG9yaWNhbExvZ1JlcXVlc3QSEQoJY29tcGFueUlEGAEg",
            "ASgFEhIKCm9wZXJhdG9ySUQYAiABKAUSLQoJU3RhcnRUaW1lGAMgASgLMhou",
            "Z29vZ2xlLnByb3RvYnVmLlRpbWVzdGFtcBIrCgdFbmRUaW1lGAQgASgLMhou",
            "Z29vZ2xlLnByb3RvYnVmLlRpbWVzdGFtcBIXCg9WaWV3UmVjb3Jkc1R5cGUY",
            "BSABKAUSMAoKVGV4dEZpbHRlchgGIAEoCzIcLmdvb2dsZS5wcm90b2J1Zi5T",
            "dHJpbmdWYWx1ZRIaChJTZWxlY3RlZENhdGVnb3JpZXMYByADKAUSMQoLd2Vi",
            "QmFzZVBhdGgYCCABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUi",
            "/wEKH0dldEhpc3RvcmljYWxCeU9iamVjdExvZ1JlcXVlc3QSEQoJY29tcGFu",
            "eUlEGAEgASgFEhIKCm9wZXJhdG9ySUQYAiABKAUSLQoJU3RhcnRUaW1lGAMg",
            "ASgLMhouZ29vZ2xlLnByb3RvYnVmLlRpbWVzdGFtcBIrCgdFbmRUaW1lGAQg",
            "ASgLMhouZ29vZ2xlLnByb3RvYnVmLlRpbWVzdGFtcBIUCgxPYmplY3RUeXBl",
            "SUQYBSABKAUSEAoIT2JqZWN0SUQYBiABKAUSMQoLd2ViQmFzZVBhdGgYByAB",
            "KAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUi6wEKIHJwdF9PcGVy",
            "YXRvckhpc3RvcnlCeURhdGVSZXF1ZXN0EhEKCUNvbXBhbnlJRBgBIAEoBRIS",
            "CgpPcGVyYXRvcklEGAIgASgFEi0KCVN0YXJ0VGltZRgDIAEoCzIaLmdvb2ds",
            "ZS5wcm90b2J1Zi5UaW1lc3RhbXASKwoHRW5kVGltZRgEIAEoCzIaLmdvb2ds",
            "ZS5wcm90b2J1Zi5UaW1lc3RhbXASEQoJT3BlcmF0b3JzGAUgAygFEjEKC1dl",
            "YkJhc2VQYXRoGAYgASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0cmluZ1ZhbHVl",
            "MsUCCg1IaXN0b3JpY2FsTG9nEloKEEdldEhpc3RvcmljYWxMb2cSJi5IaXN0",
            "b3JpY2FsTG9nLkdldEhpc3RvcmljYWxMb2dSZXF1ZXN0Gh4uSGlzdG9yaWNh",
            "bExvZy5Cb29sZWFuUmVzcG9uc2USagoYR2V0SGlzdG9yaWNhbEJ5T2JqZWN0",
            "TG9nEi4uSGlzdG9yaWNhbExvZy5HZXRIaXN0b3JpY2FsQnlPYmplY3RMb2dS",
            "ZXF1ZXN0Gh4uSGlzdG9yaWNhbExvZy5Cb29sZWFuUmVzcG9uc2USbAoZcnB0",
            "X09wZXJhdG9ySGlzdG9yeUJ5RGF0ZRIvLkhpc3RvcmljYWxMb2cucnB0X09w",
            "ZXJhdG9ySGlzdG9yeUJ5RGF0ZVJlcXVlc3QaHi5IaXN0b3JpY2FsTG9nLkJv",
            "b2xlYW5SZXNwb25zZUIfqgIcVWx0cmFDb3JlLkdycGMuSGlzdG9yaWNhbExv",
            "Z2IGcHJvdG8z"));
      // The dependency array supplies descriptors for the Timestamp and StringValue types used by
      // the request fields. The CLR type entries are matched by position to the messages in the
      // serialized data, and each name array lists properties in field order, such as CompanyID
      // through WebBasePath for the eight-field request, so reordering either array breaks the
      // mapping.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.WrappersReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.HistoricalLog.BooleanResponse), global::GalleLin.Grpc.HistoricalLog.BooleanResponse.Parser, new[]{ "Result" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.HistoricalLog.GetHistoricalLogRequest), global::GalleLin.Grpc.HistoricalLog.GetHistoricalLogRequest.Parser, new[]{ "CompanyID", "OperatorID", "StartTime", "EndTime", "ViewRecordsType", "TextFilter", "SelectedCategories", "WebBasePath" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.HistoricalLog.GetHistoricalByObjectLogRequest), global::GalleLin.Grpc.HistoricalLog.GetHistoricalByObjectLogRequest.Parser, new[]{ "CompanyID", "OperatorID", "StartTime", "EndTime", "ObjectTypeID", "ObjectID", "WebBasePath" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.HistoricalLog.rpt_OperatorHistoryByDateRequest), global::GalleLin.Grpc.HistoricalLog.rpt_OperatorHistoryByDateRequest.Parser, new[]{ "CompanyID", "OperatorID", "StartTime", "EndTime", "Operators", "WebBasePath" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
