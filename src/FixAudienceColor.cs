/*
 * Tints each child sprite grey, darker to lighter by child order: child 0 is black, and child 10
 * gets 120/256 in every channel.
 */
using UnityEngine;

public class FixAudienceColor : MonoBehaviour {

    public SpriteRenderer[] audience;
    void Awake()
    {
        audience = gameObject.GetComponentsInChildren<SpriteRenderer>();
        
        for(int i = 0; i < audience.Length; i++)
        {
            audience[i].color = new Color((i * 12) / 256f, (i * 12) / 256f, (i * 12) / 256f, 1.0f);
        }
    }

	void Start () {
	
	}
	

	void Update () {
	
	}
}
