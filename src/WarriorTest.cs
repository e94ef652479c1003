/*
 * Mouse test control: while the left or right button is held, the point under the cursor is sent
 * every frame as the move target for the first or second warrior group.
 */
using UnityEngine;

public class WarriorTest : MonoBehaviour
{
    [SerializeField]
    private WarriorManager warriorManager1 = null;
    [SerializeField]
    private WarriorManager warriorManager2 = null;

    RaycastHit hit;
    Ray ray;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButton(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Only hits within 100 units of the main camera count; a miss sends nothing.
            if (Physics.Raycast(ray, out hit, 100))
            {
                warriorManager1.DecidePoint(hit.point);
            }
        }

        if(Input.GetMouseButton(1))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, 100))
            {
                warriorManager2.DecidePoint(hit.point);
            }
        }
    }
}
