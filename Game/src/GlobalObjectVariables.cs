/*
 * A process-wide name-to-object store held in a static dictionary: setting replaces any existing
 * entry, unsetting ignores unknown names, and getting returns null for missing names. StaticReset
 * and Reset both empty it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalObjectVariables : MonoBehaviour
{
	private static Dictionary<string,Object> namedVariables = new Dictionary<string, Object>();
	
	public static void StaticReset()
	{
		namedVariables.Clear();
	}
	
	public static void SetGameVariable(string name, Object value)
	{
		namedVariables[name] = value;
	}
	
	public static void UnsetGameVariable(string name)
	{
		if(null != namedVariables && namedVariables.ContainsKey(name))
		{
			namedVariables.Remove(name);
		}
	}

	public static Object GetGameVariable(string name)
	{
		Object returnValue = null;
		if(null != namedVariables)
		{
			namedVariables.TryGetValue(name, out returnValue);
		}
		return returnValue;
	}
	
    public static void Reset()
    {
		namedVariables.Clear();
    }
}
