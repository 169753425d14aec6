// The scenes that Unity would load from scene files: host/ builds the same objects in code (blank
// placeholders, no art). The game's build settings hold two levels.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
    // Set from the start's settings; null leaves the scene's own values.
    public static string configUrl;

    public static void Demo() {
        new GameObject("AnalyticsDemo").AddComponent<AnalyticsDemo>();
    }

    public static readonly Action[] Levels = { () => Level(1), () => Level(2) };
    public static readonly string[] CollectableTypes = { "Cube", "Sphere", "Donut" };

    // The buttons of the UI groups and what their onClick calls.
    public static readonly Dictionary<string, (Func<GameObject> group, Action onClick)> Buttons = new Dictionary<string, (Func<GameObject>, Action)> {
        { "start", (() => UIController.instance.protectGroup, () => GameController.instance.StartGame()) },
        { "continue", (() => UIController.instance.levelFailedGroup, () => AdManager.instance.ShowRewardBasedVideo()) },
        { "restart", (() => UIController.instance.gameOverGroup, () => GameController.instance.RestartGame()) },
        { "next", (() => UIController.instance.levelPassedGroup, () => GameController.instance.GoToNextLevel()) },
    };

    static void Level(int number) {
        // The singletons kept across loads destroy the copy a later scene brings.
        var managers = new GameObject("Managers");
        managers.AddComponent<ApplicationController>();
        managers.AddComponent<AnalyticsController>();
        managers.AddComponent<AdManager>();
        ConfigManager config = managers.AddComponent<ConfigManager>();
        if (configUrl != null) config.configUrl = configUrl;

        InputController input = new GameObject("InputController").AddComponent<InputController>();
        input.sensitivityMultiplier = 6;
        input.boundries = new Vector3(4, 0, 2);
        new GameObject("Main Camera").AddComponent<CameraController>().transform.position = new Vector3(0, 8, -8);
        BuildUI();

        GameController game = new GameObject("GameController").AddComponent<GameController>();
        game.ccPrefab = CharacterPrefab();
        game.vacuumPrefab = VacuumPrefab();
        game.magnetPrefab = PlayerLoop.Prefab(Place("Magnet", Vector3.zero, null));
        game.magnetPrefab.AddComponent<SphereCollider>().radius = 3;
        game.magnetPrefab.AddComponent<MagnetController>();

        float finishZ = 30 + 20 * number;
        GameObject finish = Place("Finish", new Vector3(0, 0, finishZ), null, "FinishLine");
        finish.AddComponent<BoxCollider>().size = new Vector3(20, 2, 1);
        GameObject bg = Place("BG", Vector3.zero, null);
        bg.AddComponent<Renderer>().materials = new[] { new Material() };
        MaterialTiler tiler = bg.AddComponent<MaterialTiler>();
        tiler.textureName = "_MainTex";
        tiler.tileSpeed = new Vector2(0, 0.5f);

        GameObject level = Place("Level", Vector3.zero, null);
        level.AddComponent<LevelPatternController>();
        GameObject collectable = CollectablePrefab();
        for (float z = 12; z < finishZ - 8; z += 12) {
            foreach (float x in new[] { -1.5f, -0.5f, 0.5f, 1.5f }) {
                GameObject container = Place("Container", new Vector3(x, 0, z), level.transform);
                foreach (string type in CollectableTypes) {
                    GameObject item = UnityEngine.Object.Instantiate(collectable);
                    item.name = type;
                    item.transform.SetParent(container.transform);
                    item.transform.localPosition = new Vector3(0, 0.5f, 0);
                    item.SetActive(type == CollectableTypes[0]);
                }
            }
        }
        LevelDressing();
    }

    static GameObject Place(string name, Vector3 position, Transform parent, string tag = "Untagged") {
        var go = new GameObject(name);
        go.tag = tag;
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        return go;
    }

    static GameObject UI(GameObject parent, string name, bool active = true) {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static void BuildUI() {
        GameObject canvas = UI(new GameObject("EventSystem"), "Canvas");
        UIController ui = canvas.AddComponent<UIController>();
        ui.preGameGroup = UI(canvas, "PreGame", false);
        ui.levelTxt = UI(ui.preGameGroup, "LevelText").AddComponent<Text>();
        UI(ui.preGameGroup, "TutorialHand").AddComponent<TutorialHand>();
        ui.protectGroup = UI(canvas, "Protect", false);
        ui.progressBarGroup = UI(canvas, "ProgressBar", false);
        ui.progressBar = UI(ui.progressBarGroup, "Fill").AddComponent<Image>();
        ui.levelFailedGroup = UI(canvas, "LevelFailed", false);
        ui.gameOverGroup = UI(canvas, "GameOver", false);
        ui.levelPassedGroup = UI(canvas, "LevelPassed", false);
    }

    static GameObject CharacterPrefab() {
        GameObject cc = Place("Character", Vector3.zero, null, "Player");
        cc.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        cc.AddComponent<Rigidbody>().isKinematic = true;
        CharacterController controller = cc.AddComponent<CharacterController>();
        controller.animator = cc.AddComponent<Animator>();
        controller.meshChild = Place("Mesh", Vector3.zero, cc.transform).transform;
        controller.confetti = Place("Confetti", new Vector3(0, 2, 0), cc.transform).AddComponent<ParticleSystem>();
        controller.moveSpeed = 4;
        controller.minX = -3;
        controller.maxX = 3;
        controller.maxWalkAngle = 20;
        controller.minChangeInterval = 1;
        controller.maxChangeInterval = 3;
        return PlayerLoop.Prefab(cc);
    }

    static GameObject VacuumPrefab() {
        GameObject vacuum = Place("Vacuum", new Vector3(0, 12, 3), null, "VacuumCollider");
        vacuum.AddComponent<BoxCollider>().size = new Vector3(3, 5, 3);
        VacuumController controller = vacuum.AddComponent<VacuumController>();
        GameObject nozzle = Place("Nozzle", new Vector3(0, -1, 0), vacuum.transform, "DestroyCollider");
        nozzle.AddComponent<SphereCollider>().radius = 0.5f;
        controller.vacuumPoint = nozzle.transform;
        GameObject circle = UI(vacuum, "ComboCircle");
        circle.transform.localPosition = new Vector3(0, 3, 0);
        circle.AddComponent<Image>().color = new Color(1, 1, 1, 0);
        controller.comboCircle = circle.AddComponent<ComboCircleController>();
        return PlayerLoop.Prefab(vacuum);
    }

    static GameObject CollectablePrefab() {
        GameObject item = Place("Collectable", Vector3.zero, null, "Collectable");
        item.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.8f);
        item.AddComponent<Rigidbody>();
        item.AddComponent<CollectableController>();
        return PlayerLoop.Prefab(item);
    }

    // Moving decoration beside the path, one of each harmonic component.
    static void LevelDressing() {
        HarmonicMovement cloud = Place("Cloud", new Vector3(-6, 4, 10), null).AddComponent<HarmonicMovement>();
        cloud.to = new Vector3(-6, 6, 10);
        cloud.duration = 2;
        cloud.curve = LeanTweenType.easeInOutSine;
        HarmonicMovementWithDirection saw = Place("Saw", new Vector3(6, 0, 20), null).AddComponent<HarmonicMovementWithDirection>();
        saw.direction = HarmonicMovementWithDirection.MovementDirection.Horizontal;
        saw.from = 5;
        saw.to = 8;
        saw.duration = 1;
        saw.curve = LeanTweenType.easeInOutQuad;
        HarmonicMovementWithDirection gate = Place("Gate", new Vector3(-6, 0, 30), null).AddComponent<HarmonicMovementWithDirection>();
        gate.direction = HarmonicMovementWithDirection.MovementDirection.Vertical;
        gate.from = 28;
        gate.to = 32;
        gate.duration = 1.5f;
        gate.curve = LeanTweenType.linear;
        HarmonicRotation windmill = Place("Windmill", new Vector3(6, 3, 40), null).AddComponent<HarmonicRotation>();
        windmill.to = new Vector3(0, 0, 90);
        windmill.duration = 2;
        windmill.curve = LeanTweenType.easeInOutSine;
        HarmonicScale balloon = Place("Balloon", new Vector3(-6, 2, 45), null).AddComponent<HarmonicScale>();
        balloon.to = new Vector3(1.5f, 1.5f, 1.5f);
        balloon.duration = 1;
        balloon.curve = LeanTweenType.easeInOutExpo;
    }

    // The editor's part for TextureToPattern: a pattern from a texture made here, a cube per pixel.
    public static GameObject GeneratePattern(int width, int height) {
        var texture = new Texture2D(width, height) { name = "Pattern" + width + "x" + height };
        for (int x = 0; x < width; x++) {
            for (int y = 0; y < height; y++) texture.SetPixel(x, y, new Color((x + y) % 2, 0, 0));
        }
        TextureToPattern tool = new GameObject("PatternTool").AddComponent<TextureToPattern>();
        tool.cubePrefab = PlayerLoop.Prefab(new GameObject("Cube"));
        tool.inputTexture = texture;
        tool.GeneratePattern();
        return GameObject.Find(texture.name);
    }
}
