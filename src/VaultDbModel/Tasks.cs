/*
 * Plain entity classes that EF Core fills and saves through VaultDbContext, where each is exposed
 * as a DbSet. They carry no logic of their own.
 */
using System;

namespace VaultDbModel
{
    public class Task
    {
        public int TaskId { get; set; }
        public bool Active { get; set; }
    }

    /// <summary>
    /// EF Core takes TaskRunId as the key by naming convention, just as Task gets TaskId. FileDate
    /// is the only optional date here.
    /// </summary>
    public class TaskRun
    {
        public int TaskRunId { get; set; }
        public int TaskId { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime? FileDate { get; set; }
        public string Result { get; set; }
        public string LogDetails { get; set; }
    }

    /// <summary>
    /// VaultDbContext maps this type with HasNoKey, as it does vIntegrationParameter. So EF Core
    /// returns its rows from queries but never tracks or saves changes made to them.
    /// </summary>
    public class vIntegrationTask
    {
        public int TaskId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public bool IsFtp { get; set; }
        public string Frequency { get; set; }
        public int Minutes { get; set; }
        public DateTime? LastRunFileDate { get; set; }
        public int? VendorId { get; set; }
        public bool EntityActive { get; set; }
        public bool TaskActive { get; set; }
    }

    public class vIntegrationParameter
    {
        public int TaskId { get; set; }
        public string ParamName { get; set; }
        public string ParamValue { get; set; }
    }
}
