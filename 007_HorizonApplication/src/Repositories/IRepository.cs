/*
 * Generic data-access contract keyed by Guid: list, find by id or by expression, add, and delete.
 */
using System.Linq.Expressions;

namespace HorizonApplication.Repositories
{
    public interface IRepository<T>
    {
        List<T> GetAll();

        T FindById(Guid id);

        List<T> Find(Expression<Func<T, bool>> expression);

        Guid? Add(T entity);

        bool Delete(Guid id);
    }
}
