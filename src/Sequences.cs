/*
 * Plays a sequence four times, alternating forward and back: the target rises while rotating, then
 * squashes on Y, while a relative X move spans the whole run.
 */
using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour {
  public Transform target;

  void Start() {
    Sequence mySequence = DOTween.Sequence();
    mySequence.Append( target.DOMoveY( 2, 1 ) );
    mySequence.Join( target.DORotate( new Vector3( 0, 135, 0 ), 1, RotateMode.Fast ) );
    mySequence.Append( target.DOScaleY( 0.2f, 1 ) );
    // At this point Duration() is 2 (two appended one-second steps), so the X move inserted at 0
    // lasts through both steps.
    mySequence.Insert( 0, target.DOMoveX( 4, mySequence.Duration()).SetRelative() );

    mySequence.SetLoops( 4, LoopType.Yoyo );
  }
}
