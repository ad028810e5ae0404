/*
 * Sets an Animator bool and flips it back after a delay, so a parameter acts as a one-shot pulse.
 * A single helper object, created on demand, runs the delay coroutines, so callers need not be
 * MonoBehaviours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MecanimHelper : MonoBehaviour
{
    static MecanimHelper instance=null;

    /// <summary>
    /// When no instance exists, creates a GameObject named AnimatorHelper that carries this
    /// component.
    /// </summary>
    public static MecanimHelper Instance()
    {
        if (instance == null)
        {
            MecanimHelper mecAnimHelper = new GameObject("AnimatorHelper", typeof(MecanimHelper)).GetComponent<MecanimHelper>();
            mecAnimHelper.Awake();
            return mecAnimHelper;
        }
        else
        {
            return instance;
        }
    }

    void Awake()
    {
        MecanimHelper.instance = this;
    }

    /// <summary>
    /// Passing "Jump" and true sets Jump to true now and back to false 0.1 seconds later.
    /// </summary>
    public static void SetFinitAnimation(Animator animator, String _name, bool _value)
    {
        if (instance == null)
        {
            Instance();
        }

        animator.SetBool(_name, _value);
        AnimToSet animToSet;
        animToSet.animator = animator;
        animToSet.name = _name;
        animToSet.boolValue = !_value;
        instance.StartCoroutine(instance.ChangeAnimState(animToSet, 0.1f));
    }

    /// <summary>
    /// Same as the overload above, with the delay in seconds given by the caller.
    /// </summary>
    public static void SetFinitAnimation(Animator animator, String _name, bool _value, float delay)
    {
        if (instance == null)
        {
            Instance();
        }

        animator.SetBool(_name, _value);
        AnimToSet animToSet;
        animToSet.animator = animator;
        animToSet.name = _name;
        animToSet.boolValue = !_value;
        instance.StartCoroutine(instance.ChangeAnimState(animToSet, delay));
    }

    private IEnumerator ChangeAnimState(AnimToSet animToSet,float time)
    {
        yield return new WaitForSeconds(time);
        animToSet.animator.SetBool(animToSet.name, animToSet.boolValue);
    }  
}

/// <summary>
/// Carries the Animator, the parameter name and the value to restore into the coroutine.
/// </summary>
public struct AnimToSet
{
    public Animator animator;
    public string name;
    public bool boolValue;
}
