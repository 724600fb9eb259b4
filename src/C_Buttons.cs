using UnityEngine;

/// <summary>
/// Holds only the button type for whatever code checks it.
/// </summary>
public class C_Buttons : MonoBehaviour {
	
	public C_Enums.ButtonTypes m_buttontype;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
