/*
 * Holds an item id and its count; UserDataManager changes Count and saves the row, and rows at 0
 * stay saved while its Items property leaves them out.
 */
using System.Collections.Generic;
using App.Model.Database.Tables;

namespace App.Model.Database.Entities
{
	/// <summary>
	/// How many of an item the player holds.
	/// </summary>
	public class UserItem : AbstractEntity
	{
		public int ItemId;
		public int Count;
		private Item masterData;

		public UserItem()
		{
		}

		public UserItem(DataRow row) : base(row)
		{
			ItemId = Int(row, "item_id");
			Count = Int(row, "count");
		}

		public Item MasterData
		{
			// Looked up once and cached; a null result is queried again on the next read.
			get { return masterData ?? (masterData = new Items().FindById<Item>(ItemId)); }
		}

		public override Dictionary<string, object> ToDictionary()
		{
			return new Dictionary<string, object> {{"item_id", ItemId}, {"count", Count}};
		}
	}
}
