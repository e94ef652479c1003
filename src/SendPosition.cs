/*
 * Passes a chosen world position on to the assigned WarriorManager's DecidePoint.
 */
using UnityEngine;

public class SendPosition : MonoBehaviour
{
    [SerializeField]
    private WarriorManager warriorManager = null;

    public void Send(Vector3 position)
    {
        warriorManager.DecidePoint(position);
    }
}
