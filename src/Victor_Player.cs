/*
 * On each hit from Player, triggers a wave through one block of 20 crowd animators held by
 * CharAnimationTiming.
 */
using UnityEngine;
using System.Collections;

public class Victor_Player : MonoBehaviour {
    private Player mPlayer;
    [SerializeField]
    public TorcidaArray[] FilasDeTorcida;
	// Use this for initialization
	void Awake () {
        mPlayer = FindObjectOfType<Player>();
        mPlayer.hitEvent += AnimateColumn;
	}

    private void AnimateColumn()
    {
        StartCoroutine(MakeWave());
    }

    IEnumerator MakeWave()
    {
        // hitEvent is raised before mCount increments, so the first key gives block 11 (slots 220
        // to 239), and later keys move toward block 0.
        int index = 11 - mPlayer.mCount;
        for (int i = index * 20; i < index*20+20; i++)
        {
            FindObjectOfType<CharAnimationTiming>().crowdAnimations[i]?.SetTrigger("Wave");
            yield return new WaitForSeconds(0.05f);
        }
        yield return null;
    }
    [System.Serializable]
    public class TorcidaArray
    {
        public Animator[] torcida;
    }
}
