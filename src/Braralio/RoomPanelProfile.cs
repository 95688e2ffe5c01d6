/*
 * Fills the profile panel for one cat from its static data, its favourites and the account's other
 * cats. It then hands the same cat to the letter and food sub-lists. Item, state and friend
 * lookups go through First by id. A missing item or friend falls back to the localised empty key
 * or its resolved text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

namespace Braralio
{
	[Serializable]
	public class RoomPanelProfile : PanelBase
	{
		[SerializeField, Widget("pnl_head/img_cat")] Image portraitImage;
		[SerializeField, Widget("pnl_head/info_cat/pbl_catname/txt_right/txt_catname")] Text nameText;
		[SerializeField, Widget("pnl_head/info_cat/pbl_gender/txt_right/txt_gender")] Text genderText;
		[SerializeField, Widget("pnl_head/info_cat/pbl_catlevel/txt_right/txt_catlv")] Text lvText;
		[SerializeField, Widget("pnl_detail/pnl_list (1)/txt_right/Text")] Text personalityText;
		[SerializeField, Widget("pnl_detail/pnl_list (2)/txt_right/Text")] Text bestFurnitureText;
		[SerializeField, Widget("pnl_detail/pnl_list (3)/txt_right/Text")] Text healthText;
		[SerializeField, Widget("pnl_detail/pnl_list (4)/txt_right/Text")] Text hobbyText;
		[SerializeField, Widget("pnl_detail/pnl_list (5)/txt_right/Text")] Text bestFoodText;
		[SerializeField, Widget("pnl_detail/pnl_list (6)/txt_right/Text")] Text worstFoodTest;
		[SerializeField, Widget("pnl_detail/pnl_list (7)/txt_right/Text")] Text roomGradeText;
		[SerializeField, Widget("pnl_detail/pnl_list (8)/txt_right/Text")] Text bestCatText;
		[SerializeField, Widget("pnl_detail/pnl_list (9)/txt_right/Text")] Text worstCatTest;
		[SerializeField, Widget("pnl_letterlist")] public RoomPanelLetterList letterList = new RoomPanelLetterList();
		[SerializeField, Widget("pnl_foodlist")] public RoomPanelFoodList foodList = new RoomPanelFoodList();


		public void SetCatInfo(CatInfo catInfo)
		{
			var acc = Global.account;
			// The empty value comes in two forms: the key, for LoadText calls that are given keys
			// from data, and the resolved text, for SetLocaleText calls that are given cat names.
			var empty = LocalePreserveKey.EMPTY_STRING.ToKey();
			var emptyText = Global.ViewUtil.GetLocaleText(empty);

			portraitImage.LoadSprite(Global.ViewUtil.GetSpriteName(catInfo.data, CatSpriteTag.Face));
			nameText.SetLocaleText(catInfo.GetCatName());
			genderText.LoadText(catInfo.data.stringGroup.gender);
			lvText.text = catInfo.level.ToString();
			personalityText.LoadText(catInfo.data.stringGroup.personality);

			var bestItem = Global.data.item.First(catInfo.favorite.bestEquipId);
			bestFurnitureText.LoadText(bestItem != null ? bestItem.itemName : empty);

			var state = Global.data.catState.First(catInfo.state.type);
			healthText.LoadText(state.name);

			// hobbyIndex indexes the cat's hobby list directly, so it must be within its bounds;
			// an entry for which IsExist is false shows the empty key.
			var hobby = catInfo.data.stringGroup.hobbyz[catInfo.favorite.hobbyIndex];
			hobbyText.LoadText(hobby.IsExist() ? hobby : empty);

			var bestFood = Global.data.item.First(catInfo.favorite.bestFoodId);
			bestFoodText.LoadText(bestFood != null ? bestFood.itemName : empty);

			var worstFood = Global.data.item.First(catInfo.favorite.worstFoodId);
			worstFoodTest.LoadText(worstFood != null ? worstFood.itemName : empty);
				
			// Clamping keeps the index inside the comment list. For example, grade 7 with 5
			// comments uses index 4, and a negative grade uses 0. The list must not be empty.
			var roomGrade = Mathf.Clamp(catInfo.roomGrade, 0, catInfo.data.stringGroup.roomCommentz.Length - 1);
			var roomGradeComment = catInfo.data.stringGroup.roomCommentz[roomGrade];
			roomGradeText.LoadText(roomGradeComment);

			// Friends are looked up only among the account's own cats, so a friend id that is not
			// in the house shows the empty text.
			var bestCat = acc.house.braralio.First(catInfo.favorite.bestFriendId);
			bestCatText.SetLocaleText(bestCat != null ? bestCat.GetCatName() : emptyText);
			var worstCat = acc.house.braralio.First(catInfo.favorite.worstFriendId);
			worstCatTest.SetLocaleText(worstCat != null ? worstCat.GetCatName() : emptyText);

			letterList.SetCatInfo(catInfo);
			foodList.SetCatInfo(catInfo);
		}

	}
}
