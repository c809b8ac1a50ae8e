using UnityEngine;

/// <summary>
/// Desynchronises idle loops so band and crowd do not animate in lockstep.
/// </summary>
public class CharAnimationTiming : MonoBehaviour {

    public Animator[] charAnimations;                   //Array com o animator dos personagens da banda
    public Animator[] crowdAnimations;                  //Array com o animator dos membros da plateia
    public FixAudienceColor[] dummy;
	
    void Awake() 
    {
        GetCrowdReference();
		TimeAnimation ();
	}

    private void GetCrowdReference()
    {
        // Assumes each dummy holds at most 20 animators; Victor_Player indexes crowd rows in
        // blocks of 20.
        crowdAnimations = new Animator[dummy.Length * 20];


        for (int i = 0; i < dummy.Length; i++)
        {
            Animator[] a = dummy[i].transform.GetComponentsInChildren<Animator>();

            for (int j = 0; j < a.Length; j++)
            {
                // Each dummy fills its own block of 20 slots; those past its animators stay empty.
                crowdAnimations[i * 20 + j] = a[j];
            }
        }

    }

	private void TimeAnimation ()
	{
        int[] indices = new int[charAnimations.Length] ;

        for (int i = 0; i < indices.Length; i++)
        {
            indices[i] = i;
        }

        GameManager.Shuffle(ref indices);
  
        for (int i = 0; i < charAnimations.Length; i++)
		{
            // Band members start at normalized times 0, 0.25, 0.5, 0.75 in shuffled order.
            charAnimations[indices[i]].Play("prancha_floating", -1, i * 0.25f);

		}

        float[] startTime = new float[4] { 0f, 0.25f, 0.5f, 0.75f };

        for(int i = 0; i < crowdAnimations.Length; i++)
        {
            crowdAnimations[i]?.Play("people_idle", -1, startTime[Random.Range(0,startTime.Length)]);

        }

	}
}
