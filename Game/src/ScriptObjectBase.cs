using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script object base. Might be useful for having dynamically named variables.
/// </summary>
public class ScriptObjectBase : MonoBehaviour {

	// Dictionary to hold named parameters per object, thi is
	// useful for controlling weather simulations.
	Dictionary<string, Object> namedObjectVariables;

	// Dictionary of named integers
	Dictionary<string, int> namedIntVariables;

	/// <summary>
	/// Sets a named parameter that can be fetched later with GetNamedParameter
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="obj">Object.</param>
	public void SetNamedParameter(string name, Object obj) {
		// Dictionaries are created on first write, so objects that never set a value allocate
		// nothing.
		if (namedObjectVariables == null) {
			namedObjectVariables = new Dictionary<string, Object> ();
		}

		// The indexer overwrites an existing name instead of throwing on duplicates.
		namedObjectVariables [name] = obj;
	}

	public void UnsetNamedParameter(string name) {
		if (namedObjectVariables != null) {
			if (namedObjectVariables.ContainsKey(name)) {
				namedObjectVariables.Remove(name);
			}
		}
	}
	
	/// <summary>
	/// Returns null for unknown names or when nothing was ever set.
	/// </summary>
	public Object GetNamedParameter(string name) {
		Object obj = null;

		if (namedObjectVariables != null) {
			namedObjectVariables.TryGetValue(name, out obj);
		}

		return obj;
	}

	public void SetNamedIntVariable(string name, int value) {
		if (namedIntVariables == null) {
			namedIntVariables = new Dictionary<string, int> ();
		}
		
		namedIntVariables [name] = value;
	}
	
	public void UnsetNamedIntVariable(string name) {
		if (namedIntVariables != null) {
			if (namedIntVariables.ContainsKey(name)) {
				namedIntVariables.Remove(name);
			}
		}
	}
	
	public int GetNamedIntVariable(string name, int defaultValue) {
		int returnedVal = defaultValue;

		if (namedIntVariables != null) {
			// On a miss, TryGetValue sets the out value to 0, so the default is restored.
			if (!namedIntVariables.TryGetValue(name, out returnedVal)) {
				returnedVal = defaultValue;
			}
		}
		
		return returnedVal;
	}
}
