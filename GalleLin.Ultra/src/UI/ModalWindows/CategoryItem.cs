using GalleLin.Common;

namespace GalleLin.Ultra.UI.ModalWindows
{
    /// <summary>
    /// One entry of the events filter's device type list: the category (SelectedValuePath), its
    /// description (DisplayMemberPath) and the label the device names take.
    /// </summary>
    public class CategoryItem
    {
        public CategoryItem(FilterCategory category, string description, string label)
        {
            Category = category;
            Description = description;
            Label = label;
        }

        public FilterCategory Category { get; }
        public string Description { get; }
        public string Label { get; }
    }
}
