/*
 * Defines the room screen's overlay: a MonoBehaviour holder, its root with bottom tabs, top bar
 * and popups, and the achievement and charge panels with their slots. RoomOverlayRoot.RefreshAll
 * reads the cat from RoomFieldMgr.curCat and pushes its data and the account's money into each
 * panel. RoomFieldMgr.Refresh calls it whenever the room opens or changes. UseItem here and the
 * bubble handler in RoomFieldRoot route actions to the matching confirm popup. Slot panels are
 * reused: their arrays are resized to the data count and refilled on each Refresh.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
	public class RoomOverlay : LoadableMonoBehaviour
	{
		[SerializeField] public RoomOverlayRoot root = new RoomOverlayRoot();

		/// <summary>
		/// Unity calls Reset in the editor when the component is added or reset; here it hands the
		/// root name to ResetAll.
		/// </summary>
		public void Reset()
		{
			root.ResetAll("RoomOverlay");
		}
	}

	[Serializable]
	public class RoomOverlayRoot : BaseOverlay
	{
		/// <summary>
		/// TogglesOff uses this group to turn off every toggle in it.
		/// </summary>
		[SerializeField, Widget("Root")] private ToggleGroup toggleGroup;
		[SerializeField, Widget("Root/BotPnl/tbtn_inventory")] private Toggle invenButton;
		[SerializeField, Widget("Root/BotPnl/tbtn_job")] private Toggle jobButton;
		[SerializeField, Widget("Root/BotPnl/tbtn_managing")] private Toggle manageButton;
		/// <summary>
		/// Lies under the managing tab's panel, which is why SelectAchieve turns the managing tab
		/// on first.
		/// </summary>
		[SerializeField, Widget("Root/BotPnl/tbtn_managing/pnl_managing/pnl_manage_btns/btn_achiv")] private Toggle achieveButton;
		/// <summary>
		/// Each Widget argument gives the element's path in the overlay hierarchy. Popups under
		/// Root/CenPnl are shown through their DoConfirm methods.
		/// </summary>
		[SerializeField, Widget("Root/TopPnl/tpnl_roominfo/pnl_profile")] public RoomPanelProfile profile = new RoomPanelProfile();
		[SerializeField, Widget("Root/SubBotPnl")] public RoomPanelShortcut panelShortcut = new RoomPanelShortcut();
		[SerializeField, Widget("Root/TopPnl/tpnl_progress/pnl_catinfo")] public RoomPanelLevelUp panelLevelUp = new RoomPanelLevelUp();
		[SerializeField, Widget("Root/TopPnl")] public RoomPanelTopBar panelTopBar = new RoomPanelTopBar();
		[SerializeField, Widget("Root/BotPnl/tbtn_charging/pnl_charging")] public RoomPanelBottomCharge bottomCharge = new RoomPanelBottomCharge();
		[SerializeField, Widget("Root/BotPnl/tbtn_inventory/pnl_inventory")] public RoomPanelBottomInven bottomInven = new RoomPanelBottomInven();
		[SerializeField, Widget("Root/BotPnl/tbtn_job/pnl_job")] public RoomPanelBottomJob bottomJob = new RoomPanelBottomJob();
		[SerializeField, Widget("Root/BotPnl/tbtn_managing/pnl_managing")] public RoomPanelBottomManage bottomManage = new RoomPanelBottomManage();
		[SerializeField, Widget("Root/BotPnl/tbtn_shop/pnl_shop")] public RoomPanelBottomShop bottomShop = new RoomPanelBottomShop();
		[SerializeField, Widget("Root/CenPnl/popup_food")] public RoomConfirmFood confirmFood = new RoomConfirmFood();
		[SerializeField, Widget("Root/CenPnl/popup_gempk")] public RoomConfirmGemPk confirmGem = new RoomConfirmGemPk();
		[SerializeField, Widget("Root/CenPnl/popup_goldpk")] public RoomConfirmGoldPk confirmGold = new RoomConfirmGoldPk();
		[SerializeField, Widget("Root/CenPnl/popup_drug")] public RoomConfirmHeal confirmHeal = new RoomConfirmHeal();
		[SerializeField, Widget("Root/CenPnl/popup_letter")] public RoomConfirmLetter confirmLetter = new RoomConfirmLetter();
		[SerializeField, Widget("Root/CenPnl/popup_levelup")] public RoomConfirmLevelUp confirmLevelUp = new RoomConfirmLevelUp();
		[SerializeField, Widget("Root/CenPnl/popup_reward")] public RoomConfirmReward confirmReward = new RoomConfirmReward();
		[SerializeField, Widget("Root/CenPnl/popup_talk")] public RoomConfirmTalk confirmTalk = new RoomConfirmTalk();
		[SerializeField, Widget("Root/CenPnl/popup_toy")] public RoomConfirmToy confirmToy = new RoomConfirmToy();
		[SerializeField, Widget("Root/CenPnl/popup_walk")] public RoomConfirmWalk confirmWalk = new RoomConfirmWalk();
		[SerializeField, Widget("Root/CenPnl/popup_furniture_feedback")] public RoomConfirmSpeak confirmSpeak = new RoomConfirmSpeak();
		[SerializeField, Widget("Root/CenPnl/popup_cat_naming")] public RoomConfirmRename confirmName = new RoomConfirmRename();
		[SerializeField, Widget("Root/CenPnl/popup_preview")] public RoomConfirmPreview confirmPreview = new RoomConfirmPreview();
		[SerializeField, Widget("Root/CenPnl/popup_gem_purchase")] public RoomConfirmPurchase confirmPurchase = new RoomConfirmPurchase();
		[SerializeField, Widget("Root/CenPnl/popup_system_msg")] public RoomConfirmSystemMsg confirmSystemMsg = new RoomConfirmSystemMsg();
		[SerializeField, Widget("Root/CenPnl/pnl_quit_popout")] public PanelQuit panelQuit = new PanelQuit();

		protected override void OnStart()
		{
			base.OnStart();
			// Only switching the inventory tab on opens its panel, so SelectInven opens the
			// inventory through this listener; switching it off does nothing here.
			invenButton.onValueChanged.AddListener((val) =>
			{
				if (val)
					bottomInven.Open();
			});
		}

		protected override void OnClickQuit()
		{
			panelQuit.Open();
		}

		protected override void OnOpened()
		{
			// Each opening starts with these four panels closed, whatever was left open before.
			panelLevelUp.Close();
			bottomJob.Close();
			bottomInven.Close();
			bottomShop.Close();
		}

		public void SelectInven()
		{
			invenButton.isOn = true;
		}

		public void SelectJob()
		{
			jobButton.isOn = true;
		}

		public void SelectAchieve()
		{
			// Order matters: the managing tab is selected before the achievement toggle nested
			// inside its panel.
			manageButton.isOn = true;
			achieveButton.isOn = true;
		}

		public void RefreshAll()
		{
			// The cat comes from RoomFieldMgr, so the overlay always shows whichever room is
			// current rather than a cat passed in.
			var catInfo = Global.view.room.curCat;
			bottomJob.Refresh();
			bottomInven.Refresh();
			bottomShop.Refresh();
			bottomManage.Refresh();
			bottomCharge.Refresh();
			panelShortcut.Refresh();

			var account = Global.account;

			profile.SetCatInfo(catInfo);

			// The top bar shows room number, name and level. One level-up rate feeds both the
			// experience gauge fill and its text, followed by the three currency totals.
			panelTopBar.roomNoText.LoadText(catInfo.data.stringGroup.number);
			panelTopBar.catNameText.SetLocaleText(catInfo.GetCatName());
			panelTopBar.lvText.text = catInfo.level.ToString();
			var levelUpRate = catInfo.GetLevelUpRate();
			panelTopBar.expGage.fillAmount = levelUpRate;
			panelTopBar.expText.text = Global.ViewUtil.GetRateText(levelUpRate);
			panelTopBar.gemText.text = Global.ViewUtil.GetCurrencyText(account.money.gem);
			panelTopBar.goldText.text = Global.ViewUtil.GetCurrencyText(account.money.gold);
			panelTopBar.heartText.text = Global.ViewUtil.GetCurrencyText(account.money.heart);

			panelLevelUp.SetCatInfo(catInfo);

			RefreshComponent();
		}

		public void UseItem(string itemId, int resultArg)
		{
			var itemData = Global.data.item.First(itemId);
			// Gem and gold packs also carry resultArg, wrapped with the item data in a PocketInfo.
			// Rename and any unlisted use type open no popup.
			switch (itemData.useType)
			{
				case ItemUseType.Food:
					confirmFood.DoConfirm(itemData);
					break;
				case ItemUseType.GetGem:
					confirmGem.DoConfirm(new PocketInfo(itemData, resultArg));
					break;
				case ItemUseType.GetGold:
					confirmGold.DoConfirm(new PocketInfo(itemData, resultArg));
					break;
				case ItemUseType.Heal:
					confirmHeal.DoConfirm(itemData);
					break;
				case ItemUseType.Toy:
					confirmToy.DoConfirm(itemData);
					break;
				case ItemUseType.Rename:
					break;
			}
		}

		public void TogglesOff()
		{
			// Leaves no toggle in the group selected.
			toggleGroup.SetAllTogglesOff();
		}
	}

	[Serializable]
	public class RoomPanelAchieve : PanelBase
	{
		[SerializeField, Widget("pnl_achiv/Scroll View/Viewport/main_achiv")] public RoomPanelAchieveSlot[] slotz = new RoomPanelAchieveSlot[0];

		public void Refresh()
		{
			var account = Global.account;
			// Only achievements the account reports as startable are listed. The slot array is
			// resized to that count before each slot is filled in order.
			var achieveInfoz = account.hall.achievez.Where(p => Global.account.IsEnableStartAchieve(p.id)).ToArray();
			PanelBase.Util.ResizeArrayPanel(ref slotz, achieveInfoz.Length);
			for (int i = 0; i < achieveInfoz.Length; ++i)
			{
				var slot = slotz[i];
				var achieveInfo = achieveInfoz.ElementAtOrDefault(i);
				slot.SetInfo(achieveInfo);
			}
		}
	}

	[Serializable]
	public class RoomPanelAchieveSlotReward : PanelBase
	{
		[SerializeField, Widget("img_gold")] private GameObject goldObj;
		[SerializeField, Widget("img_gold/txt_gold_reward")] private Text goldAmmountText;
		[SerializeField, Widget("img_gem")] private GameObject gemObj;
		[SerializeField, Widget("img_gem/txt_gem_reward")] private Text gemAmmountText;
		[SerializeField, Widget("img_item")] private GameObject itemObj;

		public void SetReward(int gold, int gem)
		{
			// Exactly one of gold, gem or item is shown, and gold takes precedence: gold 100 with
			// gem 5 shows only the gold amount, and both zero show the item image.
			if (gold > 0)
			{
				goldObj.SetActive(true);
				goldAmmountText.text = Global.ViewUtil.GetCurrencyText(gold);
				gemObj.SetActive(false);
				itemObj.SetActive(false);
			}
			else if (gem > 0)
			{
				gemObj.SetActive(true);
				gemAmmountText.text = Global.ViewUtil.GetCurrencyText(gem);
				goldObj.SetActive(false);
				itemObj.SetActive(false);
			}
			else
			{
				itemObj.SetActive(true);
				goldObj.SetActive(false);
				gemObj.SetActive(false);
			}
		}
	}

	[Serializable]
	public class RoomPanelAchieveSlot : PanelBase
	{
		[SerializeField, Widget("slot_icon/img_achivicon")] private Image iconImage;
		[SerializeField, Widget("pnl_jobname/pnl_progressbar/Fill")] private Image progressImage;
		[SerializeField, Widget("pnl_jobname/pnl_progressbar/txt_count")] private Text progressText;
		[SerializeField, Widget("pnl_jobname/Text")] private Text titleText;
		[SerializeField, Widget("pnl_right/pnl_normal")] private Button normalBtn;
		/// <summary>
		/// Shares its path with normalBtn, so one object serves as both the button and its reward
		/// panel; the finish pair works the same way.
		/// </summary>
		[SerializeField, Widget("pnl_right/pnl_normal")] private RoomPanelAchieveSlotReward normalReward = new RoomPanelAchieveSlotReward();
		[SerializeField, Widget("pnl_right/pnl_finish")] private Button finishBtn;
		[SerializeField, Widget("pnl_right/pnl_finish")] private RoomPanelAchieveSlotReward finishReward = new RoomPanelAchieveSlotReward();
		private AchieveInfo m_achieveInfo;

		protected override void OnStart()
		{
			// Marks the achievement finished in the model before opening the reward popup for the
			// same id; m_achieveInfo is whatever SetInfo last received.
			finishBtn.onClick.AddListener(() =>
			{
				Global.model.FinishAchieve(m_achieveInfo.id);
				Global.view.room.overlay.confirmReward.DoConfirmAchieve(m_achieveInfo.id);
			});
		}

		public void SetInfo(AchieveInfo achieveInfo)
		{
			m_achieveInfo = achieveInfo;
			iconImage.sprite = Loader.inst.GetSprite(achieveInfo.data.icon);
			// The fill is the fraction reached: 3 of 10 gives 0.3 and the text "3 / 10". At or
			// above the target, the finish button replaces the normal one.
			progressImage.fillAmount = (float)achieveInfo.ammount / (float)achieveInfo.data.targetCount;
			progressText.text = string.Format("{0} / {1}", achieveInfo.ammount, achieveInfo.data.targetCount);
			titleText.LoadText(achieveInfo.data.desc);
			var isFinished = achieveInfo.ammount >= achieveInfo.data.targetCount;
			finishBtn.gameObject.SetActive(isFinished);
			normalBtn.gameObject.SetActive(!isFinished);
			normalReward.SetReward(achieveInfo.data.rewardGold, achieveInfo.data.rewardGem);
			// Both reward panels show the same reward, so it stays visible whichever button is
			// active.
			finishReward.SetReward(achieveInfo.data.rewardGold, achieveInfo.data.rewardGem);
		}
	}

	[Serializable]
	public class RoomPanelBottomCharge : PanelBase
	{
		[SerializeField, Widget("pnl_bonus")] public GameObject onceProductObj;
		[SerializeField, Widget("menu_charging")] public RoomPanelBottomChargeSlot[] loopProductSlotz = new RoomPanelBottomChargeSlot[0];
		[SerializeField, Widget("pnl_bonus/menu_charging")] public RoomPanelBottomChargeSlot[] onceProductSlotz = new RoomPanelBottomChargeSlot[0];

		public void Refresh()
		{
			var account = Global.account;
			var loopPurchaseDataz = account.shop.GetLoopPurchaseDataz();
			// Loop and once-only products fill separate slot arrays, each resized to its own data
			// count.
			PanelBase.Util.ResizeArrayPanel(ref loopProductSlotz, loopPurchaseDataz.Length);
			for (int i = 0; i < loopPurchaseDataz.Length; ++i)
			{
				var slot = loopProductSlotz[i];
				var data = loopPurchaseDataz[i];
				SetSlot(slot, data);
			}
			var oncePurchaseDataz = account.shop.GetOncePurchaseDataz();
			PanelBase.Util.ResizeArrayPanel(ref onceProductSlotz, oncePurchaseDataz.Length);
			for (int i = 0; i < oncePurchaseDataz.Length; ++i)
			{
				var slot = onceProductSlotz[i];
				var data = oncePurchaseDataz[i];
				SetSlot(slot, data);
			}
			// The bonus section is hidden when there are no once-only products.
			onceProductObj.SetActive(oncePurchaseDataz.Length > 0);
		}

		private void SetSlot(RoomPanelBottomChargeSlot slot, PurchaseData purchaseData)
		{
			// A product the model does not return is hidden by closing its slot instead of filling
			// it.
			var product = Global.model.GetPurchase(purchaseData.productId);
			if (product != null)
			{
				slot.priceText.text = product.metadata.localizedPriceString;
				slot.gemText.text = Global.ViewUtil.GetCurrencyText(purchaseData.gem);
				// Slots are refilled on every Refresh, so old listeners are removed first;
				// otherwise one click would fire one purchase per past refresh.
				slot.button.onClick.RemoveAllListeners();
				slot.button.onClick.AddListener(() => Global.model.BuyProductID(purchaseData.productId));
			}
			else
				slot.Close();
		}
	}

	[Serializable]
	public class RoomPanelBottomChargeSlot : PanelBase
	{
		/// <summary>
		/// Plain widget holder that RoomPanelBottomCharge.SetSlot fills with price, gem amount and
		/// purchase action.
		/// </summary>
		[SerializeField, Widget] public Button button;
		[SerializeField, Widget("charging_price/txt_cash")] public Text priceText;
		[SerializeField, Widget("img_gems/txt_gems_body")] public Text gemText;
	}

	[Serializable]
	public class RoomPanelInvenFilter : PanelBase
	{
		/// <summary>
		/// Plain widget holder for one inventory filter toggle and its label.
		/// </summary>
		[SerializeField, Widget] public Toggle filterBtn;
		[SerializeField, Widget("Text")] public Text filterName;
	}
}
