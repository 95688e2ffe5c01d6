/*
 * Runs the room's shortcut bar. OnStart wires each button to a handler, and Refresh decides which
 * buttons are visible from the current cat's memo state and the account's lobby, job and
 * achievement flags. Four buttons all return to the lobby, and the memo and memory buttons share
 * one read handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

namespace Braralio
{
	[Serializable]
	public class RoomPanelShortcut : PanelBase
	{
		[SerializeField, Widget("tbtn_toLobby")] Button lobbyButton;
		[SerializeField, Widget("tbtn_memo")] Button memoButton;
		[SerializeField, Widget("tbtn_memory")] Button memoryButton;
		[SerializeField, Widget("tbtn_peddler")] Button peddlerButton;
		[SerializeField, Widget("tbtn_ad")] Button adsButton;
		[SerializeField, Widget("tbtn_catgod")] Button catGodButton;
		[SerializeField, Widget("tbtn_job")] Button jobButton;
		[SerializeField, Widget("tbtn_achiev")] Button achieveButton;

	
		protected override void OnStart()
		{
			lobbyButton.onClick.AddListener(OnClickOpenLobby);
			peddlerButton.onClick.AddListener(OnClickOpenLobby);
			adsButton.onClick.AddListener(OnClickOpenLobby);
			catGodButton.onClick.AddListener(OnClickOpenLobby);
			memoButton.onClick.AddListener(OnClickReadMemo);
			memoryButton.onClick.AddListener(OnClickReadMemo);
			jobButton.onClick.AddListener(OnClickJob);
			achieveButton.onClick.AddListener(OnClickAchieve);
		}

		void OnClickOpenLobby()
		{
			Global.view.OpenLobby();
		}

		void OnClickReadMemo()
		{
			// Shows the current cat's memo in the letter overlay and then marks it read through
			// the model. It relies on the memo id resolving, which Refresh checks only indirectly
			// by showing these buttons while the memo is ready.
			var curCat = Global.view.room.curCat;
			var memo = Global.data.memoz.First(curCat.memory.memoId);

			Global.view.room.overlay.confirmLetter.DoConfirm(memo);

			Global.model.ReadMemo(Global.view.room.curCat.id);
		}

		void OnClickJob()
		{
			Global.view.room.overlay.SelectJob();
		}

		void OnClickAchieve()
		{
			Global.view.room.overlay.SelectAchieve();
		}

		public void Refresh()
		{
			var curCat = Global.view.room.curCat;

			// At most one memo button shows: a normal memo shows the memo button, a memory memo
			// shows the memory button, and any other type or a non-ready state shows neither.
			if(curCat.memory.state == CatMemoryState.Ready)
			{
				var memo = Global.data.memoz.First(curCat.memory.memoId);
				memoButton.gameObject.SetActive(memo.type == MemoType.NormalMemo);
				memoryButton.gameObject.SetActive(memo.type == MemoType.MemoryMemo);
			}else
			{
				memoButton.gameObject.SetActive(false);
				memoryButton.gameObject.SetActive(false);
			}


			var acc = Global.account;
			peddlerButton.gameObject.SetActive(acc.lobby.isPedderOpened);
			adsButton.gameObject.SetActive(acc.lobby.newsboyLastType != NpcType.None);
			catGodButton.gameObject.SetActive(acc.lobby.isCatGodOpened);
			// The job and achievement buttons show as soon as any job or achievement can be
			// finished.
			jobButton.gameObject.SetActive(acc.office.jobz.Any(acc.IsEnableFinishJob));
			achieveButton.gameObject.SetActive(acc.hall.achievez.Any(p => acc.IsEnableFinishAchieve(p.id)));
		}

	}
}
