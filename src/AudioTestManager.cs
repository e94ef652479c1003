using UnityEngine;

/// <summary>
/// Plays the menu sounds; the title and instructions screens call PlayDecide on a choice.
/// </summary>
public class AudioTestManager : MonoBehaviour
{
    public AudioClip Decide;
    public AudioSource AudioSource;

    public void PlayDecide()
    {
        AudioSource.PlayOneShot(Decide);
    }
}
