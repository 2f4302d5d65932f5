// Stand-in for the engine's device notification service (local notifications of the phone's OS).
// This machine schedules no device notifications, so there is nothing to cancel.
namespace Ixtarex.Engine
{
	public sealed class NativeNotificationSystem
	{
		public static NativeNotificationSystem Instance { get; } = new NativeNotificationSystem();

		public void CancelAllLocalNotifications()
		{
		}
	}
}
