using System;
using Microsoft.EntityFrameworkCore;
using VaultDbModel;

namespace VaultDataLayer
{
    /// <summary>A unit of work over the Vault database; InsertOrUpdate applies each entity's ObjectState, children included.</summary>
    public abstract class Repository : IDisposable
    {
        protected readonly VaultDbContext Context = new VaultDbContext();

        protected T InsertOrUpdate<T>(T entity) where T : StatefulEntity
        {
            Context.ChangeTracker.TrackGraph(entity, node =>
                node.Entry.State = (EntityState)Enum.Parse(typeof(EntityState), ((StatefulEntity)node.Entry.Entity).ObjectState.ToString()));
            Context.SaveChanges();
            return entity;
        }

        public void Dispose()
        {
            Context.Dispose();
        }
    }
}
