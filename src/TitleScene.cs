using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScene : MonoBehaviour
{
    public AudioTestManager audioTestManager;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // A new press of button 0 on either pad starts the match and button 2 opens the instructions.
        if (Input.GetKeyDown(KeyCode.Joystick1Button0) || Input.GetKeyDown(KeyCode.Joystick2Button0))
        {
            audioTestManager.PlayDecide();
            SceneManager.LoadScene("Main");
        }

        if (Input.GetKeyDown(KeyCode.Joystick1Button2) || Input.GetKeyDown(KeyCode.Joystick2Button2))
        {
            audioTestManager.PlayDecide();
            SceneManager.LoadScene("Description");
        }
    }
}
