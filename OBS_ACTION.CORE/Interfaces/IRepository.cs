namespace OBS_ACTION.CORE.Interfaces;

/// <summary>
/// The members every repository implements.
/// </summary>
public interface IRepository<T>
{
    Task<T> GetById(string id);
    Task<IEnumerable<T>> GetAll();
    Task<bool> Add(T entity);
    void Remove(string id);
    Task<bool> Update(T entity);
}
