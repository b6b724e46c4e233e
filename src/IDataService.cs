/*
 * Declares an internal contract for persisting and querying entities through NHibernate sessions.
 * Each add, update and delete operation comes in two forms: one without a session and one taking
 * an ISession the caller supplies. Queries come as GetById, GetAll and GetFirst, plus criteria
 * forms that take a DetachedCriteria built without a session.
 */
using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;

namespace DataManager
{
    interface IDataService
  {
    ISession OpenSession();
    void Add(object o);
    void AddAll<T>(ICollection<T> coll);
    void AddAll<T>(ICollection<T> coll, ISession session);
    void Update(object o);
    void Add(object o, ISession session);
    void Update(object o, ISession session);
    void Delete(object o);
    void Delete(object o, ISession session);
    void UpdateAll<T>(ICollection<T> coll);
    void UpdateAll<T>(ICollection<T> coll, ISession session);
    void DeleteAll<T>(ICollection<T> coll);
    void DeleteAll<T>(ICollection<T> coll, ISession session);
    void Evict(object o);
    T GetById<T>(int id);
    ICollection<T> GetAll<T>();
	T GetFirst<T>();
	ICollection<T> GetAllWithCriteria<T>(DetachedCriteria dc);
	T GetFirstWithCriteria<T>(DetachedCriteria dc);

	int GenerateNewId();
  }
}
