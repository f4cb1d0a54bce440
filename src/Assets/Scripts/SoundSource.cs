/*
 * Holds the game's audio clips in one object that survives scene loads. It registers itself in
 * Vars.soundSource so other scripts can fetch clips by field name through getSnd.
 */
using UnityEngine;

public class SoundSource : MonoBehaviour {

	public AudioClip snd_bgm;
	public AudioClip snd_btn;

	public AudioClip snd_gameSet;
	public AudioClip snd_shotSet;
	public AudioClip snd_shopResult;
	public AudioClip snd_bounce;
	public AudioClip snd_lazer;
	public AudioClip snd_call;
	public AudioClip snd_hole;
	public AudioClip snd_win;
	public AudioClip snd_continue;
	public AudioClip snd_gameOver;

	void Awake() {
		// The object is kept across scene loads, so the reference in Vars stays valid after each
		// LoadScene.
		Vars.soundSource = this.GetComponent<SoundSource>();
		DontDestroyOnLoad (gameObject);
	}

	/// <summary>
	/// Any name with no matching field, including null, falls back to the button click clip
	/// snd_btn.
	/// </summary>
	public AudioClip getSnd(string name) {
		AudioClip _sndClip = snd_btn;
		if(name == "snd_bgm") _sndClip = snd_bgm;
		if(name == "snd_btn") _sndClip = snd_btn;

		if(name == "snd_gameSet") _sndClip = snd_gameSet;
		if(name == "snd_shotSet") _sndClip = snd_shotSet;
		if(name == "snd_shopResult") _sndClip = snd_shopResult;
		if(name == "snd_bounce") _sndClip = snd_bounce;
		if(name == "snd_lazer") _sndClip = snd_lazer;
		if(name == "snd_call") _sndClip = snd_call;
		if(name == "snd_hole") _sndClip = snd_hole;
		if(name == "snd_win") _sndClip = snd_win;
		if(name == "snd_continue") _sndClip = snd_continue;
		if(name == "snd_gameOver") _sndClip = snd_gameOver;

		return _sndClip;
	}

}
