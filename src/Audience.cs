/*
 * Switches this mesh to mILikeIt when Player calls Change on a correct key, and back to mDefault
 * whenever Player raises resetEvent.
 */
using UnityEngine;

public class Audience : MonoBehaviour {

    public Material mILikeIt;
    public Material mDefault;
    public Player mPlayer;

    void Start()
    {
        mPlayer.resetEvent += Reset;
    }

	public void Change () {

        GetComponent<MeshRenderer>().material = mILikeIt;

	}

    private void Reset()
    {
        GetComponent<MeshRenderer>().material = mDefault;

    }
}
