/*
 * Describes a data source with an id, a name, field lists, keyed dictionaries and a bound data
 * object, announcing property changes both before and after they happen.
 */
using System.ComponentModel;

namespace Badging.DataProvider.Common
{
    public interface IDataProvider : INotifyPropertyChanged, INotifyPropertyChanging
    {
        string Id { get; }
        string Name { get; }
        FieldInfo[] Fields { get; }
        FieldInfo[] UserFields { get; set; }
        System.Collections.Generic.Dictionary<string, DictionaryItem[]> Dictionaries { get; }
        INotifyPropertyChanged DataObject { get; set; }
        void UseSampleObject();
    }
}
