// The host's part that Unity's scene files play: the Title, Main and Description scenes built in
// code, with just the objects, tags, components and Inspector values that the scripts look up.
// Art is only names.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>Registers the scenes in build order: 0 Title, 1 Main, 2 Description.</summary>
    public static void Register()
    {
        // The order of these calls is the build index, so the LoadScene(0) at start-up loads
        // Title; reordering them changes which scene every index names.
        SceneManager.Register("Title", BuildTitle);
        SceneManager.Register("Main", BuildMain);
        SceneManager.Register("Description", BuildDescription);
    }

    static void BuildTitle()
    {
        GameObject title = Make("Title", new Vector3());
        title.AddComponent<TitleScene>().audioTestManager = Audio(title);
    }

    static void BuildDescription()
    {
        GameObject description = Make("Description", new Vector3());
        DescriptionScene scene = description.AddComponent<DescriptionScene>();
        scene.audioTestManager = Audio(description);
        // Three pages, each with an Image whose sprite is named Page0, Page1 and Page2, so the
        // screen print shows which page is up.
        scene.images = new GameObject[3];
        for (int i = 0; i < scene.images.Length; i++)
        {
            scene.images[i] = Make("Page" + i, new Vector3());
            scene.images[i].AddComponent<Image>().sprite = new Sprite { name = "Page" + i };
        }
    }

    static void BuildMain()
    {
        GameObject master = Make("GameMaster", new Vector3(), "Master");
        GameMaster gameMaster = master.AddComponent<GameMaster>();
        // The countdown label starts empty, with a GameTime of 3.
        Label("CountDown", "").AddComponent<CountDown>().GameTime = 3;

        GameObject timerLabel = Label("Timer", "");
        // The AudioSource is added before the Timer on the same label object.
        timerLabel.AddComponent<AudioSource>();
        Timer timer = timerLabel.AddComponent<Timer>();
        timer.GameTime = 60;
        // Set goes through reflection because the field may be private. The four clips are stored
        // in this order: BgmIntro, BgmMain, BgmFast, BgmEnding.
        Set(timer, "bgm", new[] { Clip("BgmIntro"), Clip("BgmMain"), Clip("BgmFast"), Clip("BgmEnding") });

        Set(gameMaster, "endText", Label("EndText", "終了").AddComponent<EndText>());

        GameObject panel = Make("Result", new Vector3());
        Result result = panel.AddComponent<Result>();
        panel.AddComponent<BackTitle>();
        Set(gameMaster, "result", result);
        // Each label is named exactly like the Result field it fills. A name with no matching
        // field makes GetField return null, and Set then throws. The labels are children of the
        // panel, so hiding the panel hides them.
        foreach (string text in new[] { "WarriorNumText1", "WarriorNumText2", "TowerNumText1", "TowerNumText2" })
        {
            Set(result, text, Label(text, "", panel).GetComponent<Text>());
        }
        foreach (string image in new[] { "player1Image", "player2Image" })
        {
            Set(result, image, Make(image, new Vector3(), "Untagged", panel).AddComponent<Image>());
        }
        foreach (string sprite in new[] { "player1Win", "player1Lose", "player2Win", "player2Lose" })
        {
            Set(result, sprite, new Sprite { name = sprite });
        }

        // The entries sit at indices 0, 1 and 2. Each warrior's StatusNumber is its squad index,
        // so the Up squads fight as Sword, the Left ones as Shield and the Right ones as Lance.
        WarriorStatusData statusData = new WarriorStatusData();
        statusData.WarriorStatusList.Add(Status("Sword", 30, 10));
        statusData.WarriorStatusList.Add(Status("Shield", 15, 20));
        statusData.WarriorStatusList.Add(Status("Lance", 40, 5));
        WarriorManager[] squads1 = Team(1, statusData, master);
        WarriorManager[] squads2 = Team(2, statusData, master);

        // The ground spans y from -2.5 to -1.5, below the 1-unit boxes of warriors at y 0 (from
        // -0.5 to 0.5), so they never touch it. The camera's downward rays can still hit it.
        Make("Ground", new Vector3(0, -2, 0)).AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        // The camera stands at y 20 with the MainCamera tag, which is the tag Camera.main searches
        // for.
        Make("Main Camera", new Vector3(0, 20, 0), "MainCamera").AddComponent<Camera>();
        WarriorTest warriorTest = Make("WarriorTest", new Vector3()).AddComponent<WarriorTest>();
        // WarriorTest gets the Up squad of each team.
        Set(warriorTest, "warriorManager1", squads1[0]);
        Set(warriorTest, "warriorManager2", squads2[0]);
    }

    /// <summary>A team's sage, its three squads with their pointers, and its tower; team 1 on the left.</summary>
    static WarriorManager[] Team(int team, WarriorStatusData statusData, GameObject master)
    {
        // Team 1 gets side -1, so the sage stands at (-20, 0, 0) and team 2's at (20, 0, 0).
        int side = team == 1 ? -1 : 1;
        GameObject sage = Make("Wiseman" + team, new Vector3(20 * side, 0, 0), "Player" + team);
        sage.AddComponent<Rigidbody>();
        sage.AddComponent<CapsuleCollider>().size = new Vector3(2, 2, 2);
        sage.AddComponent<SkinnedMeshRenderer>();
        Wiseman wiseman = sage.AddComponent<Wiseman>();
        wiseman.TeamID = team;
        wiseman.WisemanAnimator = sage.AddComponent<Animator>();
        wiseman.zukin = new Material { name = "Zukin" + team };
        wiseman.GameMaster = master;
        // The heal zone is a child of the sage, so it moves with the sage; it starts inactive, and
        // so hidden, until something activates it.
        wiseman.HealZone = Make("HealZone" + team, sage.transform.position, "Untagged", sage);
        wiseman.HealZone.AddComponent<MeshRenderer>().material = new Material { name = "HealZone" };
        wiseman.HealZone.SetActive(false);
        wiseman.StaminaSlider = Make("StaminaSlider" + team, new Vector3());
        // The slider starts full, and the screen prints it as "1.00".
        wiseman.StaminaSlider.AddComponent<Slider>().value = 1;

        string[] groups = { "Up", "Left", "Right" };
        WarriorManager[] squads = new WarriorManager[3];
        GameObject[] pointers = new GameObject[3];
        for (int s = 0; s < 3; s++)
        {
            // For team 1 this gives (-14, 0, 8) for Up, (-14, 0, 0) for Left and (-14, 0, -8) for
            // Right; team 2 mirrors these on x.
            Vector3 position = new Vector3(14 * side, 0, 8 - 8 * s);
            squads[s] = Make("Squad" + team + groups[s], position).AddComponent<WarriorManager>();
            for (int w = 0; w < 2; w++)
            {
                // Each squad has two warriors, at z offsets 0 and 2. They are children of the
                // squad, so moving the squad's transform carries them along.
                GameObject body = Make("Warrior" + team + groups[s] + w, position + new Vector3(0, 0, 2 * w), "Warrior", squads[s].gameObject);
                // Warrior boxes are triggers, so overlaps reach Warrior.OnTriggerStay each frame
                // instead of a single OnCollisionEnter.
                body.AddComponent<BoxCollider>().isTrigger = true;
                // The renderer has no material yet; Warrior.Start picks one from its status entry
                // by TeamID.
                body.AddComponent<MeshRenderer>();
                Warrior warrior = body.AddComponent<Warrior>();
                warrior.TeamID = team;
                warrior.StatusNumber = s;
                warrior.StatusData = statusData;
            }
            // The pointer starts at its squad's position but is not its child. Its Rigidbody lets
            // a velocity move it during the physics step.
            pointers[s] = Make("Pointer" + team + groups[s], position);
            pointers[s].AddComponent<Rigidbody>();
            Set(pointers[s].AddComponent<SendPosition>(), "warriorManager", squads[s]);
        }
        wiseman.PointerUpGroup = pointers[0];
        wiseman.PointerLeftGroup = pointers[1];
        wiseman.PointerRightGroup = pointers[2];

        // The tower is a 4-unit trigger cube at (-10, 0, -16) for team 1 and (10, 0, -16) for team
        // 2.
        GameObject towerBody = Make("Tower" + team, new Vector3(10 * side, 0, -16), "Tower");
        BoxCollider towerCollider = towerBody.AddComponent<BoxCollider>();
        towerCollider.isTrigger = true;
        towerCollider.size = new Vector3(4, 4, 4);
        Tower tower = towerBody.AddComponent<Tower>();
        tower.TeamId = team;
        tower.AudioSource = towerBody.AddComponent<AudioSource>();
        tower.ChangeFlower = Clip("ChangeFlower");
        tower.FlowerMaterials = new[] { new Material { name = "Flower1" }, new Material { name = "Flower2" } };
        for (int f = 0; f < 10; f++)
        {
            // Ten flowers sit 0.4 apart, from 1.8 left to 1.8 right of the tower and 2 above it.
            // For team 1 that is x from -11.8 to -8.2 at y 2. They are children of the tower.
            Make("Flower" + team + "-" + f, towerBody.transform.position + new Vector3(0.4f * f - 1.8f, 2, 0), "Untagged", towerBody).AddComponent<MeshRenderer>();
        }
        return squads;
    }

    static WarriorStatus Status(string name, int atk, int def)
    {
        // Two materials per status, such as Sword1 and Sword2. Warrior.Start picks the one at
        // TeamID - 1, so team 1 shows Sword1 and team 2 Sword2.
        Material[] materials = { new Material { name = name + "1" }, new Material { name = name + "2" } };
        return new WarriorStatus { Name = name, Atk = atk, Def = def, WarriorMaterials = materials };
    }

    static AudioTestManager Audio(GameObject owner)
    {
        AudioTestManager audio = owner.AddComponent<AudioTestManager>();
        audio.AudioSource = owner.AddComponent<AudioSource>();
        audio.Decide = Clip("Decide");
        return audio;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static GameObject Label(string name, string text, GameObject parent = null)
    {
        // Labels are always Untagged and start at the origin.
        GameObject label = Make(name, new Vector3(), "Untagged", parent);
        label.AddComponent<Text>().text = text;
        return label;
    }

    static GameObject Make(string name, Vector3 position, string tag = "Untagged", GameObject parent = null)
    {
        GameObject made = new GameObject(name) { tag = tag };
        made.transform.position = position;
        // A null parent leaves the object at the root.
        made.transform.parent = parent?.transform;
        return made;
    }

    /// <summary>Sets a field as the Inspector does, private [SerializeField] ones too.</summary>
    static void Set(object target, string field, object value)
    {
        // The field is looked up on the object's runtime type. A missing name makes GetField
        // return null, so the call throws; a value of the wrong type makes SetValue throw.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
