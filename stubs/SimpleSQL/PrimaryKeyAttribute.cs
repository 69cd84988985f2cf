// Stand-in for SimpleSQL.PrimaryKeyAttribute (SimpleSQL kit): marks a table class's key property; queries map columns by name and do not need it.
using System;

namespace SimpleSQL
{
	[AttributeUsage(AttributeTargets.Property)]
	public class PrimaryKeyAttribute : Attribute
	{
	}
}
