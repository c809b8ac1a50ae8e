using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Title : MonoBehaviour {

	public SpriteRenderer press;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine (Flash ());
	}
	
	// Update is called once per frame
	void Update () {

		// Aperte qualquer tecla, inicie o jogo
		if(Input.anyKeyDown)
		{
			print("l");
			// Scene 1 is the game; AudioManager loads scene 0 at the end of the song.
			SceneManager.LoadScene (1);
		}
	}

	/// <summary>
	/// Toggles the prompt every 0.75 s, blinking until the scene unloads.
	/// </summary>
	public IEnumerator Flash()
	{
		while (true) {
			yield return new WaitForSeconds (0.75f);
			press.enabled = !press.enabled;
		}

	}
}
