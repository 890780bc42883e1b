/*
 * Generic Entity Framework Core repository for entities keyed by Guid. Add and Delete save
 * immediately and turn exceptions into logged null or false results. The parameterless constructor
 * leaves context and dbSet null, so a subclass that uses it must assign both.
 */
using Api.Horizon.Domain;
using HorizonApplication.Data;
using HorizonApplication.Repositories;
using HorizonApplication.Utilities;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace HorizonApplication.Services
{
    public class Repository<T> : IRepository<T> where T : Entity<Guid>
    {
        internal HorizonDBContext context;
        public Microsoft.EntityFrameworkCore.DbSet<T> dbSet;

        public Repository(HorizonDBContext context)
        {
            this.context = context;
            dbSet = context.Set<T>();
        }

        public Repository()
        {
        }

        /// <summary>
        /// Only GetAll skips rows marked IsDeleted; Find and FindById return those rows too.
        /// </summary>
        public List<T> GetAll()
        {
            return dbSet.Where(x => x.IsDeleted == false).ToList();
        }

        public T FindById(Guid id)
        {
            return Find(t => t.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Passes the predicate into the query and loads every matching row into a list.
        /// </summary>
        public List<T> Find(Expression<Func<T, bool>> expression)
        {
            return dbSet.Where(expression).ToList();
        }

        /// <summary>
        /// Returns the entity's Id after SaveChanges succeeds. On any exception it logs the error
        /// and returns null.
        /// </summary>
        public Guid? Add(T entity)
        {
            try
            {
                dbSet.Add(entity);
                context.SaveChanges();
                return entity.Id;
            }
            catch (Exception exp)
            {
                Log.Error(exp.ToString());
                return null;
            }
        }

        /// <summary>
        /// Removes the row outright rather than setting IsDeleted. An unknown id logs an error and
        /// returns false.
        /// </summary>
        public bool Delete(Guid id)
        {
            try
            {
                var entity = FindById(id);
                if (entity != null)
                {
                    dbSet.Remove(entity);
                    context.SaveChanges();
                    return true;
                }
                Log.Error($"{typeof(T).Name} with id {id} was not found to be deleted.");
                return false;
            }
            catch (Exception exp)
            {
                Log.Error(exp.ToString());
                return false;
            }
        }
    }
}
