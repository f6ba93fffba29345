/*
 * Three monitor states; Neutral is 0 and so the default.
 */
namespace BelreVex.Cfe.Common.Monitor
{
    public enum MonitorStatus
    {
        Neutral,
        Green,
        Red
    }
}
