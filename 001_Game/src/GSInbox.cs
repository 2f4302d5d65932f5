/*
 * Runs the inbox screen. On each resume it pushes the inbox menu controller, sets the freemium bar
 * title and moves the detail camera to a room built from the room template. On suspend it tears
 * all of this down again. The controller's read events come back here: the server is told about
 * the message according to its type, and any attached items are granted as rewards. The event
 * subscriptions are made once at start, while the menu and room are rebuilt on every resume.
 */
using Common;
using Game.Components;
using Game.Components.UI;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Game.Utils;

namespace Game
{
	public class GSInbox : GameState
	{
		private const string kRoomTemplate = "Templates/Rooms/MinifigDetailsRoomContents.tx";
		private const string kRoomCamera = "Cameras/MinifigDetailsCamera";
		/// <summary>
		/// Lives as long as the state. Its read events are hooked in OnStateStarted, and it is
		/// pushed again on every resume.
		/// </summary>
		private InboxMenuController mController = new InboxMenuController();

		public GSInbox()
		{
			TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_INBOX;
			PointcutLocation = "Inbox";
		}

		protected override void OnStateStarted()
		{
			mController.OnMessageRead += OnMessageRead;
			mController.OnAllMessagesRead += OnMarkAll;
			base.OnStateStarted();
		}

		protected override void OnStateResumed()
		{
			mController.Push(null);
			mController.Init();
			
			SetFreemiumBar();
			
			GameObject camera = GameApplication.Instance.World.Root.FindObject(kRoomCamera);
			if(camera != null)
			{
				GameObject cameraRoom = MultiPurposeRoomController.Instance.GetOrAddRoom(kRoomTemplate);
				if(cameraRoom != null)
				{
					camera.WorldPosition = cameraRoom.WorldPosition;
					// Places the camera at a fixed offset from the room origin; for example, a
					// room at (0, 0, 0) puts the camera at (0.257, 0.316, 1.259).
					camera.WorldPosition += new Vector3(0.257f, 0.316f, 1.259f);
				}
				// Pop then push replaces the top of the director's camera stack instead of
				// stacking another camera on it.
				CameraDirector.PopCamera();
				CameraDirector.PushCamera(camera.GetComponent<CameraComponent>());
			}

			base.OnStateResumed();
		}

		protected override void OnStateSuspended()
		{
			// Undoes the resume work: the menu is cleaned up and popped, notifications are
			// updated, and the room created on resume is destroyed.
			mController?.Cleanup();
			mController?.PopIfTopmost();
			mController?.UpdateNotifications();
			MultiPurposeRoomController.Instance?.DestroyRoom(kRoomTemplate);

			base.OnStateSuspended();
		}

		protected override void OnStateUpdated()
		{
			mController.Update();
			base.OnStateUpdated();
		}

		protected override void OnStateStopped()
		{
			base.OnStateStopped();
		}
		
		private void SetFreemiumBar()
		{
			FreemiumBarController freemiumBarController = FreemiumBarController.Instance;
			
			LogUtils.Assert(freemiumBarController != null, "Unable to find Freemium Bar.");

			freemiumBarController?.TransitionTo(Localization.ENTRY.TITLE_INBOX, FreemiumBarVisualState.Standard);
		}
		
		private void OnMessageRead(InboxMessageData data)
		{
			// Every type is marked locally first, and then the type picks the server call. Reward
			// types and IAP purchases are opened on the server, but only the reward types go on to
			// claim their items. Every other type is only marked read.
			mController.MarkAsRead(data, false);
			
			switch (data.Type)
			{
				case InboxMessageType.SecuredGift:
				case InboxMessageType.MinifigSharingReward:
				case InboxMessageType.PvpReward:
				case InboxMessageType.MercuryGift:
					TorNetServerManager.Instance.OpenInboxMessage(data.Id);
					ClaimItems(data.Items, data);
					break;
				case InboxMessageType.IAPTransaction:
					TorNetServerManager.Instance.OpenInboxMessage(data.Id);
					break;
				default:
					TorNetServerManager.Instance.MarkInboxMessageAsRead(data.Id);
					break;
			}
		}
		
		private void OnMarkAll()
		{
			// Each unread message takes the same path as a single read, so each one's rewards are
			// claimed separately. The list is refreshed once, after all of them.
			List<InboxMessageData> unreadMessages = mController.GetAllUnread(false);
		
			foreach(InboxMessageData data in unreadMessages)
			{
				OnMessageRead(data);
			}

			mController.Refresh();
		}

		private void ClaimItems(IEnumerable<Tuple<string, int>> items, InboxMessageData data)
		{
			// A null or empty collection grants nothing.
			if(items == null || items.GetCount() == 0)
				return;
			
			PlayerInventory inventory = PlayerProfile.Instance?.InventoryData;
			
			// With no profile or inventory the claim is skipped without any message.
			if(inventory != null)
			{
				List<RewardInfo> rewardInfos = new List<RewardInfo>();
				items.ForEach(item => 
				{
					RewardInfo rewardInfo = new RewardInfo();
					rewardInfo.Key = item.Item1;
					rewardInfo.ActualAmount = item.Item2;
					rewardInfos.Add(rewardInfo);
				});
				
				// Leaderboard rewards pass the player's PvP rank as the income step, and every
				// other source passes 0.
				RewardUtils.TryGiveRewards(rewardInfos, source: data.TrackingSource, criteria: default, incomeStep: data.TrackingSource == TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_LEADERBOARD_REWARD_RECEIVED ? TorNetServerManager.Instance.MyRankForPVPFight : 0);
			}
		}
	}
}
