// Stand-in for the community StoppableCoroutine snippet (not the maker's code): wraps an IEnumerator so that it can be stopped; the inner Current (WaitForSeconds, nested coroutines ...) goes to the engine's coroutine runner.
using System.Collections;

public class StoppableCoroutine : IEnumerator
{
	readonly IEnumerator inner;
	bool stopped;

	public StoppableCoroutine(IEnumerator inner)
	{
		this.inner = inner;
	}

	public object Current { get { return inner.Current; } }

	public bool MoveNext()
	{
		return !stopped && inner.MoveNext();
	}

	public void Reset()
	{
		inner.Reset();
	}

	// The coroutine ends at its next step.
	public void Stop()
	{
		stopped = true;
	}
}

public static class StoppableCoroutineExtensions
{
	public static StoppableCoroutine MakeStoppable(this IEnumerator enumerator)
	{
		return new StoppableCoroutine(enumerator);
	}
}
