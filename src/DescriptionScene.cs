/*
 * Shows one instruction page image at a time, chosen by PageNumber, and returns to the title scene
 * while the first pad's button 0 is held.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DescriptionScene : MonoBehaviour
{
    public AudioTestManager audioTestManager;

    public int PageNumber=0;
    public GameObject[] images;
    public GameObject[] texts;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.Joystick1Button0))
        {
            audioTestManager.PlayDecide();
            SceneManager.LoadScene("Title");
        }
        // Every frame, only the image whose index equals PageNumber is active; an out-of-range
        // PageNumber hides them all.
        for (int i = 0; i < images.Length; i++)
        {
            if(i == PageNumber)
            {
                images[i].SetActive(true);
            }
            else
            {
                images[i].SetActive(false);
            }
        }
    }
}
