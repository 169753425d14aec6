namespace Garnodor.Analytics
{
    /// <summary>
    /// Ordered from most to least verbose, so "settings.LogLevel &lt;= X" means X is logged.
    /// </summary>
    public enum LogLevel
    {
        DEBUG,
        INFO,
        WARNING,
        ERROR
    }
}
