/*
 * The cells of the collection: Refresh fills them with every equipment or monster of the master
 * data in order, shown for one the player owns or has beaten and as a silhouette for one not yet,
 * and clears the cells left over.
 */
using App.Model.Data;
using App.Model.Database.Entities;
using App.Model.Database.Tables;
using UnityEngine;

namespace App.UI.Top
{
	public class PanelCollectionGrid : MonoBehaviour
	{
		public enum CollectionType
		{
			Equipments,
			Monsters
		}

		public void Refresh(CollectionType type)
		{
			var cells = GetComponentsInChildren<PanelCollectionGridItem>(true);
			var user = UserDataManager.GetInstance();
			var index = 0;

			if (type == CollectionType.Equipments) {
				foreach (var equipment in new Equipments().FindAll<Equipment>()) {
					if (index >= cells.Length) break;
					var cell = cells[index++];
					cell.gameObject.SetActive(true);
					if (user.Equipments.Exists(e => e.RowID == equipment.RowID)) {
						cell.SetEquipment(equipment);
					} else {
						cell.SetNotHave(equipment.Icon());
					}
				}
			} else {
				foreach (var monster in new Monsters().FindAll<Monster>()) {
					if (index >= cells.Length) break;
					var cell = cells[index++];
					cell.gameObject.SetActive(true);
					if (user.MonsterRecords.Exists(m => m.MonsterId == monster.RowID)) {
						cell.SetMonster(monster);
					} else {
						cell.SetNotHave(monster.Icon());
					}
				}
			}

			for (; index < cells.Length; index++) {
				cells[index].Clear();
			}
		}
	}
}
