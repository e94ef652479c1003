/*
 * A capturable tower whose child flowers show its owner by material and its remaining HP by how
 * many are visible; damage that empties HP flips the owning team and refills HP.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tower : MonoBehaviour, ICharacter
{
    public int InitialHitPoint = 1000;
    public int HitPoint = 0;
    public int PrevHitPoint = 0;
    public int TeamId = 1;
    public List<GameObject> Flowers;
    public Material[] FlowerMaterials;

    public AudioClip ChangeFlower;
    public AudioSource AudioSource;

    // Start is called before the first frame update
    void Start()
    {
        foreach (Transform child in transform)
        {
            Flowers.Add(child.gameObject);
        }

        HitPoint = InitialHitPoint;
        PrevHitPoint = HitPoint;

        foreach (GameObject flower in Flowers)
        {
            // FlowerMaterials is indexed by TeamId minus one, so team 1 uses element 0 and team 2
            // element 1.
            flower.GetComponentInChildren<MeshRenderer>().material = FlowerMaterials[TeamId - 1];
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < Flowers.Count; i++)
        {
            // Flower i stays visible while i times 100 is at most HitPoint; with 350 HP, flowers 0
            // to 3 show.
            Flowers[i].SetActive(i*100 <= HitPoint);
        }
    }

    public void After()
    {
        PrevHitPoint = HitPoint;
    }

    private void OnTriggerEnter(Collider other)
    {

    }

    public void Damage(int damage)
    {
        HitPoint -= damage;
        if (HitPoint <= 0)
        {
            AudioSource.PlayOneShot(ChangeFlower);

            // On capture the sound plays, the team and flower materials switch, then HP returns to
            // InitialHitPoint, so damage beyond zero is discarded.
            ChangeTeam();
            HitPoint = InitialHitPoint;
        }

    }

    public void Repair(int repair)
    {
        HitPoint += repair;
    }

    public void ChangeTeam()
    {
        if (TeamId == 1)
        {
            TeamId = 2;
        }
        else if(TeamId == 2)
        {
            TeamId = 1;
        }
        foreach (GameObject flower in Flowers)
        {
            flower.GetComponentInChildren<MeshRenderer>().material = FlowerMaterials[TeamId - 1];
        }
    }
}
