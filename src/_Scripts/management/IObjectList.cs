using System.Collections.Generic;

// A UI list that can be filled with a list of T
public interface IObjectList<T>
{
	void ObjectList(List<T> refList);
}
