/*
 * Drives a scene with kana buttons and two word displays. Start sorts the current kana list, gives
 * each button one kana, and fills both word panels from word entries 0 and 1. Each frame, a chosen
 * kana button plays that kana's sound once. A chosen navigation button sends every Leaver out and
 * loads its target scene after a short delay. The dying flag stops all further input once a scene
 * change has started.
 */
using UnityEngine;

public class SceneScore : MonoBehaviour {
	public GameObject[] Leavers;
	public GameObject[] Buttons;
	
	public GameObject PlayButton;
	
	/// <summary>
	/// Set once a navigation button is chosen, so Update does nothing while the exit animation
	/// runs.
	/// </summary>
	private bool dying;
	
	string targetScene = "";
	
	public GameObject[] KanaButtons;
	
	public GameObject kanaSound;
	
	private KanaSounds myKanaSounds;
	
	public GameObject Word1;
	public GameObject Word2;
	
	TextMesh Eng1, Kana1, Rom1;
	TextMesh Eng2, Kana2, Rom2;

	bool debugging;
	int debug_kana_offset = -1;
	int debug_word_offset = -1;

	// Use this for initialization
	void Start () {
		// The sort runs first so that button i shows the i-th kana in sorted order.
		// CurrentKanaList needs at least KanaButtons.Length entries.
		GlobalJapanese.CurrentKanaList.Sort();
		
		for(int i = 0; i < KanaButtons.Length; i++){
			KanaButtons[i].GetComponent<KanaButton>().SetKana(GlobalJapanese.CurrentKanaList[i]);
		}
		
		myKanaSounds = Instantiate(kanaSound).GetComponent<KanaSounds>();
		
		Eng1 = Word1.transform.Find("English").GetComponent<TextMesh>();
		Kana1 = Word1.transform.Find("Kana").GetComponent<TextMesh>();
		Rom1 = Word1.transform.Find("Romaji").GetComponent<TextMesh>();
		
		Eng2 = Word2.transform.Find("English").GetComponent<TextMesh>();
		Kana2 = Word2.transform.Find("Kana").GetComponent<TextMesh>();
		Rom2 = Word2.transform.Find("Romaji").GetComponent<TextMesh>();

		Eng1.text = GlobalJapanese.GetEnglish(0);
		Eng2.text = GlobalJapanese.GetEnglish(1);

		Rom1.text = GlobalJapanese.GetRomaji(0);
		Rom2.text = GlobalJapanese.GetRomaji(1);

		Kana1.text = GlobalJapanese.GetKana(0);
		Kana2.text = GlobalJapanese.GetKana(1);
	}
	
	// Update is called once per frame
	void Update () {
		if(dying){
			return;
		}
		
		for(int i = 0; i < KanaButtons.Length; i++){
			KanaButton k = KanaButtons[i].GetComponent<KanaButton>();
			
			if(k.Chosen){
				// KanaID is looked up in KanaKeyList to get the key the sound bank expects.
				GetComponent<AudioSource>().PlayOneShot(myKanaSounds.GetSound(GlobalJapanese.KanaKeyList[k.KanaID]));
				
				// Clearing Chosen makes each press play its sound only once instead of every
				// frame.
				k.Chosen = false;
			}
		}
		
		for(int i = 0; i < Buttons.Length; i++){
			if(Buttons[i].GetComponent<ButtonControl>().Chosen){
				targetScene = Buttons[i].GetComponent<ButtonControl>().MyTarget;
				
				for(int j = 0; j < Leavers.Length; j++){
					Leavers[j].GetComponent<EnterAndLeave>().Leave();
				}
				
				dying = true;
				
				// The 0.4 second delay lets the Leave animations play before the scene is
				// replaced.
				Invoke("ChangeScene", .4f);
				
				return;
			}
		}
				
		//DEBUGGING
		if(debugging){
			if(Input.GetKeyDown(KeyCode.N)){
				// N moves every button to the next kana index, wrapping after the last one. With 5
				// kana and 3 buttons, the first press shows 0, 1, 2 and the next shows 3, 4, 0.
				for(int i = 0; i < KanaButtons.Length; i++){
					if(debug_kana_offset == GlobalJapanese.KanaList.Length - 1){
						debug_kana_offset = -1;
					}

					KanaButtons[i].GetComponent<KanaButton>().SetKana(++debug_kana_offset);
				}
				
			}
			
			if(Input.GetKeyDown(KeyCode.M)){
				// M shows the next two words in both panels. The offset wraps to 0 before each
				// increment, so the second panel can show word 0 right after the last word.
				if(debug_word_offset == GlobalJapanese.AllWordListLength - 1){
					debug_word_offset = -1;
				}
				debug_word_offset++;
				Eng1.text = GlobalJapanese.GetGlobalEnglish(debug_word_offset);
				Rom1.text = GlobalJapanese.GetGlobalRomaji(debug_word_offset);
				Kana1.text = GlobalJapanese.GetGlobalKana(debug_word_offset);

				if(debug_word_offset == GlobalJapanese.AllWordListLength - 1){
					debug_word_offset = -1;
				}
				debug_word_offset++;
				Eng2.text = GlobalJapanese.GetGlobalEnglish(debug_word_offset);
				Rom2.text = GlobalJapanese.GetGlobalRomaji(debug_word_offset);
				Kana2.text = GlobalJapanese.GetGlobalKana(debug_word_offset);
			}
		}
	}
	
	void ChangeScene(){
		Application.LoadLevel(targetScene);
	}
}
