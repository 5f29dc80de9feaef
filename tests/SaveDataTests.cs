/*
 * Tests of user save data: each test resets the engine, sets up the UserDataManager singleton,
 * changes its in-memory state, and then reads rows back through new table objects (Users,
 * UserEquipments, UserItems and others) to see what actually reached the database. Together the
 * tests fix which changes are written only by Sync or SyncTemporary and which are written at once,
 * the limits on free points and equipment, and how floors, stages and monsters in the master data
 * join up.
 */
using System.IO;
using System.Linq;
using App.Model.Data;
using App.Model.Database.Entities;
using App.Model.Database.Tables;
using App.UI.Top;
using UnityEngine;
using Xunit;
using Reason = App.Model.Data.UserDataManager.EquipmentReason;

public class SaveDataTests
{
	/// <summary>
	/// Engine.Reset runs before GetInstance, so Setup acts on the singleton as it exists in the
	/// reset world rather than on one carrying an earlier test's state.
	/// </summary>
	static UserDataManager Fresh()
	{
		Engine.Reset();
		var ud = UserDataManager.GetInstance();
		ud.Setup();
		return ud;
	}

	[Fact]
	public void FirstStartMakesUserAndHealsZeroHP()
	{
		Engine.Reset();
		new GameObject("User").AddComponent<UserController>();
		// One Step lets the new UserController start, and the assertions below expect that start
		// to have made the database file and the user row.
		Engine.Step();
		var path = AppPrefs.GetDatabasePath();
		Assert.True(File.Exists(path));
		Assert.StartsWith(Application.persistentDataPath, path);
		var ud = UserDataManager.GetInstance();
		Assert.Equal(UserDataManager.FirstAvatarId, ud.EquipAvatar.RowID);
		Assert.Equal(ud.MaxHP, new Users().Find().HP);

		// Saving zero HP and then starting a second controller checks two things: a user with no
		// HP is healed to MaxHP on start, and that start reuses the existing row, since only one
		// User row is found afterwards.
		ud.HP = 0;
		ud.Sync();
		new GameObject("User").AddComponent<UserController>();
		Engine.Step();
		Assert.Equal(ud.MaxHP, new Users().Find().HP);
		Assert.Single(new Users().FindAll<User>());
	}

	[Fact]
	public void PointsFollowFreePointsAndEquipment()
	{
		var ud = Fresh();
		// With no free points the assignment does nothing. Trace: 3 points are added; HP takes 2;
		// ATK asks for 5 but gets only the 1 left, so nothing remains unassigned and
		// CanAssignExtra is false. Assigning −5 to HP stops at 0 and returns its 2 points, which
		// puts MaxHP back at BaseHP.
		ud.AssignHPExtra(1);
		Assert.Equal(0, ud.HPExtra);
		ud.AddExtraPoint(3);
		ud.AssignHPExtra(2);
		ud.AssignATKExtra(5);
		Assert.Equal((2, 1, 0, false), (ud.HPExtra, ud.AtkExtra, ud.UnAssignExtraPoint, ud.CanAssignExtra()));
		Assert.Equal(UserDataManager.BaseHP + 2 * UserDataManager.HPPerExtra, ud.MaxHP);
		ud.AssignHPExtra(-5);
		Assert.Equal((0, 2, UserDataManager.BaseHP), (ud.HPExtra, ud.UnAssignExtraPoint, ud.MaxHP));

		var equipments = new Equipments();
		// Rows 3 and 4 are first held temporarily, saved by SyncTemporary and then equipped; the
		// expected totals depend on the master data for those two rows.
		ud.AddTemporaryEquipment(equipments.FindById<Equipment>(3));
		ud.AddTemporaryEquipment(equipments.FindById<Equipment>(4));
		ud.SyncTemporary();
		ud.Equipments.ForEach(ud.Equip);
		Assert.Equal((1 + 12, 8), (ud.AtkTotal, ud.DefTotal));
	}

	[Fact]
	public void TreasureIsFoundSyncedOrDropped()
	{
		var ud = Fresh();
		var floor = new Floors().FindByStep(1);
		var found = floor.GetRandomEquipment();
		Assert.Contains(found.Name, floor.GetAvailableTreasureNames());
		Assert.Equal(Reason.Ok, ud.CanGetEquipment(found));
		// Temporary equipment already counts as held, and ClearTemporary makes it gettable again.
		ud.AddTemporaryEquipment(found);
		Assert.Equal(Reason.AlreadyHave, ud.CanGetEquipment(found));
		ud.ClearTemporary();
		Assert.Equal(Reason.Ok, ud.CanGetEquipment(found));

		ud.AddTemporaryEquipment(found);
		ud.SyncTemporary();
		Assert.Equal(found.RowID, new UserEquipments().FindAll<UserEquipment>().Single().EquipmentId);
		Assert.Equal(Reason.AlreadyHave, ud.CanGetEquipment(found));
		var rest = new Equipments().FindAll<Equipment>().Where(e => e.RowID != found.RowID).ToList();
		// One saved piece plus EquipmentLimit − 1 temporary ones fill the limit, so the next piece
		// gives ReachLimit.
		rest.Take(UserDataManager.EquipmentLimit - 1).ToList().ForEach(ud.AddTemporaryEquipment);
		Assert.Equal(Reason.ReachLimit, ud.CanGetEquipment(rest.Last()));
	}

	[Fact]
	public void BestPanelCountPerFloor()
	{
		Fresh();
		// The stage 1 and stage 2 entries use the two LogType forms, the FloorCardType key cast to
		// int and UserStat.Type.Panel, and the listing returns both as panel stats.
		var second = new UserStat { LogType = (int) UserStats.Keys.FloorCardType, Param1 = 2, Param2 = "0" };
		new PanelStat(second).Set(6);
		new PanelStat(new UserStat { LogType = UserStat.Type.Panel, Param1 = 1, Param2 = "0" }).Set(4);
		var saved = new PanelStat(new UserStats().FindPanelByStageId(2));
		// Setting 2 on a stage that holds 6 leaves 6, while setting 8 replaces it: only a higher
		// count is kept.
		saved.Set(2);
		Assert.Equal(new[] {"1:4", "2:6"}, StatAbstract.GetListPanelStats().Select(s => s.GetEntity().Param1 + ":" + s.GetEntity().Param2));
		saved.Set(8);
		Assert.Equal("8", StatAbstract.GetListPanelStats().Single(s => s.GetEntity().Param1 == 2).GetEntity().Param2);
		Assert.IsType<PanelStat>(StatAbstract.newInstance(second));
		Assert.Null(StatAbstract.newInstance(new UserStat { LogType = 2 }));
	}

	[Fact]
	public void AvatarsItemsAndMonstersReadBack()
	{
		var ud = Fresh();
		var potion = new Items().FindById<Item>(1);
		// Trace: 5 + 2 potions, minus one use, leaves 6 in a single row. Using an item that is not
		// held returns false.
		ud.AddItem(potion, 5);
		ud.AddItem(potion, 2);
		Assert.True(ud.UseItem(potion));
		Assert.False(ud.UseItem(new Items().FindById<Item>(2)));
		ud.AddAvatar(2, false);
		// Avatar 3 is added twice but stored once. The call with true makes it the user's avatar,
		// and the later call with false doesn't undo that. Avatar 1 in the expected list is the
		// first avatar given at setup.
		ud.AddAvatar(3, true);
		ud.AddAvatar(3, false);
		var lastBoss = new Stages().FindListByStageId(301).Single().factoryMonster(9);
		ud.AddMonsterRecord(lastBoss);
		ud.AddMonsterRecord(lastBoss);
		ud.Sync();

		Assert.Equal(6, new UserItems().FindAll<UserItem>().Single().Count);
		Assert.Equal(new[] {1, 2, 3}, new UserAvatars().FindAll<UserAvatar>().Select(a => a.AvatarId));
		Assert.Equal(3, new Users().Find().AvatarId);
		Assert.Equal(2, new UserMonsters().FindAll<UserMonster>().Single(m => m.MonsterId == 9).Count);
	}

	[Fact]
	public void SetupKeepsStatusTheFloorIsWrittenAtOnceTheRestBySync()
	{
		var ud = Fresh();
		ud.CurrentFloor = 3;
		ud.HP = 7;
		ud.AddExtraPoint(2);
		// A second Setup keeps the in-memory values, but only CurrentFloor was written at once:
		// until Sync the saved row still has BaseHP and 0 points.
		ud.Setup();
		Assert.Equal((7, 3, 2), (ud.HP, ud.CurrentFloor, ud.ExtraPoint));
		var saved = new Users().Find();
		Assert.Equal((UserDataManager.BaseHP, 3, 0), (saved.HP, saved.CurrentFloor, saved.ExtraPoint));
		ud.Sync();
		saved = new Users().Find();
		Assert.Equal((7, 3, 2), (saved.HP, saved.CurrentFloor, saved.ExtraPoint));
	}

	[Fact]
	public void MasterDataJoinsUp()
	{
		Fresh();
		var floors = new Floors();
		var stages = new Stages();
		// Card totals for steps 1 to 4 are 8, 16, 24 and 48, and step 5 has no floor.
		Assert.Equal(new[] {8, 16, 24, 48}, new[] {1, 2, 3, 4}.Select(step => floors.FindByStep(step).Cards.Total));
		Assert.Null(floors.FindByStep(5));
		foreach (var floor in new[] {1, 2, 3, 4}.Select(floors.FindByStep))
		{
			foreach (var stage in stages.FindListByStageId(floor.StageId).Concat(stages.FindListByStageId(floor.BossStageId)))
			{
				// randomOne is expected to pick only among the stage's own MonsterIds, for every
				// normal and boss stage.
				Assert.Contains(stage.randomOne().RowID, stage.MonsterIds);
			}
		}
		var lastBoss = stages.FindListByStageId(floors.FindByStep(4).BossStageId).Single();
		Assert.True(lastBoss.StageId > 300 && lastBoss.factoryMonster(9).IsBoss);
	}
}
