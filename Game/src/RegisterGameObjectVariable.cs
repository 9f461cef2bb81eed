/*
 * Registers its own GameObject under variableName as a global game variable when Start runs.
 */
using UnityEngine;

public class RegisterGameObjectVariable : MonoBehaviour
{
	public string variableName;
	// Use this for initialization
	void Start ()
	{
		GlobalObjectVariables.SetGameVariable(variableName, this.gameObject);		
	}
}
