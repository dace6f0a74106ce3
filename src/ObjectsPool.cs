/*
 * Keeps reusable copies of prefabs, switching them on and off instead of creating new objects each
 * time. Copies are grouped by the prefab they came from. AddPoolElement makes copies ahead of
 * time, Push hands out the first inactive copy or makes a new one, and Restart takes every copy
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectsPool : MonoBehaviour
{
    [Serializable]
    public class PoolElement
    {
        public Transform obj;
        public int count;
    }

    /// <summary>
    /// Set in Awake. The static Push goes through it, so Push works only once a pool exists.
    /// </summary>
    public static ObjectsPool Instance;

    // Copies of each prefab; an inactive copy is free
    private readonly Dictionary<Transform, List<Transform>> copies = new Dictionary<Transform, List<Transform>>();

    private void Awake()
    {
        Instance = this;
    }

    public void AddPoolElement(PoolElement element)
    {
        for (int i = 0; i != element.count; i++)
        {
            CreateCopy(element.obj);
        }
    }

    private Transform CreateCopy(Transform prefab)
    {
        List<Transform> list;

        if (!copies.TryGetValue(prefab, out list))
        {
            list = new List<Transform>();
            copies.Add(prefab, list);
        }

        // Each copy starts inactive and under the pool, which makes it free.
        var copy = ((GameObject)Instantiate(prefab.gameObject)).transform;
        copy.gameObject.SetActive(false);
        copy.parent = transform;
        list.Add(copy);

        return copy;
    }

    public static Transform Push(Transform prefab)
    {
        List<Transform> list;
        Transform free = null;

        if (Instance.copies.TryGetValue(prefab, out list))
        {
            // A copy is free whenever it is itself inactive, wherever it is parented, so switching
            // a copy off returns it to the pool.
            free = list.FirstOrDefault(copy => !copy.gameObject.activeSelf);
        }

        if (free == null)
        {
            free = Instance.CreateCopy(prefab);
        }

        free.gameObject.SetActiveRecursively(true);

        return free;
    }

    public void Restart()
    {
        // Reclaims every copy, including those parented elsewhere since Push, by switching it off
        // and moving it back under the pool.
        foreach (Transform copy in copies.Values.SelectMany(list => list))
        {
            copy.gameObject.SetActive(false);
            copy.parent = transform;
        }
    }
}
