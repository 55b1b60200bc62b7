using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// CardholderDynamicFields
    /// </summary>
    public class CardholderDynamicFields : DynamicObject
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// This dictionary holds every dynamic member set on the instance. ID is a real property
        /// and does not go through this store.
        /// </summary>
        private IDictionary<string, object> _members = new Dictionary<string, object>();

        /// <summary>
        /// Set value to a custom field
        /// </summary>
        /// <param name="binder">binder with the name of the field</param>
        /// <param name="value">value of the field</param>
        /// <returns>success</returns>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // Assigning an existing name overwrites it, and any name is accepted, so setting a
            // member never fails.
            _members[binder.Name] = value;
            return true;
        }

        /// <summary>
        /// Get value of a custom field 
        /// </summary>
        /// <param name="binder">binder with the name of the field</param>
        /// <param name="result">value of the field</param>
        /// <returns>success</returns>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // Reading a name that was never set returns false, which makes the dynamic binder
            // throw at the call site.
            return _members.TryGetValue(binder.Name, out result);
        }

        /// <summary>
        /// Invoke methot
        /// </summary>
        /// <param name="binder">binder with the name of the method</param>
        /// <param name="args">arguments of the method</param>
        /// <param name="result">result of the method</param>
        /// <returns>success</returns>
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            var type = typeof(Dictionary<string, object>);

            try
            {
                // Method calls on the object are forwarded by reflection to the underlying
                // dictionary, so calls such as ContainsKey("F5") operate on the stored members.
                result = type.InvokeMember(binder.Name, BindingFlags.InvokeMethod, null, _members, args);
                return true;
            }
            catch
            {
                result = null;
                return false;
            }
        }
    }
}
