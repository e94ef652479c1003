/*
 * Holds match state and the end-of-match tally. CountDown calls GameStart, which re-enables the
 * players' Wiseman components disabled in Start. Timer calls GameEnd, which stops players and
 * warriors, counts surviving warriors and living towers per team, picks a winner and hands the
 * numbers to Result two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMaster : MonoBehaviour
{
    public bool IsGameStart = false;
    public bool IsGameEnd = false;

    public int WarriorNum1 = 0;
    public int WarriorNum2 = 0;
    public int TowerNum1 = 0;
    public int TowerNum2 = 0;
    public int TowerRestHP1 = 0;
    public int TowerRestHP2 = 0;
    public int Winner = 0;

    [SerializeField]
    private EndText endText;

    [SerializeField]
    private Wiseman wiseman1 = null;
    [SerializeField]
    private Wiseman wiseman2 = null;

    [SerializeField]
    private Result result;

    // Start is called before the first frame update
    void Start()
    {
        // Players are found by the Player1 and Player2 tags, so both tagged objects with a Wiseman
        // must exist when the scene starts.
        wiseman1 = GameObject.FindGameObjectWithTag("Player1").GetComponent<Wiseman>();
        wiseman2 = GameObject.FindGameObjectWithTag("Player2").GetComponent<Wiseman>();

        wiseman1.enabled = false;
        wiseman2.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void GameStart()
    {
        IsGameStart = true;

        wiseman1.enabled = true;
        wiseman2.enabled = true;
    }

    public void GameEnd()
    {
        wiseman1.enabled = false;
        wiseman2.enabled = false;

        // Every WarriorManager in the scene is told the match is over, which sets IsEnd on each of
        // its warriors.
        WarriorManager[] warriorManagers = FindObjectsOfType<WarriorManager>();
        foreach (WarriorManager warriorManager in warriorManagers)
        {
            warriorManager.GameEnd();
        }

        endText.Show();

        CountWarrior();// 戦士の数を数える

        CheckTowerDamage();// 城の残りHPを確認

        Winner = Judgement();//判定

        // The coroutine is started by name, so the string must match the ShowResult method; Result
        // appears two seconds after the end text.
        StartCoroutine("ShowResult");
    }

    private IEnumerator ShowResult()
    {
        yield return new WaitForSeconds(2f);

        result.ShowResult(WarriorNum1, WarriorNum2, TowerNum1, TowerNum2, Winner);
    }

    /// <summary>
    /// Counts are added onto the fields' current values; dead warriors and team IDs other than 1 or
    /// 2 are skipped.
    /// </summary>
    public void CountWarrior()
    {
        Warrior[] warriors = FindObjectsOfType<Warrior>();

        foreach (Warrior warrior in warriors)
        {
            if (warrior.IsDeath) continue;

            switch (warrior.TeamID)
            {
                case 1:
                    WarriorNum1 += 1;
                    break;
                case 2:
                    WarriorNum2 += 1;
                    break;
                default:
                    break;
            }
        }
    }

    public void CheckTowerDamage()
    {
        Tower[] towers = FindObjectsOfType<Tower>();

        foreach (Tower tower in towers)
        {
            // Since Damage refills a captured tower's HP, the owner counted is whatever TeamId
            // holds now.
            if (tower.HitPoint <= 0) continue;

            switch (tower.TeamId)
            {
                case 1:
                    TowerNum1 += 1;
                    TowerRestHP1 += tower.HitPoint;
                    break;
                case 2:
                    TowerNum2 += 1;
                    TowerRestHP2 += tower.HitPoint;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Tower count decides first, total remaining tower HP breaks ties, and 0 means a draw; with 3
    /// towers each, 1500 against 1200 HP returns 1.
    /// </summary>
    public int Judgement()
    {
        if (TowerNum1 > TowerNum2)
        {
            return 1;
        }
        else if (TowerNum1 < TowerNum2)
        {
            return 2;
        }
        else if (TowerRestHP1 > TowerRestHP2)
        {
            return 1;
        }
        else if (TowerRestHP1 < TowerRestHP2)
        {
            return 2;
        }
        else
        {
            return 0;
        }
    }
}
