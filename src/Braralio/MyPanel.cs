/*
 * Drives the room screen's bottom panels: an inventory with filter tabs and a detail pane, office
 * job rows with timers, management toggles, a shop with a product pane and a refresh countdown,
 * and per-cat food and letter lists. Each panel's fields carry Widget path attributes, OnStart
 * registers button and toggle listeners, and Refresh or Set methods rebuild the view from
 * Global.account and Global.data. User actions go to Global.model, and follow-up popups go to
 * Global.view.room.overlay. Slots keep the item, index or memo they last showed, so their
 * listeners act on that record rather than reading the view again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Braralio
{
	[Serializable]
	public class RoomPanelBottomInven : PanelBase
	{
		[SerializeField, Widget("pnl_ItemInfo_forBag")
		] public RoomPanelBottomInvenSelection selection = new RoomPanelBottomInvenSelection();
		
		[SerializeField, Widget("pnl_main_inven/Scroll View/Viewport/menu_inventory")
		] private RoomPanelBottomInvenSlot[] slotz;

		[SerializeField, Widget("pnl_filter/Viewport/Content")
		] private RoomPanelInvenFilter[] filterz = new RoomPanelInvenFilter[0];
		
		[SerializeField, Widget("pnl_main_inven/Scroll View/Viewport/menu_inventory")
		] private ToggleGroup toggleGroup;

		[SerializeField, Widget("pnl_main_inven/Scroll View")
		] private ScrollRect scrollRect;
		
		/// <summary>
		/// Index into ConstValue.FILTERZ for the tab currently shown; Refresh reads it to choose
		/// which items to list.
		/// </summary>
		private int m_filterIndex;

		protected override void OnStart()
		{
			selection.Close();
			// Sizes the filter tab array to the FILTERZ count before the loop below indexes
			// filterz[i] up to that count.
			Util.ResizeArrayPanel(ref filterz, ConstValue.FILTERZ.Length);
			for (int i = 0; i < ConstValue.FILTERZ.Length; i++)
			{
				var slot = filterz[i];
				// Copies the loop counter, because a C# for-loop variable is shared by every
				// closure; without the copy each tab would call SetFilter with the final value of
				// i.
				var filterIndex = i;
				// The listener ignores the bool, so it runs when a tab turns off as well as when
				// it turns on.
				slot.filterBtn.onValueChanged.AddListener((val) => SetFilter(filterIndex));
			}
		}

		protected override void OnOpened()
		{
			selection.Close();
			// Forcing the first tab on fires its listener only if that tab changes state, and that
			// listener calls SetFilter(0) and so Refresh.
			var filter = filterz[0];
			filter.filterBtn.isOn = true;
			UnselectItem();
			// A vertical scrollbar value of 1 is the top end for the default bottom-to-top
			// direction, so the list starts scrolled to its top.
			scrollRect.verticalScrollbar.value = 1f;
		}

		private void SetFilter(int filterIndex)
		{
			m_filterIndex = filterIndex;
			Refresh();
			scrollRect.verticalScrollbar.value = 1f;			
		}

		public void UnselectItem()
		{
			toggleGroup.SetAllTogglesOff();
		}
		
		public void Refresh()
		{
			var account = Global.account;
			var inven = account.inven;
			var filter = ConstValue.FILTERZ[m_filterIndex];
			var itemz = inven.GetHavedItemz(filter.filterType, filter.filterEquipType);
			// Sizes the slot array to the item count before the loop writes slotz[i].
			Util.ResizeArrayPanel(ref slotz, itemz.Length);
			for (int i = 0; i < itemz.Length; i++)
			{				
				var itemInfo = itemz[i];
				var slot = slotz[i];
				slot.SetItemInfo(itemInfo);
			}
			for (int i = 0; i < filterz.Length; i++)
			{
				var slot = filterz[i];
				var filter_i = ConstValue.FILTERZ[i];
				slot.filterName.LoadText(Global.ViewUtil.GetItemTypeString(filter_i.filterType, filter_i.filterEquipType));
			}
		}
	}

	[Serializable]
	public class RoomPanelBottomInvenSelection : PanelBase
	{
		[SerializeField, Widget("pnl_iteminfo/item_name/txt_itemname")
		] private Text itemNameText;
		
		[SerializeField, Widget("pnl_iteminfo/item_type/txt_itemtype")
		] private Text itemTypeText;

		[SerializeField, Widget("item_desc/txt_itemdesc")
		] private Text itemDescText;

		[SerializeField, Widget("slot_item/img_item")
		] private Image iconImage;

		[SerializeField, Widget("slot_item/img_item/img_stack")
		] private GameObject stackObj;
		[SerializeField, Widget("slot_item/img_item/img_stack/txt_stack")
		] private Text stackText;

		[SerializeField, Widget("btn_group/btn_equip")
		] private Button equipBtn;
		[SerializeField, Widget("btn_group/btn_use")
		] private Button useBtn;
		[SerializeField, Widget("btn_group/btn_takeoff")
		] private Button takeoffBtn;
		
		[SerializeField, Widget("pnl_use_guide")
		] private GameObject guideObj;
		[SerializeField, Widget("pnl_use_guide/txt_guide")
		] private Text guideText;
		
		
		/// <summary>
		/// Record that was last shown. The equip, take-off and use handlers read it when a button
		/// is clicked.
		/// </summary>
		private ItemSlotInfo m_itemInfo;
		
		/// <summary>
		/// Fills the detail pane from one inventory entry and stores it for the button handlers.
		/// </summary>
		public void SetItemInfo(ItemSlotInfo itemInfo)
		{
			var account = Global.account;
			var curCat = Global.view.room.curCat;
			var item = itemInfo.data;
			itemNameText.LoadText(item.itemName);
			itemTypeText.LoadText(Global.ViewUtil.GetItemTypeString(item));
			itemDescText.LoadText(item.itemDesc);
			var sprite = Loader.inst.GetSprite(item.iconName);
			iconImage.type = Image.Type.Simple;
			iconImage.sprite = sprite;
			if (item.isStackable)
			{
				stackObj.SetActive(true);
				stackText.text = itemInfo.amount.ToString();
			}
			else
			{
				stackObj.SetActive(false);
			}

			if (item.isEquipable)
			{
				// Exactly one of equip or take off is shown: take off when the item is already
				// equipped on the cat currently in the room, and equip otherwise.
				equipBtn.gameObject.SetActive(itemInfo.equipCatId != curCat.id);
				takeoffBtn.gameObject.SetActive(itemInfo.equipCatId == curCat.id);
			}
			else
			{
				equipBtn.gameObject.SetActive(false);
				takeoffBtn.gameObject.SetActive(false);
			}

			if (item.isUsable)
			{
				// A NONE key means the item can be used on the current cat now. Any other key
				// disables the button and is shown as guide text.
				var useKey = account.IsEnableUseAtInven(item.id, curCat);
				useBtn.interactable = (useKey == LocalePreserveKey.NONE);
				useBtn.gameObject.SetActive(true);
				if (useKey != LocalePreserveKey.NONE)
				{
					guideObj.SetActive(true);
					guideText.LoadText(useKey);
				}
				else
				{
					guideObj.SetActive(false);					
				}
			}
			else
			{
				useBtn.gameObject.SetActive(false);
				guideObj.SetActive(false);
			}
			// Stored last, so the handlers see the entry whose details are on screen.
			m_itemInfo = itemInfo;
		}

		protected override void OnStart()
		{
			equipBtn.onClick.AddListener(() =>
			{
				var curCat = Global.view.room.curCat;
				// Each handler closes the pane before acting. Equip and take-off then clear the
				// inventory selection so no slot stays highlighted.
				Close();
				Global.model.EquipItem(curCat.id, m_itemInfo.id);
				Global.view.room.overlay.bottomInven.UnselectItem();
				// Shows the item's feedback comment for the current cat, chosen by the cat's index
				// into feedbackz.
				Global.view.room.overlay.confirmSpeak.DoConfirm(new ConfirmSpeakInfo(curCat, m_itemInfo.data.feedbackz[curCat.index].comment));
			});
			takeoffBtn.onClick.AddListener(() =>
			{
				var curCat = Global.view.room.curCat;
				Close();
				Global.model.TakeoffItem(m_itemInfo.id);
				Global.view.room.overlay.bottomInven.UnselectItem();
			});
			useBtn.onClick.AddListener(() =>
			{
				Close();
				// Rename items skip UseItem here. The name confirm popup receives the whole entry
				// instead.
				if (m_itemInfo.data.useType != ItemUseType.Rename)
				{
					Global.model.UseItem(Global.view.room.curCat.id, m_itemInfo.id);					
					Global.view.room.overlay.bottomInven.UnselectItem();
				}
				else
				{
					Global.view.room.overlay.confirmName.DoConfirm(m_itemInfo);
				}
			});
		}
	}

	[Serializable]
	public class RoomPanelBottomInvenSlot : PanelBase
	{
		[SerializeField, Widget("") ] protected Toggle toggle;
		[SerializeField, Widget("ItemName") ] protected Text itemNameText;
		[SerializeField, Widget("img_itembg/ItemIcon") ] protected Image iconImage;
		[SerializeField, Widget("img_itembg/img_equipmark") ] protected GameObject equipObj;
		[SerializeField, Widget("img_itembg/stacks") ] protected GameObject stackObj;
		[SerializeField, Widget("img_itembg/stacks/txt_stack") ] protected Text stackText;

		private ItemSlotInfo m_itemInfo;


		protected override void OnStart()
		{
			toggle.onValueChanged.AddListener(OnChange);
		}

		/// <summary>
		/// Only a toggle turning on updates the detail pane. Turning off, including
		/// SetAllTogglesOff, leaves the pane as it is.
		/// </summary>
		private void OnChange(bool val)
		{
			if (val)
			{
				Global.view.room.overlay.bottomInven.selection.SetItemInfo(m_itemInfo);
			}
		}
		/// <summary>
		/// A null entry hides the slot, which lets a reused slot array show fewer items than it
		/// holds.
		/// </summary>
		public void SetItemInfo(ItemSlotInfo itemInfo)
		{
			m_itemInfo = itemInfo;
			if (itemInfo != null)
			{
				Open();
				var item = itemInfo.data;
				itemNameText.LoadText(item.itemName);
				var sprite = Loader.inst.GetSprite(item.iconName);
				iconImage.type = Image.Type.Simple;
				iconImage.sprite = sprite;

				if (item.isStackable)
				{	
					stackObj.SetActive(true);
					stackText.text = itemInfo.amount.ToString();
					// Stackable items show a count and never the equip mark. Non-stackable items
					// show the mark when equipCatId.IsExist() is true.
					equipObj.SetActive(false);
				}
				else
				{
					stackObj.SetActive(false);
					equipObj.SetActive(m_itemInfo.equipCatId.IsExist());
				}
				// Items of type None stay listed, but their toggle cannot be selected and their
				// name uses the unusable colour.
				var enable = (itemInfo.data.type != ItemType.None);
				toggle.interactable = enable;
				itemNameText.color = Global.ViewUtil.GetUsableColor(enable);
			}
			else
			{
				Close();
			}
		}
	}

	[Serializable]
	public class RoomPanelBottomJob : PanelBase
	{
		[SerializeField, Widget("pnl_jobs")
		] protected RoomPanelBottomJobSlot[] slotz;

		protected override void OnStart()
		{
			// Each slot's position becomes its index into Global.account.office.jobz, so the slot
			// order must match the job list order.
			for (int i = 0; i < slotz.Length; i++)
			{
				var slot = slotz[i];
				slot.SetIndex(i);
			}
		}

		public void Refresh()
		{
			for (int i = 0; i < slotz.Length; i++)
			{
				var slot = slotz[i];
				slot.Refresh();
			}
		}
	}

	[Serializable]
	public class RoomPanelBottomJobSlot : PanelBase
	{
		[SerializeField, Widget("slot_icon/img_jobicon")
		] private Image iconImage;

		[SerializeField, Widget("pnl_jobname/Text")
		] private Text jobNameText;
		
		[SerializeField, Widget("pnl_progressbar/txt_remaintime")
		] private Text remainTimeText;
		
		[SerializeField, Widget("pnl_right/txt_jobreward")
		] private Text rewardGoldText;
		
		[SerializeField, Widget("pnl_reqheart")
		] private GameObject reqHeartObj;

		[SerializeField, Widget("pnl_reqheart/Text")
		] private Text reqHeartText;

		[SerializeField, Widget("pnl_progressbar/Fill")
		] private Image progressImage;

		[SerializeField, Widget("pnl_right/pnl_normal")
		] private GameObject normalStateObj;
		
		[SerializeField, Widget("pnl_right/pnl_ing")
        ] private GameObject progressStateObj;

		[SerializeField, Widget("pnl_right/pnl_finish")
        ] private GameObject finishStateObj;
		
		[SerializeField, Widget("pnl_right/pnl_normal")
		] private Button startBtn;

		[SerializeField, Widget("pnl_right/pnl_finish")
		] private Button finishBtn;

		/// <summary>
		/// Position in office.jobz, set once by the parent's OnStart.
		/// </summary>
		private int m_index;

		public void SetIndex(int index)
		{
			m_index = index;
		}

		protected override void OnStart()
		{
			startBtn.onClick.AddListener(() =>
			{
				// The heart check is taken before StartJob runs, so the sound depends on the
				// hearts held at the moment of the click.
				var starts = Global.account.money.heart >= Global.account.office.jobz[m_index].data.needHeart;
				Global.model.StartJob(m_index);
				Debug.Log(Global.view.room.overlay.bottomJob.gameObject);
				Debug.Log(Global.account.office.jobz[m_index].data.needHeart);
				if (starts)
				{
					Global.view.room.overlay.bottomJob.gameObject.GetComponent<SfxComponent>().Play();
				}
			});

			finishBtn.onClick.AddListener(() =>
			{
				// The job id is read before FinishJob runs, so the reward confirm gets the job as
				// it was when clicked.
				var jobInfo = Global.account.office.jobz[m_index];
				Global.view.room.overlay.confirmReward.DoConfirmJob(jobInfo.id);
				Global.model.FinishJob(m_index);
			});
		}

		/// <summary>
		/// Rebuilds the row every frame, which keeps the countdown and progress bar current.
		/// </summary>
		protected override void OnUpdate()
        {
			Refresh();
		}

		//아이콘 네임 T/F 진행막대(formula) 남은시간 리워드재화 버튼status 
		public void Refresh()
        {
			var jobInfo = Global.account.office.jobz[m_index];
			var data = Global.data.job.First(jobInfo.id);
			// Duration is in minutes; needSec converts it to seconds.
			var needSec = data.duration * 60;
			var remainSec = 0;
			iconImage.sprite = Loader.inst.GetSprite(data.icon);
			jobNameText.LoadText(data.jobName);			
			
			// A startSec of 0 or less means the job has not started. The normal state is shown
			// with the full duration remaining and an empty bar.
			if (jobInfo.startSec > 0)
			{
				var curSec = Global.model.GetCurSec();
				{
					// The row finishes only when elapsed time is strictly greater than needSec.
					// Example: duration 5 gives needSec 300; with startSec 1000 and curSec 1200,
					// 200 seconds have elapsed, so the job is in progress with remainSec 100.
					if (needSec < (curSec - jobInfo.startSec))
					{
						normalStateObj.SetActive(false);
						progressStateObj.SetActive(false);
						finishStateObj.SetActive(true);
						remainSec = 0;
					}
					else
					{
						normalStateObj.SetActive(false);
						progressStateObj.SetActive(true);
						finishStateObj.SetActive(false);
						remainSec = needSec - (curSec - jobInfo.startSec);
					}
				}
				progressImage.fillAmount = 0f;
			}
			else
			{
				remainSec = needSec;
				normalStateObj.SetActive(true);
				progressStateObj.SetActive(false);
				finishStateObj.SetActive(false);
			}
			// Fraction of the job done. In the example above this is (300 − 100) / 300 ≈ 0.667,
			// and TimeSpan(0,0,100) shows as 0 h 1 m 40 s.
			var easy = (float)((double)(needSec - remainSec) / (double)needSec);
			var ts = new TimeSpan(0, 0, remainSec);
			var remainTime = Global.ViewUtil.GetTimeText(ts.Hours, ts.Minutes, ts.Seconds);
			remainTimeText.text = remainTime;
			progressImage.fillAmount = easy;
			rewardGoldText.text = data.goldReward.ToString();
			if (data.needHeart > 0)
			{
				// The cost is shown as a negative number, so a needHeart of 3 displays as "-3".
				reqHeartText.text = (-data.needHeart).ToString();
				reqHeartObj.SetActive(true);
			}
			else
			{
				reqHeartObj.SetActive(false);
			}
		}

	}

	[Serializable]
	public class RoomPanelBottomManage : PanelBase
	{
		[SerializeField, Widget("pnl_manage_btns/btn_achiv/pnl_achiv_popout")
		] public RoomPanelAchieve achieve = new RoomPanelAchieve();

		[SerializeField, Widget("pnl_manage_btns/btn_naming/pnl_naming_popout")
		] public RoomPanelManageNaming naming = new RoomPanelManageNaming();

		[SerializeField, Widget("pnl_manage_btns/btn_language/pnl_naming_popout")
	    ] public RoomPanelManageLanuage language = new RoomPanelManageLanuage();

		[SerializeField, Widget("pnl_manage_btns/btn_sound/pnl_sound_popout")
        ] public RoomPanelManageSound sound = new RoomPanelManageSound();

		[SerializeField, Widget("pnl_manage_btns/btn_tutorial_clear")]
		public Toggle tutorialClearButton;

		public void Refresh()
		{
			achieve.Refresh();
			sound.Refresh();
		}

		protected override void OnStart()
		{
			// Any change to the toggle reloads scene 0. Only switching it on clears the tutorial
			// first.
			tutorialClearButton.onValueChanged.AddListener(val =>
			{
				if (val)
				{
					Global.model.ClearTutorial();
				}
				SceneManager.LoadScene(0);
			});
		}
	}
	
	[Serializable]
	public class RoomPanelBottomShop : PanelBase
	{
		[SerializeField, Widget("menu_goods")
		] private PanelProductSlot[] slotz;
		
		[SerializeField, Widget("pnl_ItemInfo")
		] private PanelProductSelection selection = new PanelProductSelection();
		
		[SerializeField, Widget("menu_goods")
		] private ToggleGroup toggleGroup;
		
		[SerializeField, Widget("txt_RefreshTime")
	    ] private Text refreshSecText;
		
		/// <summary>
		/// Index of the selected product in shop.productz. ReIndex sets it to -1.
		/// </summary>
		private int m_index;

		/// <summary>
		/// Clears the selection after every keep, buy or preview action: it resets the index, turns
		/// off all toggles and closes the pane.
		/// </summary>
		public void ReIndex()
		{
			m_index = -1;
			toggleGroup.SetAllTogglesOff();
			selection.Close();
		}
		
		protected override void OnStart()
		{
			for (int i = 0; i < slotz.Length; i++)
			{
				var index = i;
				var slot = slotz[index];
				slot.toggle.onValueChanged.AddListener((val) =>
				{
					if (val)
					{
						var shop = Global.account.shop;
						var product = shop.productz[index];
						// Sold-out products do not fill the pane, but their index is still
						// recorded as the selection.
						if (!product.isSoldOut)
						{
							selection.SetProduct(product);
						}
						m_index = index;						
					}
				});
			}

			selection.keepButton.onClick.AddListener(() =>
			{
				Global.model.KeepAtShop(m_index);
				ReIndex();
			});
			selection.buyButton.onClick.AddListener(() =>
			{
				var account = Global.account;
				var product = account.shop.productz[m_index];
				// When the account cannot afford the product, the purchase is not sent and a
				// lack-of-currency message is shown instead.
				if (account.IsEnableBuyProduct(product))
				{
					Global.model.BuyAtShop(m_index);
				}
				else
				{
					Global.view.room.overlay.confirmSystemMsg.DoConfirm(LocalePreserveKey.LACK_CURRENCY);
				}
				ReIndex();
			});
			selection.previewButton.onClick.AddListener(() =>
			{
				var shop = Global.account.shop;
				var product = shop.productz[m_index];
				Global.view.room.overlay.confirmPreview.DoConfirm(product.itemData);
				ReIndex();
			});
		}

		public void Refresh()
		{
			var account = Global.account;
			var shop = account.shop;
			// Indexes productz by slot position, so productz needs at least as many entries as
			// there are slots. The slot at shop.keepIndex is marked as kept.
			for (int i = 0; i < slotz.Length; i++)
			{
				var product = shop.productz[i];
				var slot = slotz[i];
				var enable = account.IsEnableBuyAtShop(product.id);
				slot.Refresh(product, enable, i == shop.keepIndex);
			}
		}

		protected override void OnUpdate()
		{
			var curSec = Global.model.GetCurSec();
			// Seconds until the next shop refresh: the last refresh time plus the refresh
			// interval, minus the current time.
			var remainSec = (Global.account.shop.lastRefreshSec + Global.data.commonTable.shopRefreshSec) - curSec;
			var ts = new TimeSpan(0, 0, remainSec);
			// Only minutes and seconds are shown. For 3725 seconds the TimeSpan holds 1 h 2 m 5 s,
			// and only the 2 m 5 s are displayed.
			var refreshTime = Global.ViewUtil.GetTimeText(ts.Minutes, ts.Seconds);
			refreshSecText.text = refreshTime;
		}
	}
	
	[Serializable]
	public class RoomPanelCat : PanelBase
	{
		[SerializeField, Widget("") ] private Image catImage;

		public void SetCatInfo(CatInfo catInfo)
		{
			// Always shows the cat's idle sprite.
			var spriteName = Global.ViewUtil.GetSpriteName(catInfo.data, CatSpriteTag.Idle);
			var sprite = Loader.inst.GetSprite(spriteName);
			catImage.sprite = sprite;
		}
	}

	[Serializable]
	public class RoomPanelFoodList : PanelBase
	{
		[SerializeField, Widget("img_bg/Scroll View/Viewport/Content")
		] private RoomPanelFoodSlot[] slotz = new RoomPanelFoodSlot[0];

		public void SetCatInfo(CatInfo catInfo)
		{
			// One slot per eaten-food entry, in the order of catInfo.eatenFoodz.
			Util.ResizeArrayPanel(ref slotz, catInfo.eatenFoodz.Count);
			for (int i = 0; i < catInfo.eatenFoodz.Count; i++)
			{
				slotz[i].SetFoodInfo(catInfo.eatenFoodz[i]);
			}
		}
	}
	
	[Serializable]
	public class RoomPanelFoodSlot : PanelBase
	{
		[SerializeField, Widget("img_border/txt_foodname") ] private Text itemNameText;
		[SerializeField, Widget("img_border/txt_count") ] private Text countText;
		[SerializeField, Widget("img_border/img_foodicon") ] private Image iconImage;
		[SerializeField, Widget("img_border/Fill Area/Fill")] private Image gradeImage;
		[SerializeField, Widget("img_border/Fill Area/txt_score")] private Text gradeText;
		[SerializeField, Widget("img_border/btn_replay") ] private Button replayButton;
		[SerializeField, Widget("img_border/btn_replay/Text") ] private Text replayButtonText;

		/// <summary>
		/// Food shown by this slot. The replay button passes it to the food confirm popup.
		/// </summary>
		private ItemData m_itemData;

		protected override void OnStart()
		{
			replayButton.onClick.AddListener(() =>
			{
				Global.view.room.overlay.confirmFood.DoConfirm(m_itemData);
			});
		}
		
		public void SetFoodInfo(EatenFoodInfo foodInfo)
		{
			var food = Global.data.item.First(foodInfo.foodId);
			var curCat = Global.view.room.curCat;
			// Feedback is chosen by the current room cat's index, not by the cat the list was
			// built for.
			var feedback =  food.feedbackz[curCat.index];
			m_itemData = food;
			itemNameText.LoadText(food.itemName);
			countText.LoadText(LocalePreserveKey.COUNT_FORMAT, foodInfo.feedCount);
			iconImage.LoadSprite(food.iconName);
			// The score is on a 0–100 scale. A score of 80 fills 0.8 of the bar and shows "4.0" on
			// a five-point scale.
			gradeImage.fillAmount = feedback.score / 100f;
			gradeText.text = $"{feedback.score / 100f * 5f:F1}";
			replayButtonText.LoadText(LocalePreserveKey.FOOD_SLOT_BUTTON);
		}
	}

	[Serializable]
	public class RoomPanelLetterList : PanelBase
	{
		[SerializeField, Widget("img_bg/Scroll View_1/Viewport/Content")
		] private RoomPanelLetterSlot[] normalMemoSlotz = new RoomPanelLetterSlot[0];
		
		[SerializeField, Widget("img_bg/Scroll View_2/Viewport/Content")
		] private RoomPanelLetterSlot[] memoryMemoSlotz = new RoomPanelLetterSlot[0];

		/// <summary>
		/// Splits the cat's read memos by type into two lists, each filled into its own slot array.
		/// Memos of any other type are not shown.
		/// </summary>
		public void SetCatInfo(CatInfo catInfo)
		{
			var memoz = catInfo.memory.readMemoz;
			var normalMemoList = new List<MemoData>();
			var memoryMemoList = new List<MemoData>();
			foreach (var memo in memoz)
			{
				// Each stored memo entry is looked up in Global.data.memoz to get its MemoData.
				var memoData = Global.data.memoz.First(memo);
				if (memoData.type == MemoType.NormalMemo)
				{
					normalMemoList.Add(memoData);
				}
				else if (memoData.type == MemoType.MemoryMemo)
				{
					memoryMemoList.Add(memoData);
				}
			}
			
			Util.ResizeArrayPanel(ref normalMemoSlotz, normalMemoList.Count);
			for (int i = 0; i < normalMemoList.Count; i++)
			{
				var memo = normalMemoList[i];
				var letterSlot = normalMemoSlotz[i];
				letterSlot.SetData(memo);
			}
			
			Util.ResizeArrayPanel(ref memoryMemoSlotz, memoryMemoList.Count);
			for (int i = 0; i < memoryMemoList.Count; i++)
			{
				var memo = memoryMemoList[i];
				var letterSlot = memoryMemoSlotz[i];
				letterSlot.SetData(memo);
			}
		}
	}

	[Serializable]
	public class RoomPanelLetterSlot : PanelBase
	{
		[SerializeField, Widget ]
		private Button clickBtn;
		
		[SerializeField, Widget("txt_letter") ]
		private Text txt_letter;

		/// <summary>
		/// Memo that the letter confirm popup opens when this slot is clicked.
		/// </summary>
		private MemoData m_memoData;

		protected override void OnStart()
		{
			clickBtn.onClick.AddListener(() =>
			{
				Global.view.room.overlay.confirmLetter.DoConfirm(m_memoData);
			});
		}

		public void SetData(MemoData memoData)
		{
			m_memoData = memoData;
			txt_letter.LoadText(memoData.comment);
		}



	}

}
