/*
 * Fills and reveals the end-of-match panel: the object hides itself in Start, and ShowResult makes
 * it visible, gives each player's portrait a win or lose sprite and writes the warrior and tower
 * counts into the four Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class Result : MonoBehaviour
{
    [SerializeField]
    private Text WarriorNumText1;
    [SerializeField]
    private Text WarriorNumText2;
    [SerializeField]
    private Text TowerNumText1;
    [SerializeField]
    private Text TowerNumText2;

    [SerializeField]
    private Image player1Image;
    [SerializeField]
    private Image player2Image;

    [SerializeField]
    private Sprite player1Win;
    [SerializeField]
    private Sprite player1Lose;
    [SerializeField]
    private Sprite player2Win;
    [SerializeField]
    private Sprite player2Lose;

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowResult(int warriorNum1, int warriorNum2, int towerNum1,int towerNum2 , int winner)
    {
        gameObject.SetActive(true);

        // Winner 1 or 2 gives the other player the lose sprite; any other value, such as the draw
        // result 0 from GameMaster.Judgement, shows both players as winners.
        if (winner == 1)
        {
            player1Image.sprite = player1Win;
            player2Image.sprite = player2Lose;
        }
        else if (winner == 2)
        {
            player1Image.sprite = player1Lose;
            player2Image.sprite = player2Win;
        }
        else
        {
            player1Image.sprite = player1Win;
            player2Image.sprite = player2Win;
        }

        WarriorNumText1.text = warriorNum1.ToString();
        WarriorNumText2.text = warriorNum2.ToString();
        TowerNumText1.text = towerNum1.ToString();
        TowerNumText2.text = towerNum2.ToString();
    }
}
