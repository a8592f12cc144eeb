/*
 * Plays all game audio through five AudioSources that Awake adds to this object and stores in
 * static fields, so the static methods only work after Awake has run. Music, game music and engine
 * loop, while misc plays one-shots and nitrogen plays a single clip. Flags owned by this class
 * track which channels are playing. A slowStop flag makes Update fade that channel down, stop it,
 * and restore its maximum volume so the next Play starts at full level. Every Play method checks
 * Config.isPlaySound before producing sound.
 */
using UnityEngine;

public class GameSounds : MonoBehaviour
{
	public AudioClip[] backMusic;
	public AudioClip[] motoEngine;
	public AudioClip selectMotoAudio;
	public AudioClip backBtnAudio;
	public AudioClip selectBtnAudio;
	public AudioClip gameoverShineAudio;
	public AudioClip unlockAudio;
	public AudioClip cheerAudio;
	public AudioClip cycleAudio;
	public AudioClip lampAudio;
	public AudioClip engineStartAudio;
	public AudioClip nitrogenAudio;

	/// <summary>
	/// Static copies of the inspector arrays, so static methods can reach the clips without an
	/// instance.
	/// </summary>
	public static AudioClip[] MotoEngine;
	public static AudioClip[] GameMusic;
	private static AudioSource asBackMusic;
	private static AudioSource asGameMusic;
	private static AudioSource asMisc;
	private static AudioSource asEngine;
	private static AudioSource asNitrogen;

	private static GameSounds instance;
	/// <summary>
	/// These flags are set and cleared only by this class; they are not read back from
	/// AudioSource.isPlaying.
	/// </summary>
	private static bool isPlayingBackMusic;
	private static bool slowStopBackMusic;
	private static bool isPlayingGameMusic;
	private static bool slowStopGameMusic;
	private static bool isPlayingEngine;
	private static bool slowStopEngine;

	/// <summary>
	/// Volume caps for each channel. A fade starts from the current volume, and the volume is reset
	/// to the cap after the channel stops.
	/// </summary>
	private static float maxBackMusicVol = 0.8f;
	private static float maxGameMusicVol = 0.7f;
	private static float maxEngineVol = 0.5f;
	private static float maxNitrogenVol = 1.0f;
	private static float maxMiscVol = 1.0f;

	void Awake ()
	{
		MotoEngine = motoEngine;
		GameMusic = backMusic;

		// The stored instance lets the static one-shot methods reach the clips assigned in the
		// inspector.
		instance = transform.GetComponent<GameSounds> ();
		
		asBackMusic = this.gameObject.AddComponent<AudioSource> ();
		// Both music sources start with backMusic[0], so Awake requires at least one clip in
		// backMusic.
		asBackMusic.clip = backMusic [0];
		asBackMusic.priority = 103;
		asBackMusic.loop = true;
		asBackMusic.volume = maxBackMusicVol;
		
		asGameMusic = this.gameObject.AddComponent<AudioSource> ();
		asGameMusic.clip = backMusic [0];
		asGameMusic.priority = 103;
		asGameMusic.loop = true;
		asGameMusic.volume = maxGameMusicVol;

		asMisc = this.gameObject.AddComponent<AudioSource> ();
		asMisc.priority = 100;
		asMisc.volume = maxMiscVol;
		
		asEngine = this.gameObject.AddComponent<AudioSource> ();
		asEngine.priority = 95;
		asEngine.loop = true;
		asEngine.volume = maxEngineVol;
		
		asNitrogen = this.gameObject.AddComponent<AudioSource> ();
		asNitrogen.priority = 95;
		asNitrogen.volume = maxNitrogenVol;
		asNitrogen.clip = nitrogenAudio;
	}

	// Use this for initialization
	void Start ()
	{
		if (Config.isPlaySound) {
			asBackMusic.Play ();
			isPlayingBackMusic = true;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		
		// At 0.35 per second, background music fades from 0.8 to silence in about 2.3 seconds, and
		// game music fades from 0.7 in 2 seconds.
		if (isPlayingBackMusic && slowStopBackMusic) {
			float vol = asBackMusic.volume;
			vol -= 0.35f * Time.deltaTime;
			if (vol <= 0) {
				slowStopBackMusic = false;
				isPlayingBackMusic = false;
				asBackMusic.Stop ();
				asBackMusic.volume = maxBackMusicVol;
			} else {
				asBackMusic.volume = vol;
			}
		}
		
		if (isPlayingGameMusic && slowStopGameMusic) {
			float vol = asGameMusic.volume;
			vol -= 0.35f * Time.deltaTime;
			if (vol <= 0) {
				slowStopGameMusic = false;
				isPlayingGameMusic = false;
				asGameMusic.Stop ();
				asGameMusic.volume = maxGameMusicVol;
			} else {
				asGameMusic.volume = vol;
			}
		}
		
		if (isPlayingEngine && slowStopEngine) {
			float vol = asEngine.volume;
			// The engine fades from 0.5 at 0.5 per second, so it falls silent in about one second.
			vol -= 0.5f * Time.deltaTime;
			if (vol <= 0) {
				slowStopEngine = false;
				isPlayingEngine = false;
				asEngine.Stop ();
				asEngine.volume = maxEngineVol;
			} else {
				asEngine.volume = vol;
			}
		}
	}

	// 停止所有游戏音效
	public static void StopAllSounds ()
	{
		slowStopBackMusic = false;
		isPlayingBackMusic = false;
		asBackMusic.Stop ();

		isPlayingGameMusic = false;
		slowStopGameMusic = false;
		asGameMusic.Stop ();
		
		asMisc.Stop ();
		
		// The engine is stopped only while its flag is set.
		if (isPlayingEngine) {
			slowStopEngine = false;
			isPlayingEngine = false;
			asEngine.Stop ();
		}
		
		asNitrogen.Stop ();
	}
	
	// 播放背景音乐
	public static void PlayBackgroundMusic ()
	{
		// The null check skips playback if Awake has not created the source yet.
		if (Config.isPlaySound && !isPlayingBackMusic && asBackMusic != null) {
			asBackMusic.volume = maxBackMusicVol;
			asBackMusic.Play ();
			isPlayingBackMusic = true;
		}
	}
	
	// 暂停游戏
	public static void GamePause ()
	{
		// Pausing only does anything while background music is playing; in that case it also cuts
		// any misc sound.
		if (isPlayingBackMusic) {
			slowStopBackMusic = false;
			isPlayingBackMusic = false;
			asMisc.Stop ();
			asBackMusic.Stop ();
		}
	}
	
	// 淡出停止背景音乐
	public static void SlowStopBackMusic ()
	{
		if (isPlayingBackMusic) {
			slowStopBackMusic = true;
		}
	}
	
	// 播放游戏最大时的背景音乐
	public static void PlayGameMusic ()
	{
		if (Config.isPlaySound) {
			isPlayingGameMusic = true;
			slowStopGameMusic = false;
			asGameMusic.volume = maxGameMusicVol;
			// Random.Range with integer bounds gives 0 to 999, and the modulo picks an index. For
			// example, with 3 clips a roll of 500 selects index 2.
			asGameMusic.clip = GameMusic [Random.Range (0, 1000) % GameMusic.Length];
			asGameMusic.Play ();
		}
	}
	
	// 停止游戏最大时的背景音乐
	public static void StopGameMusic ()
	{
		if (Config.isPlaySound) {
			slowStopGameMusic = false;
			isPlayingGameMusic = false;
			asGameMusic.Stop ();
			asGameMusic.volume = maxGameMusicVol;
		}
	}
	
	// 淡出停止游戏最大时的背景音乐
	public static void SlowStopGameMusic ()
	{
		if (isPlayingGameMusic) {
			slowStopGameMusic = true;
		}
	}
	
	private static void PlayOneShot ()
	{
		if (Config.isPlaySound) {
			asMisc.PlayOneShot (instance.selectMotoAudio);
		}
	}
	
	// 播放【选择摩托车】音效
	public static void PlaySelectMoto ()
	{
		if (Config.isPlaySound) {
			asMisc.PlayOneShot (instance.selectMotoAudio);
		}
	}
	
	// 播放【选择跑道】音效
	public static void PlaySelectRoad ()
	{
		PlaySelectMoto ();
	}
	
	// 播放【按钮】音效
	public static void PlaySelectBtn ()
	{
		if (Config.isPlaySound) {
			asMisc.PlayOneShot (instance.selectBtnAudio);
		}
	}
	
	// 播放【返回】音效
	public static void PlayBackBtn ()
	{
		if (Config.isPlaySound) {
			asMisc.PlayOneShot (instance.backBtnAudio);
		}
	}
	
	// 播放【游戏结束的排名闪光】音效
	public static void PlayGameoverShine ()
	{
		if (Config.isPlaySound) {
			asMisc.PlayOneShot (instance.gameoverShineAudio);
		}
	}
	
	// 播放【解锁】音效
	public static void PlayUnlock ()
	{
		if (Config.isPlaySound) {
			asMisc.PlayOneShot (instance.unlockAudio);
		}
	}
	
	// 播放【旁观者欢呼】音效
	public static void PlayCheer ()
	{
		if (Config.isPlaySound) {
			asMisc.PlayOneShot (instance.cheerAudio);
		}
	}
	
	// 播放【早些挡位改变或加速】音效
	public static void PlayCycleChange ()
	{
		if (Config.isPlaySound) {
			asMisc.PlayOneShot (instance.cycleAudio);
		}
	}
	
	// 播放【红蓝警灯】音效
	public static void PlayLamp ()
	{
		if (Config.isPlaySound) {
			asMisc.PlayOneShot (instance.lampAudio);
		}
	}

	// 播放【发动机器启动】音效
	public static void PlayEngineStart ()
	{
		if (Config.isPlaySound) {
			asMisc.PlayOneShot (instance.engineStartAudio);
		}
	}



	// 停止 misc 音频
	public static void StopMisc ()
	{
		if (Config.isPlaySound) {
			asMisc.Stop ();
		}
	}
	
	// 播放【发动机】音效
	public static void PlayEngine (int selectedMoto)
	{
		// A fading engine still has isPlayingEngine set, so calls made during a fade do nothing
		// until the fade finishes.
		if (Config.isPlaySound && !isPlayingEngine) {
			asEngine.volume = maxEngineVol;
			// Moto indices 0 to 3 use engine clip 0 and any higher index uses clip 1, so
			// motoEngine needs at least two clips.
			asEngine.clip = MotoEngine [(selectedMoto < 4 ? 0 : 1)];
			asEngine.Play ();
			isPlayingEngine = true;
		}
	}
	
	// 停止发动机声音
	public static void StopEngine ()
	{
		if (isPlayingEngine) {
			slowStopEngine = false;
			isPlayingEngine = false;
			asEngine.Stop ();
		}
	}
	
	// 淡出停止【发动机】音效
	public static void SlowStopEngine ()
	{
		if (isPlayingEngine) {
			slowStopEngine = true;
		}
	}
	
	// 播放【氮气喷射】音效
	public static void PlayNitrogen ()
	{
		if (Config.isPlaySound) {
			// Calling Play again restarts the nitrogen clip from the beginning.
			asNitrogen.Play ();
		}
	}
	
	// 停止【氮气喷射】音效
	public static void StopNitrogen ()
	{
		if (Config.isPlaySound) {
			asNitrogen.Stop ();
		}
	}
	
	/// <summary>
	/// Resets every channel except background music, and skips all of it when sound is disabled.
	/// </summary>
	public static void ResetGame ()
	{
		if (Config.isPlaySound) {
			StopEngine ();
			StopNitrogen ();
			StopMisc ();
			StopGameMusic ();
		}
	}
   
}
