/*
 * Assembles the lobby screen from the currency bar, NPC zone, door slots and popups. At start it
 * flattens the floors' doors into one array, wires a test button that clears the account and
 * rebuilds the view, and sends entered player names to the model. Refresh pushes the money values
 * to the top bar, refreshes the NPC zone, gives each door the cat at its index and then reloads
 * localized components. When the back input finds no waiting button, it opens the quit panel.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    [Serializable]
    public class LobbyOverlayRoot : BaseOverlay
    {
        /// <summary>
        /// Rebuilt from floorz in OnStart rather than serialized, so Refresh needs OnStart to have
        /// run first.
        /// </summary>
        [NonSerialized] public LobbyDoorButton[] doorz;

        [SerializeField, Widget("Root/pnl_npczone")] public LobbyPanelNpc npc = new LobbyPanelNpc();
        [SerializeField, Widget("Root/pnl_close_err")] public LobbyPanelNotice notice = new LobbyPanelNotice();
        [SerializeField, Widget("Root/pnl_cat_unlock")] public LobbyPanelUnlockCat unlockCat = new LobbyPanelUnlockCat();
        [SerializeField, Widget("Root/pnl_currency")] public LobbyPanelTopBar topBar = new LobbyPanelTopBar();

        [SerializeField, Widget("Root/pnl_rooms/Scroll View/Viewport/Content")] 
        LobbyPanelFloor[] floorz = new LobbyPanelFloor[0];

        [SerializeField, Widget("Root/forTutorial/LobbyTutorial1/tuto1_pnl_buttler (2)/InputField")] public PanelInputName inputName = new PanelInputName();
        [SerializeField, Widget("Root/pnl_system_msg")] public RoomConfirmSystemMsg confirmSystemMsg = new RoomConfirmSystemMsg();
        [SerializeField, Widget("Root/pnl_reward_lobby")] public RoomConfirmReward confirmReward = new RoomConfirmReward();
        [SerializeField, Widget("Root/pnl_quit_popout")] public PanelQuit panelQuit = new PanelQuit();

        [SerializeField, Widget("Root/testClear")] Button testClearBtn;

        protected override void OnStart()
        {
            // The base start runs first so the back buttons are cached before the lobby wiring.
            base.OnStart();


            // Doors are listed floor by floor in their serialized order; Refresh matches that
            // order to house.braralio by index.
            this.doorz = this.floorz.SelectMany(p => p.doorz).ToArray();

            // The account is cleared, the model is reinitialized and only then is the view
            // refreshed, so it shows the reset state.
            this.testClearBtn.onClick.AddListener(() => { 
                AccountInfo.Util.Clear();
                Global.model.Init();
                this.Refresh();
            });

            this.inputName.SetReturnFunc(t =>
            {
                Global.model.ChangePlayerName(t);
            });
        }

        public void OpenNotice()
        {
            this.notice.Open();
        }

        public void ReturnPanel()
        {
            this.unlockCat.Close();
            this.notice.Close();
        }

        public void OpenPopupCatUnlock(CatInfo catInfo)
        {
            // The panel is opened before the cat is assigned to it.
            this.unlockCat.Open();
            this.unlockCat.SetCatInfo(catInfo);
        }

        public void Refresh()
        {
            var account = Global.account;
            var obj = account.money;
            var house = account.house;
            this.topBar.SetGem(obj.gem);
            this.topBar.SetGold(obj.gold);
            this.topBar.SetHeart(obj.heart);

            this.npc.Refresh();
            // For example, with two floors of three doors each, doorz holds six entries and the
            // first door of the second floor, index 3, shows braralio[3].
            for (int i = 0; i < doorz.Length; i++)
            {
                // GetSafe is used for each index so a door past the end of braralio gets whatever that
                // call returns; ApplyCatInfo shows a closed slot for null.
                var catInfo = house.braralio.GetSafe(i);
                var liveImage = doorz[i];

                liveImage.ApplyCatInfo(catInfo);
            }
            this.RefreshComponent();
        }

        /// <summary>
        /// Reached from the base class when back is pressed with nothing on the back-button stack.
        /// </summary>
        protected override void OnClickQuit()
        {
            this.panelQuit.Open();
        }
    }

    /// <summary>
    /// One floor row of the rooms scroll content, and its doors feed LobbyOverlayRoot.doorz in
    /// their serialized order.
    /// </summary>
    [Serializable]
    public class LobbyPanelFloor : PanelBase
    {
        [SerializeField, Widget] public LobbyDoorButton[] doorz = new LobbyDoorButton[0];
    }

    /// <summary>
    /// Adds no members, and the lobby only opens and closes it through PanelBase.
    /// </summary>
    [Serializable]
    public class LobbyPanelNotice : PanelBase
    {
    }
}
