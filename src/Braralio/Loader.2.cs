/*
 * Enums for sound triggers, speak checks, product slots, NPCs, achievements, locales, items and
 * memos. Except where a value is set explicitly, members count up from the previous value in
 * declaration order, so inserting a member shifts every later value.
 */
using UnityEngine;

namespace Braralio
{
	public enum SfxTriggerType
	{
		Open,
		Click,
	}

	public enum SpeakCheckType
	{
		None,
		Mileage,
		Job,
		Achieve,
		Sick,
		Hungry,
		Event,
	}

	public enum ProductSlotType
	{
		None,
		PeddlerEquip,
		PeddlerFood,
		PeddlerHeal,
		PeddlerConsume,
	}

	public enum NpcType
	{
		None,

		Butler,
		CatGod,
		Peddler,
		GemBoy,
		GoldBoy,
		HeartBoy,
	}

	public enum AchieveType
	{
		None,

		Once,
		Chain,
	}

	public enum AchieveTargetType
	{
		None = 0,

		// 100 : 일반
		G_BuyEquipCount = 100,
		G_GainGold,
		G_UseGold,
		G_GainGem,
		G_UseGem,
		G_UseHeart,
		G_FinishJob,

		// 200 : 고양이
		C_UnlockCount = 200,
		C_LevelUpCount,
		C_HealCount,
		C_GainHeart,
		C_TalkCount,
		C_WalkCount,
		C_FeedCount,
		C_ToyCount,
		C_GainMemoCount,
	}


	public enum LocaleType
	{
		Korean,
		Japanese,
		English,
	}

	public enum ItemType
	{
		None,

		Consumable,
		Miscellaneous,
		Furniture,
		Food,
	}

	public enum ItemEquipType
	{
		None = 0,

		Wallpaper,
		Floortile,
		Rug,
		Picture,
		Window,
		Cattower,
		Table,
		Chair,
		Catbed,
		Floordeco,
		Cattoilet,
		Feedbowl,

		/// <summary>
		/// With Wallpaper at 1, Max is 13, one past Feedbowl, so it equals the number of members
		/// before it, None included.
		/// </summary>
		Max,	// CAUTION!! 얘는 맨 끝에!!
	}

	public enum ItemUseType
	{
		None = 0,

		Food,
		Toy,
		Heal,
		Rename,
		GetGold,
		GetGem,
	}

	public enum MemoType
	{
		None,
		NormalMemo,
		MemoryMemo,
	}
}
