/*
 * Forwards Unity's update, trigger, visibility and gizmo messages to assignable delegates, so
 * other code can attach behaviour without subclassing. Each override runs the base handler first,
 * then the delegate if one is set. It also offers delayed calls that run a method with one
 * argument after a wait.
 */
using System;
using System.Collections;
using UnityEngine;

public class MonoComponent : BaseMono {

    public Action OnFixedUpdate;
    public Action OnUpdate;
    public Action OnGizmos;
    public Action<Collider2D> TriigerEnter2D;
    public Action BecameInvisble;


    public override void FixedUpdate(){
        base.FixedUpdate();
        if (OnFixedUpdate != null)
            OnFixedUpdate();
    }

    public override void Update(){
        base.Update();
        if (OnUpdate != null)
            OnUpdate();
    }

    public override void OnTriggerEnter2D(Collider2D c){
        base.OnTriggerEnter2D(c);
        if (TriigerEnter2D != null)
            TriigerEnter2D(c);
    }

    public override void OnBecameInvisible(){
        base.OnBecameInvisible();
        if (BecameInvisble != null)
            BecameInvisble();
    }

    public override void OnDrawGizmos(){
        base.OnDrawGizmos ();
        if (OnGizmos != null)
            OnGizmos();
    }

    /// <summary>
    /// Same as the three-argument overload with a null argument.
    /// </summary>
    public void StartCoroutine(float time, Action<object> method)
    {
        StartCoroutine(WaitForSecondsCoroutineParam(time, method, null));
    }

    public void StartCoroutine(float time, Action<object> method, object param)
    {
        StartCoroutine(WaitForSecondsCoroutineParam(time, method, param));
    }

    IEnumerator WaitForSecondsCoroutineParam(float time, Action<object> method, object param)
    {
        // A time of exactly zero waits until the end of the current frame instead of firing at
        // once; any other value waits that many scaled seconds.
        if(time == 0){
            yield return new WaitForEndOfFrame();
        }else{
            yield return new WaitForSeconds(time);
        }

        method(param);
    }

}
