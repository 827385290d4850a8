/*
 * Members a pooled object exposes: id, alive flag, transform, pool hooks.
 */
using UnityEngine;

public interface IPoolable
{
    int Id { get; }
    bool IsAlive { get; set; }
    void OnSetInPool();
    void OnGetFromPool();
    Transform Transform { get; }
}
