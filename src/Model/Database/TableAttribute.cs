using System;

namespace App.Model.Database
{
	/// <summary>
	/// Names the table a table class reads and writes: [Table("users")].
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TableAttribute : Attribute
	{
		public string Name { get; private set; }

		public TableAttribute(string name)
		{
			Name = name;
		}
	}
}
