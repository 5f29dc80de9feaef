using System.Collections.Generic;

namespace App.Model.Database.Entities
{
	/// <summary>
	/// A logged statistic: LogType says what it is (Type.Panel: best panel count, Param1 the floor,
	/// Param2 the count).
	/// </summary>
	public class UserStat : AbstractEntity
	{
		public static class Type
		{
			public const int Panel = 1;
		}

		public int LogType;
		public int Param1;
		public string Param2;

		public UserStat()
		{
		}

		public UserStat(DataRow row) : base(row)
		{
			LogType = Int(row, "log_type");
			Param1 = Int(row, "param1");
			Param2 = Text(row, "param2");
		}

		public override Dictionary<string, object> ToDictionary()
		{
			return new Dictionary<string, object> {{"log_type", LogType}, {"param1", Param1}, {"param2", Param2}};
		}
	}
}
