using System;
using System.Collections.Generic;

namespace App.Model.Database
{
	/// <summary>
	/// One row of a table. RowID is the row's id, 0 until the row is first saved.
	/// </summary>
	public abstract class AbstractEntity
	{
		public int RowID;

		protected AbstractEntity()
		{
		}

		protected AbstractEntity(DataRow row)
		{
			RowID = Int(row, "id");
		}

		/// <summary>
		/// The columns Save writes, without id. Master data is never saved.
		/// </summary>
		public virtual Dictionary<string, object> ToDictionary()
		{
			throw new NotSupportedException(GetType().Name + " is master data");
		}

		protected static int Int(DataRow row, string column)
		{
			return row[column] == null ? 0 : Convert.ToInt32(row[column]);
		}

		protected static float Float(DataRow row, string column)
		{
			return row[column] == null ? 0f : Convert.ToSingle(row[column]);
		}

		protected static string Text(DataRow row, string column)
		{
			return row[column] == null ? string.Empty : row[column].ToString();
		}

		/// <summary>
		/// "2,3" gives [2, 3]; an empty text gives none.
		/// </summary>
		protected static List<int> Ids(DataRow row, string column)
		{
			var ids = new List<int>();
			foreach (var id in Text(row, column).Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries))
			{
				ids.Add(int.Parse(id));
			}
			return ids;
		}
	}
}
