namespace Android_Data_Recovery.Managers
{
    /// <summary>
    /// Implemented by WebLogService; nothing calls through it.
    /// </summary>
    public interface IWebLogService
    {
    }
}
