/*
 * Drives one player-controlled character, chosen by TeamID, from a joystick and numbered input
 * axes. Each frame Update either steers one of three pointer groups, which halts the body, or
 * walks the body, and then layers dash, heal and attack on top. Releasing a pointer button reports
 * that pointer's position through SendPosition. Mana and stamina are integers fed by fractional
 * per-frame accumulators that are shared between draining and recharging. A hit from an attacking
 * enemy starts the attacked coroutine, which sets isStop, and while isStop is set movement,
 * pointer steering and healing do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Wiseman : MonoBehaviour
{
    /// <summary>
    /// Selects the input axes ("Horizontal1", "Vertical1") and the joystick (Joystick1 or
    /// Joystick2) this instance reads, and which towers, warriors and enemy tag count as friendly
    /// or hostile.
    /// </summary>
    public int TeamID = 1;
    /// <summary>
    /// Overwritten in Start, so the value set here is only a default.
    /// </summary>
    private int EnemyID = 2;
    public int ManaPoint = 100;
    /// <summary>
    /// Fractional carry for mana. Heal drains it and manaRecharge fills it, so both effects advance
    /// one shared counter.
    /// </summary>
    float manaTime = 0;
    public int StaminaPoint = 100;
    float staminaTime = 0;
    public float WisemanSpeed = 15f;
    public float PointerSpeed = 30f;
    public float WisemanDashSpeed = 25f;
    bool isHealing = false;
    bool isRunning = false;
    /// <summary>
    /// True while stunned by attacked. Other instances read it on this object to avoid hitting a
    /// target that is already stunned.
    /// </summary>
    bool isStop = false;
    public bool isAttack = false;
    public float attackTime = 0;
    /// <summary>
    /// Carry shared by tower healing in OnTriggerStay and by Heal, for both warriors and towers.
    /// </summary>
    public float healTime = 0;
    /// <summary>
    /// Lockout flag set when mana runs out or on being hit. It blocks Heal until manaRecharge lifts
    /// mana above 60.
    /// </summary>
    bool hasLostMP = false;
    bool hasLostSP = false;
    private CharacterController controller;
    private Vector3 wisemanPosition;
    private Quaternion wisemanRotasion;
    private Rigidbody wisemanRigidbody;
    float wisemanMoveX;
    float wisemanMoveZ;
    float pointerMoveX;
    float pointerMoveZ;

    public GameObject PointerUpGroup;
    public GameObject PointerLeftGroup;
    public GameObject PointerRightGroup;
    public GameObject HealZone;
    public GameObject StaminaSlider;
    public GameObject GameMaster;
    public Animator WisemanAnimator;
    public Material zukin;


    /// <summary>
    /// While healing, each friendly tower inside this trigger below 1000 HP gains about one point
    /// per frame at 60 fps, because 60 * (1/60) makes the carry reach 1 every frame.
    /// </summary>
    private void OnTriggerStay(Collider collider)
    {
        if (collider.gameObject.tag == "Tower")
        {
            if (isHealing)
            {
                if (collider.gameObject.GetComponent<Tower>().TeamId == TeamID)
                {
                    if (collider.gameObject.GetComponent<Tower>().HitPoint < 1000)
                    {
                        healTime += 60 * Time.deltaTime;
                        collider.gameObject.GetComponent<Tower>().HitPoint += (int)healTime;
                        if (healTime >= 1f)
                            healTime = 0f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Touching a dead warrior on the same team revives it.
    /// </summary>
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Warrior")
        {
            if (collider.gameObject.GetComponent<Warrior>().TeamID == TeamID)
            {
                if (collider.gameObject.GetComponent<Warrior>().IsDeath)
                {
                    collider.gameObject.GetComponent<Warrior>().Respawn();
                }
            }
        }
    }

    /// <summary>
    /// Hits only count during the one-second window opened by attack, and only against the enemy
    /// team's player tag. The victim is turned to face this attacker, so the negative forward
    /// velocity set in its attacked coroutine pushes it straight away.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (isAttack)
        {
            if (collision.gameObject.tag == ("Player" + EnemyID))
            {
                if (!collision.gameObject.GetComponent<Wiseman>().isStop)
                {
                    Vector3 relativePos = this.transform.position - collision.gameObject.transform.position;
                    Quaternion rotation = Quaternion.LookRotation(relativePos);
                    collision.gameObject.transform.localRotation = rotation;
                    collision.gameObject.GetComponent<Wiseman>().StartCoroutine("attacked");
                }
            }
        }
    }

    /// <summary>
    /// When stunned, the last position is kept in step with the knockback so that the first step
    /// after recovery does not rotate toward a stale point.
    /// </summary>
    void wisemanMove(float speed)
    {
        if (isStop)
        {
            wisemanPosition = transform.position;
        }
        else
        {
            WisemanAnimator.SetBool("isWalk", true);

            wisemanMoveX = Input.GetAxisRaw("Horizontal" + TeamID) * speed;
            wisemanMoveZ = Input.GetAxisRaw("Vertical" + TeamID) * speed;
            if (wisemanMoveX == 0 && wisemanMoveZ == 0)
                WisemanAnimator.SetBool("isWalk", false);

            wisemanRigidbody.velocity = new Vector3(wisemanMoveX, 0, wisemanMoveZ);

            // Facing follows the displacement since the previous call, not the input. The 0.15
            // threshold keeps the body from spinning on tiny physics drift.
            Vector3 moved = transform.position - wisemanPosition;

            if (moved.magnitude > 0.15f)
            {
                transform.rotation = Quaternion.LookRotation(moved);
            }
            wisemanPosition = transform.position;
        }
    }

	/// <summary>
	/// Recharge pauses while healing. At 60 fps the carry is about 0.33 per frame, so one point
	/// arrives roughly every third frame, about 20 per second, and the value stops at exactly 100
	/// because each step adds at most 1.
	/// </summary>
	void manaRecharge()
    {
        if (ManaPoint < 100&&!isHealing)
        {
			manaTime += 20 * Time.deltaTime;
			ManaPoint += (int)manaTime;
            if (manaTime >= 1f)
                manaTime = 0f;
		}
        // Hysteresis: once exhausted, mana must pass 60 before healing is allowed again.
        if (ManaPoint > 60 && hasLostMP)
        {
            hasLostMP = false;
        }
    }

    void staminaRecharge()
    {
        if (StaminaPoint < 100 && !isRunning)
        {
            staminaTime += 20 * Time.deltaTime;
            StaminaPoint += (int)staminaTime;
            if (staminaTime >= 1f)
                staminaTime = 0f;
        }
        if (StaminaPoint > 60 && hasLostSP)
        {
            hasLostSP = false;
        }
    }

	/// <summary>
	/// Called every frame while the heal button is held. It heals nearby friendly units through a
	/// sphere cast of radius 10 and drains mana.
	/// </summary>
	void Heal()
    {
        if (isStop)
        {
        }
        else if (!hasLostMP)
        {
            WisemanAnimator.SetBool("isHeal", true);
            isHealing = true;
            HealZone.SetActive(true);
            foreach (RaycastHit hit in Physics.SphereCastAll(transform.position, 10f, transform.position, 7f))
            {
                if (hit.transform.tag == "Warrior")
                {
                    if (hit.transform.GetComponent<Warrior>().TeamID == TeamID)
                    {
                        if (hit.transform.GetComponent<Warrior>().HitPoint < 100)
                        {
                            Debug.Log("healing");
                            // Resetting the carry to 0 throws away anything above 1. At 40 per
                            // second and 60 fps the frames go 0.67 and then 1.33, which adds 1 and
                            // resets, so this gives about 30 points per second.
                            healTime += 40 * Time.deltaTime;
                            hit.transform.GetComponent<Warrior>().HitPoint += (int)healTime;
                            if (healTime >= 1f)
                                healTime = 0f;
                        }
                    }
                }
                else if (hit.transform.tag == "Tower")
                {
                    if (hit.transform.GetComponent<Tower>().TeamId == TeamID)
                    {
                        // Inside the sphere cast, towers are topped up only below 100 HP. The
                        // trigger path in OnTriggerStay covers towers up to 1000.
                        if (hit.transform.GetComponent<Tower>().HitPoint < 100)
                        {
                            healTime += 20 * Time.deltaTime;
                            hit.transform.GetComponent<Tower>().HitPoint += (int)healTime;
                            if (healTime >= 1f)
                                healTime = 0f;
                        }
                    }
                }
            }
            // Healing drains mana at the rate that dashing drains stamina.
            manaTime += 40 * Time.deltaTime;
            ManaPoint -= (int)manaTime;
            if (manaTime >= 1f)
                manaTime = 0f;

            // Mana can reach -1 here. Going below zero ends healing and sets the lockout that
            // manaRecharge clears above 60.
            if (ManaPoint < 0)
            {
                HealZone.SetActive(false);
                WisemanAnimator.SetBool("isHeal", false);
                isHealing = false;
                hasLostMP = true;
            }
        }
    }

    /// <summary>
    /// Runs after Update's normal wisemanMove call in the same frame, so the dash velocity set here
    /// replaces the walking velocity.
    /// </summary>
    void dash()
    {
        if (!hasLostSP)
        {
            isRunning = true;
            WisemanAnimator.SetBool("isDash", true);
            wisemanMove(WisemanDashSpeed);
            staminaTime += 40 * Time.deltaTime;
            StaminaPoint -= (int)staminaTime;
            if (staminaTime >= 1f)
                staminaTime = 0f;
        }
        // Checked even while locked out, so holding dash with no stamina keeps falling back to
        // walking speed.
        if (StaminaPoint <= 0)
        {
            wisemanMove(WisemanSpeed);
            isRunning = false;
            WisemanAnimator.SetBool("isDash", false);
            hasLostSP = true;
        }
    }

    /// <summary>
    /// Opens the hit window read by OnCollisionEnter for one second.
    /// </summary>
    IEnumerator attack()
    {
        isAttack = true;
        WisemanAnimator.SetTrigger("isAttack");
        yield return new WaitForSeconds(1f);
        isAttack = false;
    }

    /// <summary>
    /// Stun sequence of 16 blinks at 0.2 s each, 3.2 s in total. Disabling the collider first stops
    /// further hits and trigger contacts until the end.
    /// </summary>
    IEnumerator attacked()
    {
        this.GetComponent<CapsuleCollider>().enabled = false;
        isStop = true;
        WisemanAnimator.SetTrigger("isAttacked");
        PointerUpGroup.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        PointerRightGroup.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        PointerLeftGroup.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);

        // Knockback runs at 10 units/s for 0.6 s, then 2 units/s for 0.4 s, then stops.
        wisemanRigidbody.velocity = transform.forward * -10;
        isHealing = false;
        isRunning = false;
        isAttack = false;
        HealZone.SetActive(false);
        // Being hit also locks out healing until mana recharges above 60.
        hasLostMP = true;
        isStop = true;
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        wisemanRigidbody.velocity = transform.forward * -2;
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        wisemanRigidbody.velocity = new Vector3(0, 0, 0);
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        // Control returns after 2.0 s, while the blinking and the disabled collider go on for
        // another 1.2 s.
        isStop = false;
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        // There are 16 toggles in all, an even count, so the renderer ends in the state it started
        // in.
        GetComponentInChildren<SkinnedMeshRenderer>().enabled = !GetComponentInChildren<SkinnedMeshRenderer>().enabled;
        yield return new WaitForSeconds(0.2f);
        this.GetComponent<CapsuleCollider>().enabled = true;
    }

    /// <summary>
    /// Steering a pointer freezes the body and moves the chosen group's Rigidbody with the same
    /// axes at PointerSpeed.
    /// </summary>
    void pointerMove(GameObject group)
    {
        if (isStop)
            return;
        WisemanAnimator.SetBool("isWalk", false);
        wisemanRigidbody.velocity = new Vector3(0, 0, 0);
        pointerMoveX = Input.GetAxisRaw("Horizontal" + TeamID) * PointerSpeed;
        pointerMoveZ = Input.GetAxisRaw("Vertical" + TeamID) * PointerSpeed;
        group.GetComponent<Rigidbody>().velocity = new Vector3(pointerMoveX, 0, pointerMoveZ);
    }

    // Start is called before the first frame update
    void Start()
    {
        // EnemyID is derived from TeamID: 1 gives 2, and any other value gives 1.
        GetComponentInChildren<SkinnedMeshRenderer>().material = zukin;
        wisemanRigidbody = GetComponent<Rigidbody>();
        wisemanPosition = GetComponent<Transform>().position;
        wisemanRotasion = GetComponent<Transform>().rotation;

        if (TeamID == 1)
        {
            EnemyID = 2;
        }
        else
        {
            EnemyID = 1;
        }
    }

    // Update is called once per frame
    void Update()
    {

            // The pointer buttons are checked in the priority order Button3, Button2, Button1.
            // Only one group moves per frame, and walking happens only when none of them is held.
            if(TeamID==1? Input.GetKey (KeyCode.Joystick1Button3):Input.GetKey(KeyCode.Joystick2Button3))
            {
                pointerMove(PointerUpGroup);
            }
        
            else if (TeamID == 1 ? Input.GetKey(KeyCode.Joystick1Button2) : Input.GetKey(KeyCode.Joystick2Button2))
            {
                pointerMove(PointerLeftGroup);
            }
        
            else if (TeamID == 1 ? Input.GetKey(KeyCode.Joystick1Button1) : Input.GetKey(KeyCode.Joystick2Button1))
            {
                pointerMove(PointerRightGroup);
            }
        
            else
            {
                wisemanMove(WisemanSpeed);
            }

        // On release the pointer stops and its final position is passed on. When two buttons are
        // released in the same frame, only the higher-priority one reports.
        if (TeamID == 1 ? Input.GetKeyUp(KeyCode.Joystick1Button3) : Input.GetKeyUp(KeyCode.Joystick2Button3))
        {
            PointerUpGroup.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
            PointerUpGroup.GetComponent<SendPosition>().Send(PointerUpGroup.transform.position);
        }

        else if (TeamID == 1 ? Input.GetKeyUp(KeyCode.Joystick1Button2) : Input.GetKeyUp(KeyCode.Joystick2Button2))
        {
            PointerLeftGroup.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
            PointerLeftGroup.GetComponent<SendPosition>().Send(PointerLeftGroup.transform.position);
        }

        else if (TeamID == 1 ? Input.GetKeyUp(KeyCode.Joystick1Button1) : Input.GetKeyUp(KeyCode.Joystick2Button1))
        {
            PointerRightGroup.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
            PointerRightGroup.GetComponent<SendPosition>().Send(PointerRightGroup.transform.position);
        }


        // Dash comes after the movement branch so that its velocity wins for this frame.
        if (TeamID == 1 ? Input.GetKey(KeyCode.Joystick1Button4) : Input.GetKey(KeyCode.Joystick2Button4))
            {
                dash();
            }
        if (TeamID == 1 ? Input.GetKey(KeyCode.Joystick1Button5) : Input.GetKey(KeyCode.Joystick2Button5))
            {
                Heal();
            }
        if (TeamID == 1 ? Input.GetKeyUp(KeyCode.Joystick1Button4) : Input.GetKeyUp(KeyCode.Joystick2Button4))
            {
                isRunning = false;
                WisemanAnimator.SetBool("isDash", false);
            }
        if (TeamID == 1 ? Input.GetKeyUp(KeyCode.Joystick1Button5) : Input.GetKeyUp(KeyCode.Joystick2Button5))
            {
                isHealing = false;
                WisemanAnimator.SetBool("isHeal", false);
            }
        // A second check of the same release, which hides the heal zone.
        if (TeamID == 1 ? Input.GetKeyUp(KeyCode.Joystick1Button5) : Input.GetKeyUp(KeyCode.Joystick2Button5))
            {
                HealZone.SetActive(false);
            }
        if (TeamID == 1 ? Input.GetKeyDown(KeyCode.Joystick1Button0) : Input.GetKeyDown(KeyCode.Joystick2Button0))
        {
            StartCoroutine("attack");
        }

        // Recharge runs after dash and heal, so a frame that drains can still recharge. The
        // isRunning and isHealing flags are what stop it.
        manaRecharge();
        staminaRecharge();
        // Maps stamina from 0 to 100 onto the slider's 0 to 1 range. For example, 45 becomes 0.45.
        StaminaSlider.GetComponent<Slider>().value = (float)StaminaPoint / 100;
    }


}

/// <summary>
/// Declares integer damage and repair entry points. Wiseman does not implement it.
/// </summary>
public interface ICharacter
{
    void Damage(int damage);
    void Repair(int repair);
}
