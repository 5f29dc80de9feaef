/*
 * Holds one stored record and picks the statistic subclass for it by log type; the list loader
 * skips that check and wraps every queried record as a panel statistic.
 */
using System.Collections.Generic;
namespace App.Model.Data
{
	using App.Model.Database.Entities;
	using App.Model.Database.Tables;
	using UnityEngine;

	public class StatAbstract
	{
		private UserStat entity;

		public StatAbstract (UserStat userStat)
		{
			this.entity = userStat;
		}

		public static StatAbstract newInstance(UserStat userStat)
		{
			// Only log type 1 gives an object, so callers must handle null for any other type.
			switch (userStat.LogType) {
				case UserStat.Type.Panel:
					return new PanelStat (userStat);
				default:
					break;
				}
			return null;
		}

		public UserStat GetEntity ()
		{
			return entity;
		}

		public static List<PanelStat> GetListPanelStats() {
			UserStats userStats = new UserStats ();
			List<UserStat> entities = userStats.FindListPanel ();

			List<PanelStat> panelStats = new List<PanelStat> ();
			// Every record is wrapped as PanelStat without checking LogType, unlike newInstance.
			foreach (UserStat entity in entities) {
				panelStats.Add(new PanelStat(entity));
			}
			return panelStats;
		}
	}
}
