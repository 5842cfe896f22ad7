/*
 * Shows and clears the win highlights on the wheel, and starts or stops the wheel animations for
 * the current game type. Start caches the frame's Animator and puts it into its idle state, so
 * frame must be assigned before Start runs. PlayHighlightAnim and StopHighlightAnim cross-fade
 * instantly (duration 0) to named states. In TC1 they use the frame animator; in Double Chance
 * they use the WheelDC centre wheel, and on play also this object's own Animator.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class  To Handle the hightlight on wheel image highlight, inner wheel armow highlight.
/// </summary>
public class Highlight : MonoBehaviour
{
    public GameObject outerHighlight;
    public GameObject midHighlight;
    public GameObject innerHighlight;
    public GameObject frame;
    private Animator animator;
    public Sprite frameImage;
    public GameObject HighLightBG;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        animator = frame.GetComponent<Animator>();
        StopHighlightAnim();
    }
    /// <summary>
    /// Resets this instance.
    /// </summary>
    public void Reset()
    {
        // Empties the first child Text of each of the three markers and hides them, the frame,
        // this object and the cached animator's object, so a later show must reactivate each of
        // them.
        outerHighlight.SetActive(false);
        outerHighlight.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
        midHighlight.SetActive(false);
        midHighlight.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
        innerHighlight.SetActive(false);
        innerHighlight.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
        frame.SetActive(false);
        gameObject.SetActive(false);

        if (animator != null)
            animator.gameObject.SetActive(false);
    }
    /// <summary>
    /// Plays the highlight animation.
    /// </summary>
    public void PlayHighlightAnim()
    {
        switch (UIManager.Instance.gameType)
        {
            case GameUtils.GameType.TC1:
                // Speed is set to 1 before each cross-fade, so the state plays at normal rate
                // whatever speed was set before.
                animator.speed = 1f;
                animator.CrossFade("wheelframeanim", 0f);
                break;
            case GameUtils.GameType.DOUBLE_CHANCE:
                // Double Chance plays on the centre wheel's animator; the frame animator kept from
                // Start stays for Reset.
                Animator wheelAnimator = UIManager.Instance.wheel.GetComponent<WheelDC>().centerWheel.GetComponent<Animator>();
                wheelAnimator.speed = 1f;
                wheelAnimator.CrossFade("WinAnim", 0f);
                GetComponent<Animator>().CrossFade("HighLightAnim", 0f);
                break;
        }
    }

    /// <summary>
    /// Stops the highlight animation.
    /// </summary>
    public void StopHighlightAnim()
    {
        switch (UIManager.Instance.gameType)
        {
            case GameUtils.GameType.DOUBLE_CHANCE:
                Animator wheelAnimator = UIManager.Instance.wheel.GetComponent<WheelDC>().centerWheel.GetComponent<Animator>();
                wheelAnimator.speed = 1f;
                // While WheelDC.firstRun is false the centre wheel returns to centreWheelAnim;
                // while it is true it goes to DoubleChance.
                if (!UIManager.Instance.wheel.GetComponent<WheelDC>().firstRun)
                {
                    wheelAnimator.CrossFade("centreWheelAnim", 0f);
                }
                else
                {
                    wheelAnimator.CrossFade("DoubleChance", 0f);
                }
                break;
            case GameUtils.GameType.TC1:
                // The null check covers calls made before Start has cached the frame animator.
                if (animator != null)
                {
                    animator.speed = 1f;
                    animator.CrossFade("wheelframeanimidle", 0f);
                }
                break;
        }
    }
}
