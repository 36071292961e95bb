/*
 * UnityEvent subclasses with int and string payloads, non-generic so Unity can serialize them.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Puzzle
{
    [System.Serializable]
    public class IntEvent : UnityEvent<int>
    {
    }

    [System.Serializable]
    public class StringEvent : UnityEvent<string>
    {
    }  
}
