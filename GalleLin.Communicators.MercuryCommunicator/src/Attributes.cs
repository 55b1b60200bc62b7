/*
 * Declares attributes that carry an integer ID, a field name or no data at all;
 * UnionFieldAttribute allows several instances on one target and on any kind of member.
 */
using System;

namespace GalleLin.Communicators.MercuryCommunicator
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class UnionFieldAttribute : Attribute
	{
		public int	ID;
		public UnionFieldAttribute( int ID)
		{
			this.ID = ID;
		}
		/// <summary>
		/// Accepts any value Convert.ToInt32 can turn into an int, such as an enum member or a
		/// numeric string; null gives 0, and an unconvertible value throws when the attribute is
		/// constructed.
		/// </summary>
		public UnionFieldAttribute( object ID)
		{
			this.ID = Convert.ToInt32( ID);
		}
	}

	public class UnionSwitchAttribute : Attribute
	{
		public string	fieldName;
		public UnionSwitchAttribute( string fieldName)
		{
			this.fieldName = fieldName;
		}
	}

	public class FieldNameAttribute : Attribute
	{
		public string	fieldName;
		public FieldNameAttribute( string fieldName)
		{
			this.fieldName = fieldName;
		}
	}

	public class FieldLogCheckAttribute : Attribute
	{
		public FieldLogCheckAttribute()
		{
		}
	}
}
