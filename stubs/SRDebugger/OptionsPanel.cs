// Stand-in for the in-game debug panel (SRDebugger) that hosts the game's SROptions: it lists the options of the
// object it is given (public methods and properties that carry a Category) and runs one by name: a method run, or
// a property shown. The "Piracy" options are not offered: the licence check stays in force.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace SRDebugger
{
	public static class OptionsPanel
	{
		static IEnumerable<MemberInfo> Options(object options) =>
			options.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
				.Where(m => m is MethodInfo or PropertyInfo && m.GetCustomAttribute<CategoryAttribute>() is CategoryAttribute c && c.Category != "Piracy");

		static string Category(MemberInfo m) => m.GetCustomAttribute<CategoryAttribute>().Category;

		// One line an option, by category: "Category: Name", with a property's value.
		public static IEnumerable<string> List(object options) =>
			Options(options).GroupBy(Category).SelectMany(g => g).Select(m => Category(m) + ": " + m.Name + (m is PropertyInfo p ? " = " + p.GetValue(options) : ""));

		// Runs the method of that name, or shows the property.
		public static string Run(object options, string name)
		{
			MemberInfo option = Options(options).FirstOrDefault(m => m.Name == name);
			if (option is MethodInfo method)
			{
				method.Invoke(options, BindingFlags.DoNotWrapExceptions, null, null, null);
				return name + " done";
			}
			if (option is not PropertyInfo property)
				return "no option " + name;
			return name + " = " + property.GetValue(options);
		}
	}
}
