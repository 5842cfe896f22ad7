using UnityEngine;

/// <summary>
/// Seat highlight frame that can be hidden again through Reset.
/// </summary>
public class HighLightJJ : MonoBehaviour
{
    public GameObject frame;
    Animator animator;
    
    public GameObject HighLightBG;
    // Start is called before the first frame update
    void Start()
    {
        // Needs frame to be assigned in the inspector.
        animator = frame.GetComponent<Animator>();
    }

    public void Reset()
    {
        frame.SetActive(false);
    }
    public void PlayHighlightAnim()
    {
    }
}
