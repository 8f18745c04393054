/*
 * Thread-safe lazy singleton for plain classes that have a parameterless constructor, kept
 * separate from the Manager<T> instances.
 */
using System;
using UnityEngine;

public class Singleton<T> where T : new()
{
    private static T _Singleton;
    private static System.Object Singleton_Lock = new System.Object();
    public static T instance
    {
        get
        {
            // The check outside the lock avoids locking once the instance exists, and the second
            // check stops two threads that both passed the first check from creating two
            // instances.
            if (_Singleton == null)
            {
                lock (Singleton_Lock)
                {
                    if (_Singleton == null)
                    {
                        _Singleton = Activator.CreateInstance<T>();
                    }
                }
            }
            return _Singleton;
        }
    }
}
