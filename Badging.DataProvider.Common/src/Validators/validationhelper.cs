/*
 * Forces binding validation over a whole logical tree and then checks that tree for errors.
 * Validate recurses through the children, and for each data-bound dependency property whose
 * binding has validation rules it refreshes the value so the rules run even on fields the user
 * never edited. IsValid then reads Validation.HasError down the same tree, so it reports such
 * fields only after Validate has run.
 */
namespace Badging.DataProvider.Common.Validators
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Linq;

	public class ValidationHelper
	{
	  /// <summary>
	  /// Per-type cache of the public static DependencyProperty fields, inherited ones included, so
	  /// reflection runs once per control type.
	  /// </summary>
	  private static Dictionary<Type, List<DependencyProperty>> PropertiesReflectionChace = new Dictionary<Type, List<DependencyProperty>>();

	  private static List<DependencyProperty> GetDependencyProperties(Type t)
	  {
	    if (PropertiesReflectionChace.ContainsKey(t))
	    {
	      return PropertiesReflectionChace[t];
	    }

	    var fields = t.GetFields(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Static | BindingFlags.GetProperty);
	    var result = new List<DependencyProperty>();
	    foreach (var x in fields)
	    {
	      if (x.FieldType == typeof(DependencyProperty))
	        result.Add((DependencyProperty)x.GetValue(null));
	    }

	    PropertiesReflectionChace.Add(t, result);
	    return result;
	  }

	  public static void Validate(DependencyObject parent)
	  {
	    var properties = GetDependencyProperties(parent.GetType());

	    foreach (var prop in properties)
	    {
	      if (BindingOperations.IsDataBound(parent, prop))
	      {
	        var bind = BindingOperations.GetBinding(parent, prop);

	        if (bind != null && bind.ValidationRules.Count > 0)
	        {
	          var expression = BindingOperations.GetBindingExpression(parent, prop);

	          // Bindings that never write to the source only refresh the target; all others call
	          // UpdateSource, which runs the rules.
	          switch (bind.Mode)
	          {
	            case BindingMode.OneWay:
	            case BindingMode.OneTime:
		            expression.UpdateTarget();
		            break;
						  default:
		            expression.UpdateSource();
		            break;
				    }
				  }
			  }
		  }

	    foreach (var x in System.Windows.LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
	    {
	      Validate(x);
	    }
	  }

		public static bool IsValid(DependencyObject obj)
		{
			bool hasNoError = !Validation.GetHasError(obj);
			if (hasNoError == false)
			{
				return false;
			}

			// Stops at the first element in the tree that reports an error.
			foreach (var child in LogicalTreeHelper.GetChildren(obj).OfType<DependencyObject>())
			{
				hasNoError = IsValid(child);
				if (hasNoError == false)
				{
					return false;
				}
			}
			return true;
		}
	}
}
