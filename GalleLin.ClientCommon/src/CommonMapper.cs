using System;
using System.Linq;
using System.Reflection;

namespace GalleLin.ClientCommon
{
    /// <summary>
    /// Copies the value-type and string properties of one object to another, matched by name.
    /// Collections and other references are left to the caller.
    /// </summary>
    public static class CommonMapper
    {
        /// <summary>
        /// Copies every readable value-type or string property of source to the writable property
        /// of the same name and type on destination.
        /// </summary>
        public static void ValueTypeMap<TSource, TDestination>(TSource source, TDestination destination)
        {
            if (source == null || destination == null)
                return;

            PropertyInfo[] destinationProperties = destination.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo sourceProperty in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!sourceProperty.CanRead || sourceProperty.GetIndexParameters().Length > 0)
                    continue;
                if (!sourceProperty.PropertyType.IsValueType && sourceProperty.PropertyType != typeof(string))
                    continue;

                PropertyInfo destinationProperty = destinationProperties.FirstOrDefault(p => p.Name == sourceProperty.Name
                    && p.PropertyType == sourceProperty.PropertyType && p.GetIndexParameters().Length == 0);
                if (destinationProperty == null || destinationProperty.SetMethod == null || !destinationProperty.SetMethod.IsPublic)
                    continue;

                destinationProperty.SetValue(destination, sourceProperty.GetValue(source));
            }
        }

        /// <summary>
        /// Returns a new instance holding the value-type and string properties of source.
        /// </summary>
        public static T CloneValueType<T>(T source) where T : new()
        {
            T result = new T();
            ValueTypeMap(source, result);
            return result;
        }
    }
}
