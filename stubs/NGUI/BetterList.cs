// Stand-in for NGUI's BetterList: a growable array of items.
using System;

public class BetterList<T>
{
    T[] buffer = new T[8];
    public int size;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public void Add(T item)
    {
        if (size == buffer.Length)
        {
            Array.Resize(ref buffer, size * 2);
        }
        buffer[size++] = item;
    }

    public bool Contains(T item)
    {
        return Array.IndexOf(buffer, item, 0, size) >= 0;
    }
}
