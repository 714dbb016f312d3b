using System;
using System.Collections.Generic;

/// <summary>
/// Objects of one class lent out and given back (by their hash code) instead of made anew; at
/// most a given number exist.
/// </summary>
public class ObjectPool
{
    private Type mType;
    private object[] mArgs;
    private int mMaxCount;
    private Stack<object> mFree = new Stack<object>();
    private Dictionary<int, object> mAll = new Dictionary<int, object>();
    private HashSet<int> mRented = new HashSet<int>();

    public void Initialize(Type type, object[] args, int initCount, int maxCount)
    {
        mType = type;
        mArgs = args;
        mMaxCount = maxCount;
        for (int i = 0; i < initCount; i++)
            mFree.Push(Create());
    }

    private object Create()
    {
        object o = Activator.CreateInstance(mType, mArgs);
        mAll[o.GetHashCode()] = o;
        return o;
    }

    /// <summary>A free object, or a new one; null when all the pool may hold are lent.</summary>
    public object RentObject()
    {
        object o = mFree.Count > 0 ? mFree.Pop() : mAll.Count < mMaxCount ? Create() : null;
        if (o != null)
            mRented.Add(o.GetHashCode());
        return o;
    }

    public void GiveBackObject(int hashCode)
    {
        if (!mRented.Remove(hashCode))
            return;
        object o = mAll[hashCode];
        IPooledObjSupporter s = o as IPooledObjSupporter;
        if (s != null)
            s.Reset();
        mFree.Push(o);
    }

    /// <summary>Whether the object is the pool's and not lent out now.</summary>
    public bool CheckObjectStatus(int hashCode)
    {
        return mAll.ContainsKey(hashCode) && !mRented.Contains(hashCode);
    }
}
