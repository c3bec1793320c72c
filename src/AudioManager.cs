/*
 * Plays background music and sound effects through the AudioSource components found under this
 * object, looking clips up by name in the bgm and se arrays. Each public method first calls Check,
 * which caches the sources on first use, so calls made before Start still work. The source at
 * index 0 carries music and the one at index 1 carries effects, so at least two child sources are
 * needed. The volume methods mute or restore both sources together and record the choice in
 * GameData's sound flag.
 */
using UnityEngine;

public class AudioManager :MonoBehaviour
{
	private const int BGM_AUDIO = 0;
	private const int SE_AUDIO = 1;
	public AudioClip[] bgm;
	public AudioClip[] se;
	/// <summary>
	/// Filled on first use by Check; the order GetComponentsInChildren returns decides which source
	/// is BGM_AUDIO and which is SE_AUDIO.
	/// </summary>
	private AudioSource[] m_audio_sources;
	
	// Use this for initialization
	void Start ()
	{
		Check();
		foreach(AudioSource a in m_audio_sources){
			if(a.clip != null){
				a.Stop();}
			a.clip = null;
		}
	}
	
	void Check(){
		if( m_audio_sources == null ){
		m_audio_sources = gameObject.GetComponentsInChildren<AudioSource>();}
	}
	
	public void Init(){
		Check();
		foreach(AudioSource a in m_audio_sources){
			if(a.clip != null){
				a.Stop();}
			a.clip = null;
		}
	}
	/// <summary>
	/// Stops and clears every source first, then assigns the first clip whose name matches; when no
	/// name matches, all sources stay silent and false is returned.
	/// </summary>
	public bool PlayBGM(string bgm_name){
		Check();
		foreach(AudioSource a in m_audio_sources){
			if(a.clip != null){
				a.Stop();}
			a.clip = null;
		}
		foreach(AudioClip a in bgm){
			if(a.name == bgm_name){
				m_audio_sources[BGM_AUDIO].clip = a;
				break;
			}
		}
		
		if(m_audio_sources[BGM_AUDIO].clip != null){
			m_audio_sources[BGM_AUDIO].Play();
			return true;
		}
		return false;
	}
	public bool StopBGM(){
		Check();
		if(m_audio_sources[BGM_AUDIO].clip != null){
			m_audio_sources[BGM_AUDIO].Stop();
			m_audio_sources[BGM_AUDIO].clip = null;
		}else{
			return false;
		}
		return true;
	}
	public string currentPlayBGM(){
		Check();
		string play_bgm = null;
		if(m_audio_sources[BGM_AUDIO].clip != null){
			play_bgm = m_audio_sources[BGM_AUDIO].clip.name;
		}
		return play_bgm;
	}
	public bool PlaySE(string se_name){
		Check();
		AudioClip play_clip = null;
		
		foreach(AudioClip a in se){
			if(a.name == se_name){
				play_clip = a;
				break;
			}
		}
		if(play_clip != null){
			// PlayOneShot lets effects overlap on one source without replacing its clip.
			m_audio_sources[SE_AUDIO].PlayOneShot(play_clip);
			return true;
		}
		return false;
	}
	
	public bool IsVolume(){
		Check();
		bool ret = true;
		if(m_audio_sources[BGM_AUDIO].volume <= 0){
			ret = false;
		}
		return ret;
	}
	
	/// <summary>
	/// Returns true only when the music source was muted before this call.
	/// </summary>
	public bool VolumeOn(){
		Check();
		bool ret = true;
		if(m_audio_sources[BGM_AUDIO].volume > 0){
			ret = false;
		}
		m_audio_sources[BGM_AUDIO].volume = 1.0f;
		m_audio_sources[SE_AUDIO].volume = 1.0f;
		GameData gm_data = Singleton<GameData>.instance;
		gm_data.SetSoundFlag(true);
		return ret;
		
	}
	
	public bool VolumeOff(){
		Check();
		bool ret = true;
		if(m_audio_sources[BGM_AUDIO].volume <= 0){
			ret = false;
		}
		
		m_audio_sources[BGM_AUDIO].volume = 0.0f;
		m_audio_sources[SE_AUDIO].volume = 0.0f;
		GameData gm_data = Singleton<GameData>.instance;
		gm_data.SetSoundFlag(false);
		return ret;
	}
}
