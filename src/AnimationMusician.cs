/*
 * Drives the Animator's Fried bool, which Player sets on each correct key and clears after every
 * sequence.
 */
using UnityEngine;

public class AnimationMusician : MonoBehaviour {

    private Animator mAnimator;
    
	void Start () {

        mAnimator = GetComponent<Animator>();
	}

    public void Fried()
    {
        mAnimator.SetBool("Fried", true);
    }

    public void StopFried()
    {
        mAnimator.SetBool("Fried", false);
    }

}
