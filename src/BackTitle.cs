using UnityEngine;
using UnityEngine.SceneManagement;

public class BackTitle : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Any key or button loads the scene at build index 0.
        if(Input.anyKey)
        {
            SceneManager.LoadScene(0);
        }
    }
}
