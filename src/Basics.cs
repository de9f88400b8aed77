/*
 * Starts two endless yoyo tweens that move a cube two units left and up from where it starts,
 * taking one second each way.
 */
using DG.Tweening;
using UnityEngine;

public class Basics : MonoBehaviour {
  public Transform cubeA;
  public Transform cubeB;

  void Start() {
    // Initializes DOTween without recycling tweens, with safe mode on and logging only errors.
    DOTween.Init( false, true, LogBehaviour.ErrorsOnly );

    cubeA.DOMove( new Vector3( -2, 2, 0 ), 1 )
         .SetRelative()
         .SetLoops( -1, LoopType.Yoyo );

    // Same motion for cubeB, built with the generic getter/setter tween instead of the DOMove
    // shortcut.
    DOTween.To( () => cubeB.position, x => cubeB.position = x, new Vector3( -2, 2, 0 ), 1 )
           .SetRelative()
           .SetLoops( -1, LoopType.Yoyo );
  }
}
