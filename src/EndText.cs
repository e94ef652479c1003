using UnityEngine;
using UnityEngine.UI;

public class EndText : MonoBehaviour
{
    public Text endText;

    // Start is called before the first frame update
    void Start()
    {
        endText = GetComponent<Text>();
        // Hidden at start; Show brings it back when the match ends.
        endText.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show()
    {
        endText.gameObject.SetActive(true);
    }
}
