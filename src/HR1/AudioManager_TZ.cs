using UnityEngine;

namespace HR1
{
    /// <summary>
    /// Sound for this game. The looping wheel sound has its own source, and every other clip is a
    /// one-shot on the effects source.
    /// </summary>
    public class AudioManager_TZ : MonoBehaviour
    {
        public AudioSource wheelSpinSound;
        [Space]
        public AudioClip wheel1Clip;
        [Space]
        public AudioClip chipClip;
        public AudioClip lastChanceClip;
        public AudioClip winClip;
        public AudioClip undoClip;
        public AudioClip buttonClip;
        public AudioClip grpButton;
        public AudioClip coinClip;
        public AudioClip noMoreBetClip;
        public AudioClip placeYourBet;
        [Space]
        public AudioClip betPlaced;
        public AudioClip countDown;
        public AudioClip infoPanelBtn;
        public AudioClip gameBtn;



        [Space]
        public AudioSource effectsAudioSource;


        public void StartWheelSpin()
        {
            wheelSpinSound.clip = wheel1Clip;
            wheelSpinSound.Play();
        }

        public void StopWheelSpin()
        {
            wheelSpinSound.Stop();
        }

        /// <summary>
        /// Music values without a case here play nothing.
        /// </summary>
        public void PlayMusic(Music music)
        {
            switch (music)
            {
                case Music.GRP_BUTTON:
                    effectsAudioSource.PlayOneShot(grpButton);
                    break;
                case Music.BET_PLACED:
                    effectsAudioSource.PlayOneShot(betPlaced);
                    break;
                case Music.COUNTDOWN:
                    effectsAudioSource.PlayOneShot(countDown);
                    break;
                case Music.INFO_BTN:
                    effectsAudioSource.PlayOneShot(infoPanelBtn);
                    break;
                case Music.GAME_BTN:
                    effectsAudioSource.PlayOneShot(gameBtn);
                    break;
                case Music.BUTTON:
                    effectsAudioSource.PlayOneShot(buttonClip);
                    break;
                case Music.CHIPS:
                    effectsAudioSource.PlayOneShot(chipClip);
                    break;
                case Music.UNDO:
                    effectsAudioSource.PlayOneShot(undoClip);
                    break;
                case Music.WHEEL_SPIN:
                    // Plays the wheel clip once on the effects source, separate from the
                    // wheel-spin source used by StartWheelSpin.
                    effectsAudioSource.PlayOneShot(wheel1Clip);
                    break;
                case Music.FINAL_CHANCE:
                    effectsAudioSource.PlayOneShot(lastChanceClip);
                    break;
                case Music.WIN:
                    effectsAudioSource.PlayOneShot(winClip);
                    break;
                case Music.COIN_ANIMATION:
                    effectsAudioSource.PlayOneShot(coinClip);
                    break;
                case Music.NO_MORE_BET:
                    effectsAudioSource.PlayOneShot(noMoreBetClip);
                    break;
                case Music.PLACE_BETS:
                    effectsAudioSource.PlayOneShot(placeYourBet);
                    break;
                default:
                    return;
            }
        }



        /// <summary>
        /// The flag is inverted, so true unmutes and false mutes both sources. The wheel sound is
        /// stopped in either case.
        /// </summary>
        public void Mute(bool mute)
        {
            effectsAudioSource.mute = !mute;
            wheelSpinSound.mute = !mute;
            wheelSpinSound.Stop();
        }
    }
}
