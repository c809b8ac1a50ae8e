using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the key sequence from mBaseKeys, runs the per-second countdown and fires events when it
/// hits zero or a new sequence is made.
/// </summary>
public class GameManager : MonoBehaviour {
	public Player mPlayer;					// Referência ao script do Player
	
	
	public int SequenceTimer;				// Tempo limite (em segundos) para entrada da sequência
	[HideInInspector] public int CurrentSequenceTimer;	// Tempo restante, durante o jogo

	public int KeysPerCharacter = 3;		// Número de teclas por personagem
	private float mDeltaTime;
	/// <summary>
	/// Row = key set of one band member, column = key within the set; row count sets the number of
	/// members.
	/// </summary>
	private char[,] mBaseKeys = new char[4,4]{
	{'Q','W','E','R'},
	{'A','S','D','F'},
	{'U','I','O','P'},
	{'J','K','L','H'}
	};

	public Text TextTime;					// Referências ao Text
	public Text TextSequence;

	//-------------------Sequence-----------
	[HideInInspector]public char[] Sequence;							// Array com todos os caracteres da sequência (em ordem aleatória)
	[HideInInspector] public int[] mSetOrder;						// Array que determina a ordem dos conjuntos de teclas
	[HideInInspector] public int[] mKeyOrder;						// Array que determina a ordem das teclas correspondentes a cada personagem
	public TextMesh[] KeyTexts;					// Referências ao TextMesh dos caracteres na tela (prefab DisplayText)

	public bool InputEnabled;				// Habilita/Desabilita entrada dos caracteres para a sequência


	public AudioClip music;					// Música ambiente, tocada durante o jogo
	public bool PlayMusic;					// Flag para tocar/parar música de fundo

	public event System.Action Event_TimerIsZero;		// Evento que dispara quando o tempo é alcançado e chama a função que gera uma nova sequência
	public event System.Action Event_NewSequence;		// Evento que é disparado ao gerar uma nova sequência

	void Awake()
	{

		NewGame();			// Inicia um novo jogo, chamando as funções necessárias: GenerateRandomSequence e ResetTimer
	}


	void Update()
	{
		


		UpdateTimer();

		
	}

	public void NewGame()
	{
		// Adds NewSequence each time NewGame runs; calling it again would make one timeout
		// generate several sequences.
		Event_TimerIsZero += NewSequence;									// Registra a função NewSequence ao evento Event_TimerIsZero

		ResetTimer ();
		ResetKeyOrder ();
		ResetSetOrder ();

	


		if(PlayMusic)
			AudioManager.instance.PlayMusic(music);

		NewSequence ();

	}
	
	void UpdateTimer()
	{
		
		mDeltaTime += Time.deltaTime;

		// Diminue um segundo na contagem
		if(mDeltaTime > 1f)
		{
			mDeltaTime = 0f;
			CurrentSequenceTimer--;
			
			UpdateTimerText();
		}

		// Invoca o evento quando a contagem chega em zero
		if(CurrentSequenceTimer == 0 && Event_TimerIsZero != null)
		{
			Event_TimerIsZero();
			
			// Reset after the handlers so a timeout restarts the full countdown.
			ResetTimer ();
		}
		
	}

	public void ResetTimer()
	{
		
		CurrentSequenceTimer = SequenceTimer;
		UpdateTimerText ();
	
		
	}
	
	void UpdateTimerText()
	{
		TextTime.text = "Time: " + CurrentSequenceTimer.ToString();
	}
	
	public void NewSequence()
	{
		
		int numberOfChar;

		numberOfChar = mBaseKeys.GetLength (0);												// Pega o número de personagens na banda

		Sequence = new char[numberOfChar * KeysPerCharacter];								// Inicializa o array Sequence com o tamanho de números de personagens x número de botões por caractere

		for(int i = 0; i < numberOfChar; i++)												// Percorre a array bidimensional BaseKeys...
		{
			for(int j = 0; j < KeysPerCharacter; j++)										// ... pega as letras nas linhas correspondentes a ordem randomica dos setKeys, ...
			{																				// ... e preenche a array Sequence em ordem aleatória
				// With KeysPerCharacter 3, set order {2,0,...} and key order {1,0,2,3}, the first
				// three are I, U, O, then S, A, D.
				Sequence[i*KeysPerCharacter + j] =  mBaseKeys[mSetOrder[i],mKeyOrder[j]];
			}
		}

		string seq = string.Empty;
		int position = 0;
		int k = 0 ;

		// Builds the spaced display string, e.g. "IUO SAD ...": every fourth position gets a
		// space; seq is not used after this loop.
		while(k < Sequence.Length)												// Percorre a array Sequence e soma caracter por caracter em seq e a cada KeysPerCharacter caracteres, soma um espaço
		{
			if((position+1) % (KeysPerCharacter+1) == 0)
				seq = seq.Insert(position," ");
			else
			{
				seq = seq.Insert(position, Sequence[k].ToString());
				k++;
			}
			position++;
		}

		

		UpdateSequenceText();
		// While members are moving (InputEnabled false) the Player is not handed the sequence.
		if(InputEnabled)
			mPlayer.ReceivingSequence(Sequence);			// Passa a sequência para o componente Player, para ser comparada com os inputs do jogador

		if(Event_NewSequence != null)
			Event_NewSequence ();
	}

	public void HideSequenceText()
	{
		for (int i = 0; i < KeyTexts.Length; i++) {
			KeyTexts[i].gameObject.SetActive(false); 
		}
	}

	public void ShowSequenceText()
	{
		for (int i = 0; i < KeyTexts.Length; i++) {
			KeyTexts[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Needs KeyTexts.Length no greater than Sequence.Length (4 * KeysPerCharacter).
	/// </summary>
	public void UpdateSequenceText(){
		for (int i = 0; i < KeyTexts.Length; i++)
		{
			KeyTexts[i].text = Sequence[i].ToString();
		}
	}

	public void ResetKeyOrder(){

		mKeyOrder = new int[mBaseKeys.GetLength(1)];
		
		for(int i = 0; i < mKeyOrder.Length; i++)
		{
			mKeyOrder[i] = i;
		}

	}

	public void ResetSetOrder(){
		
		mSetOrder = new int[mBaseKeys.GetLength(0)];
		
		for(int i = 0; i < mSetOrder.Length; i++)
		{
			mSetOrder[i] = i;
		}

	}

	public void ShuffleKeyOrder(){
		Shuffle(ref mKeyOrder);
	}

	public void ShuffleSetOrder(){
		Shuffle(ref mSetOrder);
	}

	/// <summary>
	/// Fisher-Yates: Random.Range(0, n) with ints excludes n, and n is decremented after being used
	/// as the bound, so k is in 0..n inclusive of the new n.
	/// </summary>
	public static void Shuffle<T>(ref T[] array)
	{
		// Knuth shuffle algorithm
		int n = array.Length;
		while (n > 1)
		{
			int k = Random.Range(0,n--);
			T temp = array[n];
			array[n] = array[k];
			array[k] = temp;
		}
		
	}

	/// <summary>
	/// Same shuffle over the rows of a 2D array, swapping whole rows.
	/// </summary>
	public static void Shuffle<T>(ref T[,] array)
	{
		int col = array.GetLength (1);
		int rows = array.GetLength (0);

		while (rows > 1)
		{
			int k = Random.Range(0,rows--);

			T[] temp =  new T[col];

			for(int i = 0; i < col; i ++)
			{
				temp[i] = array[rows, i];
			}

			// Trocando a ordem das linhas da array 2D
			for(int i = 0; i < col; i ++)
			{
				array[rows, i] = array[k, i];
			}

			for(int i = 0; i < col; i ++)
			{
				array[k, i] = temp[i];
			}


		}


	}

}
