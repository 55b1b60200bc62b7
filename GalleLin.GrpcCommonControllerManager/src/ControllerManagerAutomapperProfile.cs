/*
 * Maps command messages and component versions between the common types and their gRPC
 * counterparts in both directions. Enums travel as ints and are cast back on return. Times go out
 * as UTC protobuf timestamps and come back as local DateTime. Additional parameters are filled
 * after member mapping by binary-serializing each value into bytes under its integer key. Versions
 * returning from gRPC go through a custom converter.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using GalleLin.Common;
using GalleLin.Grpc.ControllerManager;
using GalleLin.ServerCommon;

namespace GalleLin.GrpcCommonControllerManager
{
    public class ControllerManagerAutomapperProfile : Profile
    {
        public ControllerManagerAutomapperProfile()
        {
            // Time is converted to UTC first because Timestamp.FromDateTime rejects DateTime
            // values whose Kind is not UTC.
            CreateMap<GalleLin.Common.CommandMessage, GalleLin.Grpc.ControllerManager.CommandMessage>()
                .ForMember(d => d.CommandID, o => o.MapFrom(c => (int)c.CommandID))
                .ForMember(d => d.ObjectType, o => o.MapFrom(c => (int)c.ObjectType))
                .ForMember(d => d.GroupType, o => o.MapFrom(c => (int)c.GroupType))
                .ForMember(d => d.Time, o => o.MapFrom(c => Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(c.Time.ToUniversalTime())))
                .ForMember(d => d.HardwareType, o => o.MapFrom(c => (int)c.HardwareType))
                .ForMember(d => d.AdditionalParameters, o => o.Ignore())
                .AfterMap((src, dest) =>
                {
                    // The member mapping ignores AdditionalParameters, so this loop is the only
                    // place they are copied: each value is serialized to a byte array and wrapped
                    // in a ByteString under the enum's int key.
                    foreach (var addPar in src.AdditionalParameters)
                    {
                        dest.AdditionalParameters[(int)addPar.Key] = Google.Protobuf.ByteString.CopyFrom(
                            BinarySerializationHelper.ObjectToByteArray(addPar.Value));
                    }
                }).ReverseMap()
                .ForPath(s => s.CommandID, o => o.MapFrom(c => (HardwareCommands)c.CommandID))
                .ForPath(s => s.ObjectType, o => o.MapFrom(c => (ObjectType)c.ObjectType))
                .ForPath(s => s.GroupType, o => o.MapFrom(c => (GlobalHardwareType)c.GroupType))
                .ForPath(s => s.Time, o => o.MapFrom(c => c.Time.ToDateTime().ToLocalTime()))
                .ForPath(s => s.HardwareType, o => o.MapFrom(c => (HardwareType)c.HardwareType))
                .ForPath(s => s.AdditionalParameters, o => o.MapFrom(c => new Dictionary<GalleLin.Common.CommandMessage.AdditionalParametersEnum, object>()))
                .AfterMap((src, dest) =>
                {
                    // ForPath has already replaced the destination dictionary with an empty one,
                    // so this loop fills it: each byte payload is deserialized back to an object
                    // and its int key is cast back to the enum.
                    foreach (var addPar in src.AdditionalParameters)
                    {
                        dest.AdditionalParameters[(GalleLin.Common.CommandMessage.AdditionalParametersEnum)addPar.Key] =
                            BinarySerializationHelper.ByteArrayToObject(addPar.Value.ToByteArray());
                    }
                });
            
            // Outgoing, the Category enum becomes an int and the Version is copied part by part
            // into the gRPC version message. The reverse direction ignores these member rules and
            // uses the converter below.
            CreateMap<GalleLin.Common.ComponentVersion, GalleLin.Grpc.ControllerManager.ComponentVersion>()
                .ForMember(d => d.Category, o => o.MapFrom(c => (int)c.Category))
                .ForMember(d => d.ProductVersion, o => o.MapFrom(c => new GalleLin.Grpc.ControllerManager.version()
                    {
                        Major = c.ProductVersion.Major,
                        Minor = c.ProductVersion.Minor,
                        Build = c.ProductVersion.Build,
                        Revision = c.ProductVersion.Revision
                }))
                .ReverseMap()
                .ConvertUsing<ComponentVersionResponseConverter>();
        }
        
        private class ComponentVersionResponseConverter : ITypeConverter<GalleLin.Grpc.ControllerManager.ComponentVersion, GalleLin.Common.ComponentVersion>
        {
            public GalleLin.Common.ComponentVersion Convert(GalleLin.Grpc.ControllerManager.ComponentVersion source, GalleLin.Common.ComponentVersion destination, ResolutionContext context)
            {
                // System.Version reports -1 for an unset Build or Revision, and its constructors
                // reject negative parts, so the constructor is chosen by which parts are negative.
                // For example, 2.1 has Build -1 and gives new Version(2, 1), while 2.1.5 has
                // Revision -1 and gives new Version(2, 1, 5).
                return new GalleLin.Common.ComponentVersion((ComponentCategories)source.Category)
                {
                    ProductName = source.ProductName, 
                    ProductVersion = source.ProductVersion.Build < 0
                        ? new Version (source.ProductVersion.Major, source.ProductVersion.Minor)
                        : source.ProductVersion.Revision < 0
                            ? new Version (source.ProductVersion.Major, source.ProductVersion.Minor, source.ProductVersion.Build)
                            : new Version (source.ProductVersion.Major, source.ProductVersion.Minor, 
                                source.ProductVersion.Build, source.ProductVersion.Revision)
                };
            }
        }
    }
}
