/*
 * An asset, creatable from the editor's Create menu, holding a shared attack interval and HP plus
 * a list of named warrior types with attack, defense and materials.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu]
public class WarriorStatusData : ScriptableObject
{
    public float AttackInterval = 1f;
    public int HP = 100;
    public List<WarriorStatus> WarriorStatusList = new List<WarriorStatus>();
}

[System.SerializableAttribute]
public class WarriorStatus
{
    public string Name = "タイプ";
    public int Atk = 15;
    public int Def = 15;
    public Material[] WarriorMaterials;
}
