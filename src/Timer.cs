/*
 * Counts down the match time once GameMaster reports the start, switching background music as time
 * runs low and calling GameEnd at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public Text TimerText;
    public int GameTime;
    public int PassTime;

    private float tempTime;

    private GameMaster master;

    [SerializeField]
    private AudioClip[] bgm = null;

    private AudioSource audioSouce;
    [SerializeField]
    private AudioClip endSE;
    [SerializeField]
    private AudioClip startSE;

    private bool isFast = false;

    // Start is called before the first frame update
    void Start()
    {
        PassTime = GameTime;
        TimerText = GetComponent<Text>();

        TimerText.text = PassTime.ToString();

        master = GameObject.FindGameObjectWithTag("Master").GetComponent<GameMaster>();

        audioSouce = GetComponent<AudioSource>();
        // The bgm array needs at least four clips: index 0 plays once as an intro, index 1 follows
        // after 0.9 seconds, index 2 replaces it at 30 seconds or less, and index 3 plays after
        // time up.
        audioSouce.PlayOneShot(bgm[0]);
        audioSouce.clip = bgm[1];

        audioSouce.PlayDelayed(0.9f);
    }

    // Update is called once per frame
    void Update()
    {
        if (!master.IsGameStart) return;

        tempTime += 1f * Time.deltaTime;

        PassTime -= (int)tempTime;

        if (tempTime >= 1f)
        {
            tempTime = 0f;
        }

        if (PassTime <= 30)
        {
            if(!isFast)
            {
                isFast = true;
                audioSouce.clip = bgm[2];
                audioSouce.Play();
            }
        }

        TimerText.text = PassTime.ToString();

        if (PassTime == 0)
        {
            // Disabling the component stops Update, so TimeUp runs once.
            enabled = false;
            TimeUp();
        }
    }

    public void TimeUp()
    {
        master.GameEnd();
        audioSouce.clip = bgm[3];
        audioSouce.Play();
    }
}
