/*
 * Fills the level-up panel for one cat with what its next level costs and requires, compared
 * against what the account and the cat currently have. SetCatInfo stores the cat for the button
 * handler and then branches on whether a next level-up entry exists. If one exists, each
 * requirement row, the experience-rate text, the item list and the finished markers are filled. If
 * none exists, every row is zeroed, the item list is emptied and the max-level marker is shown.
 * Pressing the level-up button opens a confirmation overlay for the stored cat.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Braralio
{
	[Serializable]
	public class RoomPanelLevelUp : PanelBase
	{
		[SerializeField, Widget("pnl_lvinfo_title/btn_levelup")] protected Button levelUpBtn;
		[SerializeField, Widget("pnl_lvinfo_title/levelup_aleart")] protected GameObject levelUpAleart;
		[SerializeField] protected GameObject maxLevelObj;
		[SerializeField, Widget("pnl_lvinfo_title/txt_catexp_tltle")] protected Text expText;
		[SerializeField] 
		[Widget("pnl_needcurrency/pnl_needgold")] protected RoomPanelLevelUpNeedz gold = new RoomPanelLevelUpNeedz();
		[SerializeField] 
		[Widget("pnl_needcurrency/pnl_needgem")] protected RoomPanelLevelUpNeedz gem = new RoomPanelLevelUpNeedz();
		[SerializeField, Widget("pnl_needaction/pnl_title_finish")] protected GameObject finishExpObj;
		[SerializeField] 
		[Widget("pnl_needaction/pnl_list/pnl_gainheart/txt_slash")] protected RoomPanelLevelUpNeedz gainHeart = new RoomPanelLevelUpNeedz();
		[SerializeField] 
		[Widget("pnl_needaction/pnl_list/pnl_talkcount/txt_slash")] protected RoomPanelLevelUpNeedz talkCount = new RoomPanelLevelUpNeedz();
		[SerializeField] 
		[Widget("pnl_needaction/pnl_list/pnl_walkcount/txt_slash")] protected RoomPanelLevelUpNeedz walkCount = new RoomPanelLevelUpNeedz();
		[SerializeField] 
		[Widget("pnl_needaction/pnl_list/pnl_feedcount/txt_slash")] protected RoomPanelLevelUpNeedz feedCount = new RoomPanelLevelUpNeedz();
		[SerializeField, Widget("pnl_needitem/pnl_title_finish")] protected GameObject finishItemObj;
		[SerializeField, Widget("pnl_needitem/pnl_list")] protected PanelNeedItem[] needItemz = new PanelNeedItem[0];
		/// <summary>
		/// Written by SetCatInfo and read at click time by the level-up handler, so SetCatInfo must
		/// run before the button can be pressed.
		/// </summary>
		CatInfo m_catInfo;

		public void SetCatInfo(CatInfo catInfo)
		{
			m_catInfo = catInfo;
			var acc = Global.account;
			var nextLevelUpData = catInfo.GetNextLevelUpData();

			// A null entry means no further level is defined, and the else branch treats that as
			// max level.
			if(nextLevelUpData != null)
			{
				var rate = catInfo.GetLevelUpRate();

				// Each row pairs a current value with the next level's need; how the pair is
				// clamped and coloured is decided in RoomPanelLevelUpNeedz.SetValue.
				gold.SetValue(acc.money.gold, nextLevelUpData.needCurrency.gold);
				gem.SetValue(acc.money.gem, nextLevelUpData.needCurrency.gem);
				gainHeart.SetValue(catInfo.exp.gainHeart, nextLevelUpData.gainHeart);
				talkCount.SetValue(catInfo.exp.talkCount, nextLevelUpData.talkCount);
				walkCount.SetValue(catInfo.exp.walkCount, nextLevelUpData.walkCount);
				feedCount.SetValue(catInfo.exp.feedCount, nextLevelUpData.feedCount);

				expText.LoadText(LocalePreserveKey.EXP_FORMAT, Global.ViewUtil.GetRateText(rate));

				// The panel array is resized to the required item count before the loop, so
				// needItemz can be indexed with the same i as the item list.
				Util.ResizeArrayPanel(ref needItemz, nextLevelUpData.needCurrency.itemz.Length);

				for(var i=0; i < nextLevelUpData.needCurrency.itemz.Length; i++)
				{
					var item = nextLevelUpData.needCurrency.itemz[i];
					needItemz[i].SetItemData(item);
				}

				// The button and its alert share one account-level flag, while the two finished
				// markers are computed separately from it.
				var isEnable = acc.IsEnableLevelUp(catInfo.id);
				levelUpBtn.gameObject.SetActive(isEnable);
				levelUpAleart.gameObject.SetActive(isEnable);

				var hasEnoyghGainHeart = acc.HasExp(catInfo.exp, nextLevelUpData);
				finishExpObj.SetActive(hasEnoyghGainHeart);

				var hasEnoughItem = acc.HasItemz(nextLevelUpData.needCurrency.itemz);
				finishItemObj.SetActive(hasEnoughItem);

				maxLevelObj.SetActive(false);


			}else {
				// A need of zero makes every row show the localised empty text instead of numbers.
				gold.SetValue(0, 0);
				gem.SetValue(0, 0);
				gainHeart.SetValue(0, 0);
				talkCount.SetValue(0, 0);
				walkCount.SetValue(0, 0);
				feedCount.SetValue(0, 0);

				expText.LoadText(LocalePreserveKey.EXP_FORMAT, 0);

				Util.ResizeArrayPanel(ref needItemz, 0);

				levelUpBtn.gameObject.SetActive(false);
				levelUpAleart.gameObject.SetActive(false);
				finishExpObj.SetActive(false);
				finishItemObj.SetActive(false);

				maxLevelObj.SetActive(true);
			}


		}

		protected override void OnStart()
		{
			// The lambda reads m_catInfo when clicked, so it confirms whichever cat was last
			// passed to SetCatInfo.
			levelUpBtn.onClick.AddListener(() =>
				{
					Global.view.room.overlay.confirmLevelUp.DoConfirm(m_catInfo);
				});

		}



	}
}
