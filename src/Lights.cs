/*
 * Switches this light object off whenever the parent Player raises lightsOffEvent; a Player must
 * exist in the parents.
 */
using UnityEngine;

public class Lights : MonoBehaviour {

    private Player mPlayer;
	void Start () {

        mPlayer = GetComponentInParent<Player>();
        mPlayer.lightsOffEvent += TurnOff;
        
	}

    private void TurnOff()
    {
        gameObject.SetActive(false);
    }
}
