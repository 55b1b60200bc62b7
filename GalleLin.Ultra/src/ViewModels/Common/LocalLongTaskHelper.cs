using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.ViewModels.Common;

/// <summary>
/// A long-task source of its own, for a control that sits in no tree form.
/// </summary>
public class LocalLongTaskHelper : ILongTask
{
    public LongTaskHelper LongTask { get; } = new();
}
