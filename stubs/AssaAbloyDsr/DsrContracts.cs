// Stands in for the DSR's service side of its two SOAP contracts (Management, AccessControl): only the
// operations the stand-in answers, with the actions and message contracts of 004's generated clients,
// so a request from ManagementInterfaceClient / AccessControlInterfaceClient lands on them.
using System.ServiceModel;
using Management = GalleLin.AssaAbloyWrapper.Management;
using AccessControl = GalleLin.AssaAbloyWrapper.AccessControl;

namespace AssaAbloyDsr;

[ServiceContract(Namespace = Dsr.Namespace, Name = "ManagementInterface")]
public interface IDsrManagement
{
    [OperationContract(Action = Dsr.Namespace + "/ManagementInterface/registerCallbackRequest", ReplyAction = Dsr.Namespace + "/ManagementInterface/registerCallbackResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    Management.registerCallbackResponse registerCallback(Management.registerCallback request);

    [OperationContract(Action = Dsr.Namespace + "/ManagementInterface/unRegisterCallbackRequest", ReplyAction = Dsr.Namespace + "/ManagementInterface/unRegisterCallbackResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    Management.unRegisterCallbackResponse unRegisterCallback(Management.unRegisterCallback request);

    [OperationContract(Action = Dsr.Namespace + "/ManagementInterface/listAllAccessPointsRequest", ReplyAction = Dsr.Namespace + "/ManagementInterface/listAllAccessPointsResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    Management.listAllAccessPointsResponse listAllAccessPoints(Management.listAllAccessPoints request);

    [OperationContract(Action = Dsr.Namespace + "/ManagementInterface/getVersionInfoRequest", ReplyAction = Dsr.Namespace + "/ManagementInterface/getVersionInfoResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    Management.getVersionInfoResponse getVersionInfo(Management.getVersionInfo request);
}

[ServiceContract(Namespace = Dsr.Namespace, Name = "AccessControlInterface")]
public interface IDsrAccessControl
{
    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/unlockRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/unlockResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.unlockResponse unlock(AccessControl.unlock request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/lockRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/lockResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.lockResponse @lock(AccessControl.@lock request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/resetRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/resetResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.resetResponse reset(AccessControl.reset request);

    [OperationContract(Action = Dsr.Namespace + "/AccessControlInterface/pulseOpenRequest", ReplyAction = Dsr.Namespace + "/AccessControlInterface/pulseOpenResponse")]
    [XmlSerializerFormat(SupportFaults = true)]
    AccessControl.pulseOpenResponse pulseOpen(AccessControl.pulseOpen request);
}
