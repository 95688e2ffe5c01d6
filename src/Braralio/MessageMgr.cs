/*
 * Defers UI updates by queuing delegates in two lists, one for the lobby view and one for the room
 * view, and runs them later from Update. Each public method wraps one or two view calls in a
 * closure and queues it, capturing its arguments for later. Most append to the end of their queue;
 * LeaveNpc puts its action at the front of the lobby queue. Init must run before any other method,
 * because it creates the lists. Every Update empties both queues, and a queue's actions run only
 * if that view is open at that moment.
 */
namespace Braralio
{
    using System;
    using System.Collections.Generic;

    public class MessageMgr
    {
        /// <summary>
        /// Lobby actions waiting for the next Update, kept in the order they will run.
        /// </summary>
        private List<Action> m_lobbyActionList;
        private List<Action> m_roomActionList;

        /// <summary>
        /// Calling Init again replaces both lists, so any actions still queued are discarded.
        /// </summary>
        public void Init()
        {
            m_roomActionList = new List<Action>();
            m_lobbyActionList = new List<Action>();
        }

        /// <summary>
        /// Actions run on the calling thread in list order. The loop reads Count on each pass, so
        /// an action that appends another action to the same list makes that new action run in the
        /// same pass.
        /// </summary>
        public void Update()
        {
            if (Global.view.IsLobbyOpened)
            {
                for (int i = 0; i < m_lobbyActionList.Count; i++)
                {
                    Action lobbyAction = m_lobbyActionList[i];
                    lobbyAction();
                }
            }
            // The lobby queue is cleared even when the lobby is closed. For example, a SuccessAds
            // queued while only the room is open is dropped, and its reward dialog never shows.
            m_lobbyActionList.Clear();
            if (Global.view.IsRoomOpened)
            {
                for (int j = 0; j < m_roomActionList.Count; j++)
                {
                    Action roomAction = m_roomActionList[j];
                    roomAction();
                }
            }
            m_roomActionList.Clear();
        }

        public void RefreshLobby()
        {
            AddLobbyAction(delegate {
                Global.view.lobby.Refresh();
            });
        }

        public void UpdateShop()
        {
            AddRoomAction(delegate {
                // The shop is reindexed and the update notice shown only while the bottom shop is
                // active in the hierarchy. The room refresh below runs either way.
                if (Global.view.room.overlay.bottomShop.gameObject.activeInHierarchy)
                {
                    Global.view.room.overlay.bottomShop.ReIndex();
                    Global.view.room.overlay.confirmSystemMsg.DoConfirm(LocalePreserveKey.UPDATE_SHOP);
                }
                Global.view.room.Refresh();
            });
        }

        public void RefreshRoom()
        {
            AddRoomAction(delegate {
                Global.view.room.Refresh();
            });
        }

        public void SuccessMileage(string itemId)
        {
            AddLobbyAction(delegate {
                // Builds a reward with zero gem, gold and heart, carrying only the captured itemId
                // and the NONE key.
                Global.view.lobby.confirmReward.DoConfirm(new RewardInfo(0, 0, 0, itemId, LocalePreserveKey.NONE));
                Global.view.lobby.Refresh();
            });
        }

        public void SuccessAds(int gem, int gold, int heart)
        {
            AddLobbyAction(delegate {
                Global.view.lobby.confirmReward.DoConfirm(new RewardInfo(gem, gold, heart, string.Empty, LocalePreserveKey.ADS_REWARD_SUCCESS));
                Global.view.lobby.Refresh();
            });
        }

        public void FailAds()
        {
            AddLobbyAction(delegate {
                Global.view.lobby.confirmSystemMsg.DoConfirm(LocalePreserveKey.ADS_REWARD_FAIL);
            });
        }

        public void AdsNotReady()
        {
            AddLobbyAction(delegate {
                Global.view.lobby.confirmSystemMsg.DoConfirm(LocalePreserveKey.ADS_NOT_READY);
            });
        }

        /// <summary>
        /// Because this action goes to the front of the queue, it runs before lobby actions already
        /// waiting. Two LeaveNpc calls made before one Update therefore run in reverse call order.
        /// </summary>
        public void LeaveNpc(NpcType npcType)
        {
            InsertLobbyAction(delegate {
                // Each case shows its leave message only if that NPC's object is active, but the
                // lobby refresh below runs after any known type.
                switch (npcType)
                {
                    case NpcType.CatGod:
                        if (Global.view.lobby.npc.catGod.gameObject.activeInHierarchy)
                        {
                            Global.view.lobby.confirmSystemMsg.DoConfirm(LocalePreserveKey.LEAVE_CAT_GOD);
                        }
                        break;

                    case NpcType.Peddler:
                        if (Global.view.lobby.npc.peddler.gameObject.activeInHierarchy)
                        {
                            Global.view.lobby.confirmSystemMsg.DoConfirm(LocalePreserveKey.LEAVE_PEDDLER);
                        }
                        break;

                    case NpcType.GemBoy:
                        if (Global.view.lobby.npc.newsboyGem.gameObject.activeInHierarchy)
                        {
                            Global.view.lobby.confirmSystemMsg.DoConfirm(LocalePreserveKey.LEAVE_GEM_NEWSBOY);
                        }
                        break;

                    case NpcType.GoldBoy:
                        if (Global.view.lobby.npc.newsboyGold.gameObject.activeInHierarchy)
                        {
                            Global.view.lobby.confirmSystemMsg.DoConfirm(LocalePreserveKey.LEAVE_GOLD_NEWSBOY);
                        }
                        break;

                    case NpcType.HeartBoy:
                        if (Global.view.lobby.npc.newsboyHeart.gameObject.activeInHierarchy)
                        {
                            Global.view.lobby.confirmSystemMsg.DoConfirm(LocalePreserveKey.LEAVE_HEART_NEWSBOY);
                        }
                        break;

                    default:
                        // The throw happens when Update runs the delegate, not when LeaveNpc is
                        // called, so the caller of LeaveNpc sees no error.
                        throw new Exception();
                }
                Global.view.lobby.Refresh();
            });
        }

        public void FailPurchase()
        {
            AddRoomAction(delegate {
                Global.view.room.overlay.confirmSystemMsg.DoConfirm(LocalePreserveKey.PURCHASE_FAIL);
            });
        }

        public void CancelPurchase()
        {
            AddRoomAction(delegate {
                Global.view.room.overlay.confirmSystemMsg.DoConfirm(LocalePreserveKey.PURCHASE_CANCEL);
            });
        }

        public void SuccessPurchase(int gem)
        {
            AddRoomAction(delegate {
                // The purchased gem count, captured when the action was queued, goes to the
                // purchase confirm dialog before the room refresh.
                Global.view.room.overlay.confirmPurchase.DoConfirm(gem);
                Global.view.room.Refresh();
            });
        }

        public void UseItem(string itemId, int arg)
        {
            AddRoomAction(delegate {
                Global.view.room.overlay.UseItem(itemId, arg);
                Global.view.room.Refresh();
            });
        }

        private void AddRoomAction(Action action)
        {
            m_roomActionList.Add(action);
        }

        private void AddLobbyAction(Action action)
        {
            m_lobbyActionList.Add(action);
        }

        private void InsertLobbyAction(Action action)
        {
            // Index 0 puts this action ahead of every action already in the lobby queue.
            m_lobbyActionList.Insert(0, action);
        }
    }
}
