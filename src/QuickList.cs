/*
 * Inherits every List member, so it can be passed wherever a List<T> is expected.
 */
using System.Collections.Generic;

//列表，size与Count相同
public class QuickList<T> : List<T>
{
	public QuickList()
	{
	}

	public QuickList(int capacity) : base(capacity)
	{
	}

	public int size
	{
		get { return Count; }
	}
}
