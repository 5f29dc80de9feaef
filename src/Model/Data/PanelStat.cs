/*
 * Keeps a user's best panel count in the Param2 field of a UserStat entity. It saves through the
 * UserStats table only when a new count beats the stored one.
 */
using App.Model.Database.Entities;

namespace App.Model.Data
{
	public class PanelStat : StatAbstract
	{
		public PanelStat(UserStat userStat) : base(userStat) {}
		public void Set(int panelCount)
		{
			var entity = GetEntity();
			// int.Parse throws if Param2 does not hold a number.
			if (panelCount > int.Parse(entity.Param2))
			{
				var dbUserStat = new Database.Tables.UserStats();
				entity.Param2 = panelCount.ToString();
				dbUserStat.Save(entity);
			}
		}
	}
}
