using System;
using System.Collections.Generic;

/// <summary>
/// Keeps spare objects made by a factory. It makes firstCount of them at once and allocCount more
/// whenever Pop finds it empty; Push also takes objects the pool did not make.
/// </summary>
public class ObjectPool<T>
{
	private Stack<T> spares = new Stack<T>();
	private Func<T> create;
	private short allocCount;

	public ObjectPool(short firstCount, short allocCount, Func<T> create)
	{
		this.create = create;
		// At least one object is made per refill, so Pop always has something to hand out.
		this.allocCount = Math.Max((short)1, allocCount);
		alloc(firstCount);
	}

	public T Pop()
	{
		if (spares.Count == 0)
		{
			alloc(allocCount);
		}
		return spares.Pop();
	}

	public void Push(T obj)
	{
		spares.Push(obj);
	}

	private void alloc(int count)
	{
		for (int i = 0; i < count; i++)
		{
			spares.Push(create());
		}
	}
}
