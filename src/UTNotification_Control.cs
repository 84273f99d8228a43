using UnityEngine;

/// <summary>
/// Game-side hook for the UTNotifications asset, which GameManager adds at start. The push on/off
/// setting is applied elsewhere: GameManager.load_Option and Option_UI call
/// Manager.SetNotificationsEnabled directly. The game schedules no local notifications, so this
/// component holds nothing.
/// </summary>
public class UTNotification_Control : MonoBehaviour
{
}
