/*
 * Plays a one-shot clip on the shared effects source, chosen by the Music value; a value with no
 * case plays nothing. The wheel spin sound uses its own source, started and stopped separately.
 */
using UnityEngine;

namespace ABC1 {
    public class AudioManager_AB: MonoBehaviour
{
	public AudioClip button,undo,chips,houseCard,andar,bahar,win,lastChanceClip,noMoreBetClip,placeYourBet,coinClip;
	public AudioSource wheelSpinSound;
	public AudioSource effectsAudioSource;

	public void StartWheelSpin(){
		wheelSpinSound.Play ();
	}

	public void PlayMusic(Music music){
		switch (music)
		{
		case Music.COIN_ANIMATION:
			effectsAudioSource.PlayOneShot(coinClip);
			break;
		case Music.UNDO:
			effectsAudioSource.PlayOneShot(undo);
			break;
		case Music.WIN:
			effectsAudioSource.PlayOneShot(win);
			break;
		case Music.BUTTON:
			effectsAudioSource.PlayOneShot(button);
			break;
		case Music.CHIPS:
			effectsAudioSource.PlayOneShot(chips);
			break;
		case Music.HOUSE_CARD:
			effectsAudioSource.PlayOneShot(houseCard);
			break;
		case Music.ANDAR:
			effectsAudioSource.PlayOneShot(andar);
			break;
		case Music.BAHAR:
			effectsAudioSource.PlayOneShot(bahar);
			break;
		case Music.NO_MORE_BET:
			effectsAudioSource.PlayOneShot(noMoreBetClip);
			break;
		case Music.PLACE_BETS:
			effectsAudioSource.PlayOneShot(placeYourBet);
			break;
		case Music.FINAL_CHANCE:
			effectsAudioSource.PlayOneShot(lastChanceClip);
			break;
		}
	}

	public void StopWheelSpin(){
		wheelSpinSound.Stop ();
	}

	public void Mute(bool mute){

		// The flag is inverted: Mute(true) unmutes both sources and Mute(false) mutes them. The
		// spin sound is stopped in both cases and is not restarted here.
		effectsAudioSource.mute = !mute;
		wheelSpinSound.mute = !mute;
		wheelSpinSound.Stop ();
	}
}
}
