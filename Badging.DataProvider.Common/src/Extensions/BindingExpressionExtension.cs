/*
 * Reads the current value behind a binding by walking its dotted property path with reflection,
 * starting from the binding's data item. Validation rules that receive a BindingExpression use it
 * to get the source value.
 */
namespace Badging.DataProvider.Common.Extensions
{
	using System.Windows.Data;

	internal static class BindingExpressionExtension
	{
		public static T GetValue<T>(this BindingExpression expression)
		{
			if (expression == null)
			{
				return default(T);
			}

			var path = expression.ParentBinding.Path.Path.Split('.');
			var obj = expression.DataItem;

			for (var i = 0; i < path.Length; i++)
			{
				var prop = obj.GetType().GetProperty(path[i]);
				if (prop == null)
				{
					obj = null;
					break;
				}

				obj = prop.GetValue(obj, null);
				if (obj == null)
				{
					break;
				}
			}

			// A non-string value requested as string is converted with ToString.
			if (obj != null && !(obj is T) && typeof(T) == typeof(string))
			{
				return (T)(object)obj.ToString();
			}

			return (T)obj;
		}
	}
}
