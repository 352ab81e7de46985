/*
 * Notification kinds. Garden is 0, Ar is 4, and Match3 follows at 5.
 */
namespace JaltaBex.Shared.Bl.Notifications
{
    public enum NotificationType
    {
        Garden,
        Ar = 4,
        Match3
    }
}
