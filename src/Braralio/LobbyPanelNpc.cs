/*
 * Holds the lobby NPC buttons and their talk panels. OnStart wires each toggle so that turning it
 * on calls that panel's Click, which picks a speech line. OnStart also records all six panels in a
 * list. Refresh shows or hides each button from the account's lobby state and then refreshes every
 * panel in that list, so it needs OnStart to have run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Braralio
{
    [Serializable]
    public class LobbyPanelNpc : PanelBase
    {
        #region UiWidget
        [SerializeField, Widget("btn_butler")]
        Toggle butlerToggle;
        [SerializeField, Widget("btn_catgod")]
        Toggle catGodToggle;
        [SerializeField, Widget("btn_peddler")]
        Toggle peddlerToggle;
        [SerializeField, Widget("btn_newsboy_gem")]
        Toggle newsboyGemToggle;
        [SerializeField, Widget("btn_newsboy_gold")]
        Toggle newsboyGoldToggle;
        [SerializeField, Widget("btn_newsboy_heart")]
        Toggle newsboyHeartToggle;
        /// <summary>
        /// Public so other panels, such as the newsboy ad button, can turn every NPC toggle off.
        /// </summary>
        [SerializeField, Widget]
        public ToggleGroup npcToggleGroup;
        #endregion
        #region UiPanel;
        /// <summary>
        /// Each panel's widget path sits under its toggle's object, so hiding a toggle also hides
        /// its panel in the Unity hierarchy.
        /// </summary>
        [SerializeField, Widget("btn_butler/pnl_buttler")]
        public LobbyPanelNpcButler butler = new LobbyPanelNpcButler();
        [SerializeField, Widget("btn_catgod/pnl_catgod")]
        public LobbyPanelNpcCatGod catGod = new LobbyPanelNpcCatGod();
        [SerializeField, Widget("btn_peddler/pnl_peddler")]
        public LobbyPanelNpcPeddler peddler = new LobbyPanelNpcPeddler();
        [SerializeField, Widget("btn_newsboy_gem/pnl_newboy_gem")]
        public LobbyPanelNewsboyGem newsboyGem = new LobbyPanelNewsboyGem();
        [SerializeField, Widget("btn_newsboy_gold/pnl_newboy_gold")]
        public LobbyPanelNpcNewsboyGold newsboyGold = new LobbyPanelNpcNewsboyGold();
        [SerializeField, Widget("btn_newsboy_heart/pnl_newboy_heart")]
        public LobbyPanelNpcNewsboyHeart newsboyHeart = new LobbyPanelNpcNewsboyHeart();
        #endregion
        /// <summary>
        /// Filled in OnStart in a fixed order; Refresh walks it to refresh each panel.
        /// </summary>
        List<LobbyPanelNpcBase> m_npcPanelz = new List<LobbyPanelNpcBase>();

        protected override void OnStart()
        {
            // Only the switch to on reacts, so turning a toggle off, whether through the group or
            // through Refresh, never calls Click.
            butlerToggle.onValueChanged.AddListener((isToggle) =>
            {
                if (isToggle)
                    butler.Click();
            });
            catGodToggle.onValueChanged.AddListener((isToggle) => 
            {
                if (isToggle)
                    catGod.Click();
            });
            peddlerToggle.onValueChanged.AddListener((isToggle) => 
            {
                if (isToggle)
                    peddler.Click();
            });
            newsboyGemToggle.onValueChanged.AddListener((isToggle) => 
            {
                if (isToggle)
                    newsboyGem.Click();
            });
            newsboyGoldToggle.onValueChanged.AddListener((isToggle) =>
            {
                if (isToggle)
                    newsboyGold.Click();
            });
            newsboyHeartToggle.onValueChanged.AddListener((isToggle) => 
            {
                if (isToggle)
                    newsboyHeart.Click();
            });
            m_npcPanelz.Add(butler);
            m_npcPanelz.Add(catGod);
            m_npcPanelz.Add(peddler);
            m_npcPanelz.Add(newsboyGem);
            m_npcPanelz.Add(newsboyGold);
            m_npcPanelz.Add(newsboyHeart);
        }

        public void Refresh()
        {
            var account = Global.account;

            // Only the newsboy type last recorded on the account is shown; the other two newsboy
            // buttons are hidden.
            if (account.lobby.newsboyLastType == NpcType.GemBoy)
                newsboyGemToggle.gameObject.SetActive(true);
            else
            {
                // The toggle is turned off before it is hidden, so a hidden button is not left as
                // the group's selection.
                newsboyGemToggle.isOn = false;
                newsboyGemToggle.gameObject.SetActive(false);
            }

            if (account.lobby.newsboyLastType == NpcType.GoldBoy)
                newsboyGoldToggle.gameObject.SetActive(true);
            else if (newsboyGoldToggle.gameObject.activeSelf)
            {
                newsboyGoldToggle.isOn = false;
                newsboyGoldToggle.gameObject.SetActive(false);
            }

            if (account.lobby.newsboyLastType == NpcType.HeartBoy)
                newsboyHeartToggle.gameObject.SetActive(true);
            else if (newsboyHeartToggle.gameObject.activeSelf)
            {
                newsboyHeartToggle.isOn = false;
                newsboyHeartToggle.gameObject.SetActive(false);
            }

            // The cat god and peddler buttons follow their opened flags in the same show-or-hide
            // pattern.
            if (account.lobby.isCatGodOpened)
                catGodToggle.gameObject.SetActive(true);
            else if (catGodToggle.gameObject.activeSelf)
            {
                catGodToggle.isOn = false;
                catGodToggle.gameObject.SetActive(false);
            }

            if (account.lobby.isPedderOpened)
                peddlerToggle.gameObject.SetActive(true);
            else if (peddlerToggle.gameObject.activeSelf)
            {
                peddlerToggle.isOn = false;
                peddlerToggle.gameObject.SetActive(false);
            }
            // Panels refresh after the buttons, and each applies its own rule; the base Refresh
            // does nothing.
            foreach (var npcPanel in m_npcPanelz) npcPanel.Refresh();
        }
    }
}
