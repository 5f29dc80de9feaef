/*
 * Parses a comma-separated list of integer codes into a floor's cards. The card count then selects
 * the panel map name and the damage taken on failure. Each FloorCard casts its code to CardTypes,
 * and static helpers map a type to an icon sprite loaded from Resources and to a display headline.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Model.Data
{

	public class FloorCards
	{
		public int Total;
		public List<FloorCard> Types;

		public FloorCards(string typesText)
		{
			// For example, "10,20,90" gives Total 3 and three cards; a blank or non-numeric entry,
			// such as one left by a trailing comma, makes int.Parse throw.
			var split = typesText.Split(',');
			Total = split.Length;

			Types = new List<FloorCard>();
			foreach (var code in split)
			{
				Types.Add(new FloorCard(int.Parse(code)));
			}
		}

		public string MapName
		{
			get
			{
				// Only counts of 8, 16, 24 and 48 have a map; any other Total logs an error and
				// returns an empty name.
				switch (this.Total)
				{
					case 8: return "Panels8";
					case 16: return "Panels16";
					case 24: return "Panels24";
					case 48: return "Panels48";
					default:
						Debug.LogError("mismatch fileds....");
						return string.Empty;
				}
			}
		}
		public int DamageFailed
		{
			get
			{
				switch (this.Total)
				{
					case 8: return 5;
					case 16: return 10;
					case 24: return 20;
					// Every Total other than 8, 16 or 24, including 48, gives 30.
					default: return 30;
				}
			}
		}
	}

	public class FloorCard
	{
		public enum CardTypes : int
		{
			Unknown,
			Search = 10,
			Monster = 20,
			Boss = 30,
			Treasure = 40,
			Trap = 50,
			Cure = 60,
			Next = 90
		}

		public CardTypes CardType;

		public FloorCard(int value)
		{
			// The cast keeps codes missing from CardTypes as they are rather than turning them
			// into Unknown; the helpers below treat them like Unknown.
			this.CardType = (CardTypes)value;
		}

		public static Sprite GetImage(CardTypes type)
		{
			string spriteName;
			switch (type)
			{
				case CardTypes.Search: spriteName = "Boots"; break;
				case CardTypes.Monster: spriteName = "Sword"; break;
				case CardTypes.Boss: spriteName = "Death"; break;
				case CardTypes.Treasure: spriteName = "Chest"; break;
				case CardTypes.Trap: spriteName = "Bomb"; break;
				case CardTypes.Cure: spriteName = "Life"; break;
				case CardTypes.Next: spriteName = "Gate"; break;
				default:
					return null;
			}
			// Resources.Load returns null if no sprite with this name exists under Sprites/Icons.
			return Resources.Load<Sprite>("Sprites/Icons/" + spriteName);
		}

		public static string GetHeadline(CardTypes type)
		{
			string text;
			switch (type)
			{
				case CardTypes.Search: text = "探索"; break;
				case CardTypes.Monster: text = "モンスター"; break;
				case CardTypes.Boss: text = "ボス"; break;
				case CardTypes.Treasure: text = "宝箱"; break;
				case CardTypes.Trap: text = "トラップ"; break;
				case CardTypes.Cure: text = "回復"; break;
				case CardTypes.Next: text = "扉"; break;
				// Unknown and unlisted types get an empty headline.
				default:
					text = string.Empty; break;
			}
			return text;
		}
	}
}
