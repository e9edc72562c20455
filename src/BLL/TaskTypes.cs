namespace VaultProcessor.BLL
{
    /// <summary>
    /// None never schedules a run; only ForceRun starts such a task.
    /// </summary>
    public enum FrequencyType
    {
        None = 0,
        Daily = 1,
        Interval = 2,
    }

    public enum FeedTaskStatus
    {
        Unkown = 0,
        Completed = 1,
        CompletedWithErrors = 2,
        Failed = 3,
        FailedNoNewFile = 4,
        Cancelled = 5,
    }

    public static class exStatusTypes
    {
        public const int Message = 0;
    }
}
