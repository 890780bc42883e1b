/*
 * Base of the domain records: a typed Id and a deletion flag.
 */
namespace Api.Horizon.Domain
{
    public abstract class Entity<TKey>
    {
        public TKey Id { get; set; } = default!;

        public bool IsDeleted { get; set; }
    }
}
