using UnityEngine;
using UnityEngine.Rendering;
using DG;
using DG.Tweening;

/// <summary>
/// Holds a direction value and empty collision handlers.
/// </summary>
public class Barrier : MonoBehaviour {

    public int direction = 0;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
    }

    void OnCollisionEnter2D(Collision2D collision)
    {


    }

    void OnCollisionExit2D(Collision2D collision)
    {

    }
}
