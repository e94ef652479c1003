/*
 * Groups the warriors that are children of this object and relays orders to all of them: a move
 * target from DecidePoint and the end-of-match flag from GameEnd.
 */
using System.Collections.Generic;
using UnityEngine;

public class WarriorManager : MonoBehaviour
{
    public List<GameObject> Warriors;
    public List<Warrior> WarriorScripts;

    // Start is called before the first frame update
    void Start()
    {
        // Both lists are filled in child order during Start, so orders sent before then reach no
        // warriors.
        foreach (Transform child in transform)
        {
            Warriors.Add(child.gameObject);
            WarriorScripts.Add(child.GetComponent<Warrior>());
        }  
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void DecidePoint(Vector3 point)
    {
        foreach (Warrior warrior in WarriorScripts)
        {
            warrior.MoveWarrior(point);
        }
    }

    public void GameEnd()
    {
        foreach (Warrior warrior in WarriorScripts)
        {
            warrior.IsEnd = true;
        }
    }
}
