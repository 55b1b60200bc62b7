namespace FENRIVEX
{
    /// <summary>
    /// The scheduler's FENRIVEX client imports CommandMessages.Types (using static), which protoc emits only
    /// for a message with nested types; CommandMessages in FENRIVEX.proto has none, so the class is
    /// declared here, empty, beside the generated part.
    /// </summary>
    public sealed partial class CommandMessages
    {
        public static partial class Types
        {
        }
    }
}
