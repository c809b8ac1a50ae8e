/*
 * Turns the player's key presses into hits or misses against the sequence from GameManager. Update
 * stores each frame's key in mKeyPressed and pressed, which the Comparaison coroutine then reads.
 * Keys are checked in groups of three, and each group belongs to the band member mSetOrder picks.
 * A hit raises hitEvent and adds to the score and the bar. A wrong key ends the attempt. After
 * every mNumberOfChange completed sequences, the set order is shuffled and Change moves the band
 * into its new slots before input resumes.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour {

	public int mCount;						//Contador para grupo de teclas
	public AudioManager mAudioManager;
    public Bar mBarScore;
	public GameManager mGameManager;
	
	private bool mKeyPressed;				//Flag que identifica se alguma tecla foi pressionada
	private bool mError;					//Flag para inputs errados
	private char pressed;					//Armazena a tecla pressionada

    public Score mScore;

    public Audience[] mAudience;
    public event System.Action resetEvent;
    public event System.Action hitEvent;

    private int mNumberOfChange = 3;
    public GameObject[] mLights;
    public Transform[] mBand;
    private AnimationMusician[] mMusicians;

    public Transform mPointOfTrade;
    private Vector3[] position;
    private int trade;

    private Coroutine comparasion;
    public delegate void LightsOffDelegate();
    public LightsOffDelegate lightsOffEvent;

    /// <summary>
    /// The positions the four band members start at become the fixed slots that Change moves them
    /// back into, so mBand needs at least four entries.
    /// </summary>
    void Start()
    {
        mGameManager.Event_TimerIsZero += mBarScore.Restart;
        mGameManager.Event_TimerIsZero += mScore.ResetMultiplication;
        mGameManager.Event_TimerIsZero += TocarErro;
        mMusicians = new AnimationMusician[4];
        position = new Vector3[4];
        for (int i = 0; i < 4; i++)
        {
            position[i] = mBand[i].position;
            mMusicians[i] = mBand[i].GetComponentInChildren<AnimationMusician>();
        }

        mGameManager.InputEnabled = true;
        // The sequence made in GameManager's Awake reached Player only if InputEnabled was already
        // true, so a sequence is requested again here to start the comparison.
        mGameManager.NewSequence();
        
    }
	void Update () 
	{
			ReceivingKeywords ();
	}

	// Identifica qual tecla foi pressionada
	public void ReceivingKeywords() {
        // Only the first pressed key in this order counts in a frame; when none is pressed,
        // mKeyPressed is false and pressed keeps its previous letter.
        if ((mKeyPressed = Input.GetKeyDown(KeyCode.Q)))
            pressed = 'Q';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.W)))
            pressed = 'W';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.E)))
            pressed = 'E';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.R)))
            pressed = 'R';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.A)))
            pressed = 'A';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.S)))
            pressed = 'S';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.D)))
            pressed = 'D';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.F)))
            pressed = 'F';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.P)))
            pressed = 'P';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.O)))
            pressed = 'O';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.I)))
            pressed = 'I';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.U)))
            pressed = 'U';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.L)))
            pressed = 'L';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.K)))
            pressed = 'K';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.J)))
            pressed = 'J';
        else if ((mKeyPressed = Input.GetKeyDown(KeyCode.H)))
            pressed = 'H';
    }

    public void ReceivingSequence(char[] sequence)
    {
        // Only one comparison may read input, so the one still running is stopped before the new
        // sequence's comparison starts.
        if (comparasion != null)
        {
            StopCoroutine(comparasion);
        }
        comparasion = StartCoroutine(Comparaison(sequence));
    }

    public void ChangePosition()
    {
        StartCoroutine(Change());
    }

    IEnumerator Comparaison(char[] sequence)
    {
        mCount = 0;
        while (mCount < sequence.Length && !mError)
        {
            // Key index to group: key 7 gives group 2, and mSetOrder[2] picks the light, band
            // member and musician for it.
            int active = mCount / 3;
            // Checked on every frame, so a group light that lightsOffEvent turned off comes back
            // on while its keys are expected.
            if (!mLights[mGameManager.mSetOrder[active]].activeSelf)
                mLights[mGameManager.mSetOrder[active]].SetActive(true);
            if (mKeyPressed)
            {
                if (pressed == sequence[mCount])
                {
                    if (hitEvent != null)
                        hitEvent();
                    mAudioManager.PlaySFX(mBand[mGameManager.mSetOrder[active]].name);
                    mAudience[mCount].Change();
                    mCount++;
                    // The bar grows only while the multiplier is below 8; at 8 it stays as it is.
                    if(mScore.mMultiplication != 8)
                        mBarScore.TakeHit();
                    mScore.CalculatingScore(mCount);
                    mMusicians[mGameManager.mSetOrder[active]].Fried();
                }
                else
                {
                    mError = true;
                    mBarScore.Restart();
                    mScore.ResetMultiplication();
                    TocarErro();
                    
                }
            }
            yield return null;
        }
        // Only a fully matched sequence counts toward trade; after a miss, mCount is below 12.
        if (mCount == 12)
        {
            trade++;
            if (mScore.mMultiplication != 8)
            {
                mBarScore.Restart();
            }
            
            if (Random.Range(0f, 1f) < 0.25f)
            {
                
            }
                
           
        }

        mError = false;
        // A new sequence is requested here only between trades; on a trade, Change requests it
        // after the band has moved.
        if (trade != mNumberOfChange)
        {
            mGameManager.ResetTimer();
            mGameManager.NewSequence();
        }

        if (trade == mNumberOfChange)
        {
            mGameManager.InputEnabled = false;
            mGameManager.ShuffleSetOrder();
            ChangePosition();
            trade = 0;
        }
        
        for (int i = 0; i < 4; i++)
        {
            mMusicians[i].StopFried();
        }
        lightsOffEvent();
        if (resetEvent != null)
            resetEvent();
        
        yield return null;
    }

    IEnumerator Change()
    {
        bool ok = false;
        mGameManager.HideSequenceText();
        mGameManager.ResetTimer();
        while (!ok)
        {
            for (int i = 0; i < 4; i++)
            {
                // Each frame moves every member a share of the remaining distance; Unity's Vector3
                // equality is approximate, so the check below is eventually met.
                mBand[i].position = Vector3.Lerp(mBand[i].position, mPointOfTrade.position, Time.deltaTime * 4f);
            }

            if (mBand[0].position == mBand[1].position && mBand[3].position == mPointOfTrade.position)
            {
                ok = true;
            }
            yield return null;
        }

        ok = false;

        while (!ok)
        {
            for (int i = 0; i < 4; i++)
            {
                // Band mSetOrder[i] goes to slot i; with mSetOrder {2,0,3,1}, band 2 takes the
                // first slot, so the key groups run in slot order.
                mBand[mGameManager.mSetOrder[i]].position = Vector3.Lerp(mBand[mGameManager.mSetOrder[i]].position, position[i], Time.deltaTime * 6f);
            }
            if (mBand[mGameManager.mSetOrder[0]].position == position[0] && mBand[mGameManager.mSetOrder[1]].position == position[1] &&
                mBand[mGameManager.mSetOrder[2]].position == position[2] && mBand[mGameManager.mSetOrder[3]].position == position[3])
            {
                mGameManager.InputEnabled = true;
                mGameManager.ResetTimer();

                mGameManager.NewSequence();
                mGameManager.ShowSequenceText();
                ok = true;
            }

            yield return null;
        }

        yield return null;

    }

    public void TocarErro()
    {
        // The two sounds go to consecutive pool sources, so they play together.
        mAudioManager.PlaySFX("erro");
        mAudioManager.PlaySFX("boo");
    }
}
