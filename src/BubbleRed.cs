using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds references to an envelope node and its number text.
/// </summary>
public class BubbleRed : MonoBehaviour {

    public GameObject redNode;
    public GameObject numNode;

    public Text redNumber;
    
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


}
