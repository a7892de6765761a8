/*
 * Owns the game's audio sources on its own object. Awake creates an effects source, a music source
 * and seven looping sources, each loop built from its clip field, and keeps all nine in sources
 * for pausing. One-shot helpers go through PlayOnce and loop starters through StartLoop, and both
 * do nothing while SoundOff is set; stops, pauses and mutes act regardless. Music has its own
 * switch, MusicOff, which MusicToggle and PauseAllSounds honour.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds on sources it owns: one-shot effects, loops that start and stop with
/// what they belong to, and the music on its own source. No effect or loop starts while SoundOff.
/// </summary>
public class AudioManage : MonoBehaviour {

	public AudioClip Roar;
	public AudioClip[] LevelChange;
	public AudioClip[] bounceSounds;
	public AudioClip[] blackBlockSounds;
	public AudioClip buttonSound;
	public AudioClip churchSound;
	public AudioClip plusOneSound;
	public AudioClip pressControlSound;
	public AudioClip showControlSound;
	public AudioClip tutoShowSlideSound;
	public AudioClip activateBackSound;
	public AudioClip controlStartSound;
	public AudioClip controlStopSound;
	public AudioClip deadBounceSound;
	public AudioClip dieSound;
	public AudioClip flameLoop;
	public AudioClip powerFlameLoop;
	public AudioClip waterLoop;
	public AudioClip controlLoop;
	public AudioClip featherLoop;
	public AudioClip backLoop;
	public AudioClip birdCallLoop;

	/// <summary>
	/// Public, but replaced in Awake with sources this component creates.
	/// </summary>
	public AudioSource SunPowerFlameAS;
	public AudioSource WaterAS;
	public bool SoundOff;
	public bool MusicOff;

	/// <summary>
	/// Shared by every one-shot effect and by PlayGameSound's non-one-shot play.
	/// </summary>
	private AudioSource effects;
	private AudioSource music;
	private AudioSource flame;
	private AudioSource control;
	private AudioSource feather;
	private AudioSource back;
	private AudioSource birdCall;
	/// <summary>
	/// All nine sources in creation order, walked by PauseAllSounds.
	/// </summary>
	private AudioSource[] sources;

	void Awake(){
		effects = NewSource(null, false);
		music = NewSource(null, true);
		flame = NewSource(flameLoop, true);
		SunPowerFlameAS = NewSource(powerFlameLoop, true);
		WaterAS = NewSource(waterLoop, true);
		control = NewSource(controlLoop, true);
		feather = NewSource(featherLoop, true);
		back = NewSource(backLoop, true);
		birdCall = NewSource(birdCallLoop, true);
		sources = new AudioSource[] { effects, music, flame, SunPowerFlameAS, WaterAS, control, feather, back, birdCall };
	}

	private AudioSource NewSource(AudioClip clip, bool loop){
		// Every source is added to this same GameObject.
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = loop;
		return source;
	}

	private void PlayOnce(AudioClip clip){
		if (!SoundOff){
			// PlayOneShot layers clips on the one effects source, so effects can overlap.
			effects.PlayOneShot(clip);
		}
	}

	private void StartLoop(AudioSource source){
		if (!SoundOff){
			source.Play();
		}
	}

	private void SetPaused(AudioSource source, bool paused){
		if (paused){
			source.Pause();
		} else {
			source.UnPause();
		}
	}

	/// <summary>
	/// Sets and plays the music clip whatever MusicOff and SoundOff say.
	/// </summary>
	public void PlaySound(AudioClip clip){
		music.clip = clip;
		music.Play();
	}

	public void PlayGameSound(AudioClip clip, bool oneShot){
		if (oneShot){
			PlayOnce(clip);
		} else if (!SoundOff){
			// Non-one-shot play swaps the effects source's clip and plays it from the start.
			effects.clip = clip;
			effects.Play();
		}
	}

	public void PlayRandomSound(){
		// The int overload of Random.Range excludes its upper bound, so with three clips the index
		// is 0, 1 or 2.
		PlayOnce(bounceSounds[Random.Range(0, bounceSounds.Length)]);
	}

	public void PlayBlackBlock(int index){
		// The index must lie within blackBlockSounds; the scene gives one clip, so only 0 is in
		// range.
		PlayOnce(blackBlockSounds[index]);
	}

	public void PlayButtonSound(){ PlayOnce(buttonSound); }
	public void PlayChurchSound(){ PlayOnce(churchSound); }
	public void PlayPlusOneSound(){ PlayOnce(plusOneSound); }
	public void PlayPressControl(){ PlayOnce(pressControlSound); }
	public void PlayShowControl(){ PlayOnce(showControlSound); }
	public void PlayTutoShowSlide(){ PlayOnce(tutoShowSlideSound); }
	public void PlayControlStart(){ PlayOnce(controlStartSound); }
	public void PlayControlStop(){ PlayOnce(controlStopSound); }
	public void PlayDeadBounce(){ PlayOnce(deadBounceSound); }
	public void PlayDie(){ PlayOnce(dieSound); }

	public void Playflame(){ StartLoop(flame); }
	public void Stopflame(){ flame.Stop(); }
	public void PlayPowerFlame(){ StartLoop(SunPowerFlameAS); }
	public void StopPowerFlame(){ SunPowerFlameAS.Stop(); }
	public void StopWater(){ WaterAS.Stop(); }
	public void PlayControl(){ StartLoop(control); }
	public void StopControl(){ control.Stop(); }
	public void PauseControl(bool paused){ SetPaused(control, paused); }
	public void PlayFeather(){ StartLoop(feather); }
	public void StopFeather(){ feather.Stop(); }
	public void PauseFeather(bool paused){ SetPaused(feather, paused); }
	public void PlayBirdCall(){ StartLoop(birdCall); }
	public void StopBirdCall(){ birdCall.Stop(); }
	public void PauseSound(AudioSource source){ source.Pause(); }
	public void PauseBACK(bool paused){ SetPaused(back, paused); }
	public void StopActivateBack(){ back.Stop(); }

	public void PlayActivateBack(){
		// The cue plays once and the back loop starts; SoundOff skips both.
		PlayOnce(activateBackSound);
		StartLoop(back);
	}

	/// <summary>
	/// Pauses or resumes every source; the music stays paused while it is off.
	/// </summary>
	public void PauseAllSounds(bool paused){
		foreach (AudioSource source in sources){
			// Music is left alone while MusicOff, so resuming does not unpause music the player
			// switched off.
			if (source != music || !MusicOff){
				SetPaused(source, paused);
			}
		}
	}

	public void MusicToggle(){
		MusicOff = !MusicOff;
		SetPaused(music, MusicOff);
	}

	public void SetVolumeFeather(){
		// Muting also silences a loop that is already playing, which the SoundOff check in
		// StartLoop does not.
		feather.mute = SoundOff;
	}

	public void SetVolumeBack(){
		back.mute = SoundOff;
	}
}
