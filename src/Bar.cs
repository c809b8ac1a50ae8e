/*
 * Shows progress toward the next multiplier as a bar that widens on each hit and collapses again
 * on Restart.
 */
using UnityEngine;

public class Bar : MonoBehaviour {

	
	public void Restart () {

        transform.localPosition = new Vector3(-5.8f, 0f, transform.position.z);
        transform.localScale = new Vector3(0f, 0.82f, 1f);
    }

    public void TakeHit()
    {
        float increase = 10f/12f;
        // Moving by half of the added width keeps the left edge in place for a centred pivot;
        // twelve hits reach width 10.
        transform.localPosition += new Vector3(increase / 2f,0,0) ;
        transform.localScale += new Vector3(increase,0,0);
        
        
	}
}
