namespace GalleLin.Ultra.Models
{
    /// <summary>
    /// A value with its display text, for combo boxes over enums and other fixed lists.
    /// </summary>
    public class UniversalItem<T>
    {
        public UniversalItem(T id, string name)
        {
            ID = id;
            Name = name;
        }

        public T ID { get; }

        public string Name { get; }

        /// <summary>
        /// The same as ID, for SelectedValuePath="Value".
        /// </summary>
        public T Value => ID;

        /// <summary>
        /// The same as Name, for DisplayMemberPath="Description".
        /// </summary>
        public string Description => Name;
    }
}
