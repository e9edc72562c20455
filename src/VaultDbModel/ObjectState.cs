using System.ComponentModel.DataAnnotations.Schema;

namespace VaultDbModel
{
    /// <summary>What a repository's InsertOrUpdate does with an entity: nothing, insert or update.</summary>
    public enum ObjectState
    {
        Unchanged,
        Added,
        Modified
    }

    public abstract class StatefulEntity
    {
        [NotMapped]
        public ObjectState ObjectState { get; set; }
    }
}
