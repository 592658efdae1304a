// Stand-in for NGUI's BetterList<T> (NGUI library): a growable array whose item count is the public field size.
using System;

public class BetterList<T>
{
    private T[] buffer = new T[8];
    public int size;

    public T this[int i] { get { return buffer[i]; } }

    internal void Add(T item)
    {
        if (size == buffer.Length) Array.Resize(ref buffer, size * 2);
        buffer[size++] = item;
    }

    public void RemoveAt(int index)
    {
        if (index < 0 || index >= size) return;
        --size;
        Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }
}
