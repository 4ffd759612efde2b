/*
 * Plays a swing on rotateNode: it snaps to a 30-degree tilt and eases back to upright with
 * DOTween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class World : MonoBehaviour
{
    public GameObject rotateNode;
    public int worldIndex;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Loops every 9 seconds: it waits 2, swings, waits 7, then starts a fresh copy of itself.
    /// </summary>
    IEnumerator test()
    {
        yield return new WaitForSeconds(2f);
        PlayRotateAnimation(0);
        yield return new WaitForSeconds(7f);
        StartCoroutine(test());
    }
    public void PlayRotateAnimation(int direction)
    {
        // A direction of 0 tilts to +30 degrees; any other value tilts to -30.
        if(direction == 0)
        {
            rotateNode.transform.localRotation = Quaternion.Euler(0, 0, 30);
        }
        else
        {
            rotateNode.transform.localRotation = Quaternion.Euler(0, 0, -30);
        }
        Sequence tweenSequence = DOTween.Sequence();
        // A two-second tween back to zero; OutElastic overshoots before settling.
        tweenSequence.Append(rotateNode.transform.DORotate(new Vector3(0, 0, 0), 2).SetEase(Ease.OutElastic));
        tweenSequence.Play();
    }
}
