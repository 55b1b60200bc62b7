using System;

namespace GalleLin.Common
{
    /// <summary>
    /// Names the object type an EventStateIDs member belongs to; read by GetHardwareAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
    public class ObjectTypeAttribute : Attribute
    {
        public ObjectType ObjectTypeID { get; private set; }

        public ObjectTypeAttribute(ObjectType objectTypeID)
        {
            this.ObjectTypeID = objectTypeID;
        }
    }
}
