/*
 * Adds 10 times the multiplier for every correct key and doubles the multiplier, up to 8, when a
 * 12-key sequence is completed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour {
  
    [HideInInspector] public int mMultiplication;
    public int mScore;
    private Text mMyScore;
	public Text mMyMultiplication;
    void Start()
    {
        mMyScore = GetComponent<Text>();

        ResetMultiplication();
    }
    
    public void CalculatingScore(int count)
    {
        mScore += 10*mMultiplication;
        mMyScore.text = mScore.ToString();
        
        // Player passes the count after incrementing it, so the twelfth key scores at the old
        // multiplier before the doubling.
        if (count == 12 && mMultiplication != 8)
        {
            mMultiplication *= 2;
            mMyMultiplication.text = mMultiplication + "X";
        }
    }

    public void ResetMultiplication()
    {
        mMultiplication = 1;
        mMyMultiplication.text = mMultiplication + "X";
    }
}
