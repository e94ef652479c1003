/*
 * Runs the pre-match countdown in a Text on the same object, starting the match through GameMaster
 * at zero and hiding itself one second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDown : MonoBehaviour
{
    public Text CountDownTimer;
    public int GameTime;
    public int PassTime;

    private float tempTime;

    private GameMaster master;

    // Start is called before the first frame update
    void Start()
    {
        PassTime = GameTime;
        CountDownTimer = GetComponent<Text>();

        CountDownTimer.text = PassTime.ToString();

        master = GameObject.FindGameObjectWithTag("Master").GetComponent<GameMaster>();
    }

    // Update is called once per frame
    void Update()
    {
        // Fractions of a second build up here; the int cast gives 0 until a full second has
        // passed, so PassTime drops by one per second before the sum resets.
        tempTime += 1f * Time.deltaTime;

        PassTime -= (int)tempTime;

        if (tempTime >= 1f)
        {
            tempTime = 0f;
        }

        if (PassTime == -1)
        {
            enabled = false;
            gameObject.SetActive(false);
        }

        CountDownTimer.text = PassTime.ToString();

        if (PassTime == 0)
        {
            CountDownTimer.text = "スタート";

            TimeUp();
        }
    }

    public void TimeUp()
    {
        master.GameStart();
    }
}
