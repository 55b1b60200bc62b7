using GalleLin.DataProvider.Interfaces;
using static GalleLin.DataProvider.Extensions.EFExtensions;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        /// <summary>
        /// The state that CheckDeleteAccessLevelState.ExecuteAsync (MillenniumNetContext.CommandStates.cs)
        /// works on, set by its creator.
        /// </summary>
        private sealed partial class CheckDeleteAccessLevelState
        {
            /// <summary>
            /// null! only silences the nullable warning; the creator must set Context before
            /// ExecuteAsync uses it.
            /// </summary>
            public MillenniumNetContext Context = null!;
            public int ID;
            public CancellationToken Token;
            public IUltraDbCommand? command;
            public Func<SprocResults, Task>? ResultReader;
            /// <summary>
            /// Starts as an empty list, not null.
            /// </summary>
            public IList<string> result = new List<string>();
        }
    }
}
