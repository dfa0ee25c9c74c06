/*
 * Keeps recycled soldier Units in one FIFO queue per SoldierId string, so a later spawn of the
 * same soldier can reuse an object instead of creating a new one. EnqueuePoolUnit parents the unit
 * under the pool and calls Recover before storing it. DequeuePoolUnit returns the oldest stored
 * unit's GameObject, or null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 士兵对象池管理
/// </summary>
public class SoldierPoolManager : MonoBehaviour
{
    public static SoldierPoolManager Instance
    {
        get;
        private set;
    }

    // 存储所有的队列, Dictionary<字符串，士兵队列>， 如：Dictionary<”10001“，Queue<Unit 10001>
    private Dictionary<string, Queue<Unit>> soldierPool = new Dictionary<string, Queue<Unit>>();

    void Awake()
    {
        Instance = this;

        // The pool object and the units parked under it survive scene loads.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 添加对象到对象池
    /// </summary>
    public void EnqueuePoolUnit(Unit unit)
    {
        unit.transform.parent = transform;
        unit.Recover();
        if (soldierPool.ContainsKey(unit.SoldierInfo.SoldierId))
        {
            soldierPool[unit.SoldierInfo.SoldierId].Enqueue(unit);
        }
        else
        {
            Queue<Unit> queue = new Queue<Unit>();
            queue.Enqueue(unit);
            soldierPool.Add(unit.SoldierInfo.SoldierId, queue);
        }
    }

    /// <summary>
    /// 从对象池取出对象
    /// </summary>
    public GameObject DequeuePoolUnit(string soldierId)
    {
        if (soldierPool.ContainsKey(soldierId))
        {
            if (soldierPool[soldierId].Count > 0)
            {
                // Dequeue leaves the parent unchanged. Null for an unknown id or an empty queue
                // means the caller must create the unit itself.
                return soldierPool[soldierId].Dequeue().gameObject;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }
}
