namespace GalleLin.ClientCommon.WebServiceModels.History
{
    /// <summary>
    /// The callers import this namespace (ReportCommon DoorStatus, ElevatorStatus) but use none of its types;
    /// none of its models are in the tree. This keeps the namespace present.
    /// </summary>
    internal static class HistoryNamespace
    {
    }
}
