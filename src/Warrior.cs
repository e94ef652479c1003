using UnityEngine;

public class Warrior : MonoBehaviour, ICharacter
{
    public int TeamID = 1;
    public int HitPoint = 0;
    public bool IsDeath = false;
    public bool IsEnd = false;
    public float WarriorSpeed = 5f;
    // StatusNumber picks this warrior's entry in WarriorStatusList.
    public int StatusNumber = 0;
    public WarriorStatusData StatusData;

    private Vector3 targetPoint;
    private bool isMoving = false;
    private float attackTime = 0;

    private WarriorStatus Status
    {
        get { return StatusData.WarriorStatusList[StatusNumber]; }
    }

    // Start is called before the first frame update
    void Start()
    {
        HitPoint = StatusData.HP;
        // WarriorMaterials is indexed by TeamID - 1, as Tower's FlowerMaterials is.
        GetComponentInChildren<Renderer>().material = Status.WarriorMaterials[TeamID - 1];
    }

    // Update is called once per frame
    void Update()
    {
        if (IsDeath || IsEnd) return;

        attackTime += Time.deltaTime;

        if (isMoving)
        {
            // Walks straight to the point at WarriorSpeed and stops on it.
            Vector3 toTarget = targetPoint - transform.position;
            if (toTarget.magnitude <= WarriorSpeed * Time.deltaTime)
            {
                transform.position = targetPoint;
                isMoving = false;
            }
            else
            {
                transform.position += toTarget.normalized * WarriorSpeed * Time.deltaTime;
            }
        }
    }

    public void MoveWarrior(Vector3 point)
    {
        // The warrior keeps its own height and walks along the ground.
        targetPoint = new Vector3(point.x, transform.position.y, point.z);
        isMoving = true;
    }

    private void OnTriggerStay(Collider collider)
    {
        if (IsDeath || IsEnd) return;
        // One hit per AttackInterval, on one enemy at a time.
        if (attackTime < StatusData.AttackInterval) return;

        if (collider.gameObject.tag == "Warrior")
        {
            Warrior enemy = collider.gameObject.GetComponent<Warrior>();
            if (enemy.TeamID != TeamID && !enemy.IsDeath)
            {
                Attack(enemy);
            }
        }
        else if (collider.gameObject.tag == "Tower")
        {
            // The tower's own Damage does the capture once its HitPoint runs out.
            Tower tower = collider.gameObject.GetComponent<Tower>();
            if (tower.TeamId != TeamID)
            {
                Attack(tower);
            }
        }
    }

    void Attack(ICharacter enemy)
    {
        attackTime = 0;
        enemy.Damage(Status.Atk);
    }

    public void Damage(int damage)
    {
        // Def takes off part of each hit, but every hit costs at least 1.
        int lost = damage - Status.Def;
        if (lost < 1)
        {
            lost = 1;
        }
        HitPoint -= lost;

        // A dead warrior stays where it fell, collider and all, so that its sage can revive it.
        if (HitPoint <= 0)
        {
            IsDeath = true;
            isMoving = false;
            GetComponentInChildren<Renderer>().enabled = false;
        }
    }

    public void Repair(int repair)
    {
        HitPoint += repair;
    }

    public void Respawn()
    {
        HitPoint = StatusData.HP;
        IsDeath = false;
        GetComponentInChildren<Renderer>().enabled = true;
    }
}
