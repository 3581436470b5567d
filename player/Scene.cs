using System;
using System.Collections.Generic;
using System.IO;
using AltaVex.Audio;
using AltaVex.Commands;
using AltaVex.GameStates;
using AltaVex.UI;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;

namespace AltaVex.Player
{
    /// <summary>
    /// Builds the scene the engine would load: every behaviour a job needs on a named object, its
    /// serialized fields wired. UI objects have unique names (see the README).
    /// </summary>
    public static class Scene
    {
        public static readonly Color32 Normal = new Color32(255, 255, 255, 255);
        public static readonly Color32 Highlighted = new Color32(255, 200, 0, 255);

        public static void Build(Assets assets)
        {
            var gameManager = Make<GameManager>("GameManager");
            Make<CommandInvoker>("CommandInvoker");
            var partsManager = Make<PartsManager>("PartsManager")
                .Set("unityPartsSets", new List<PartsSets.PartsSet> { assets.Starter, assets.Unlimited })
                .Set("partsCatalogue", assets.Parts)
                .Set("defaultSetsPath", Path.Combine(AppContext.BaseDirectory, "Data", "DefaultPartsSets.json"))
                .Set("customSetsPath", Path.Combine(AppContext.BaseDirectory, "Data", "CustomPartsSets.json"));
            var ballsManager = Make<BallsManager>("BallsManager").Set("maxBalls", 3).Set("startingVelocity", 2f);
            gameManager.Set("partsManager", partsManager).Set("ballsManager", ballsManager);
            Make<SoundManager>("SoundManager").Set("soundPrefab", assets.SoundPrefab);
            Make<TimeChangerSystem>("TimeChangerSystem");

            var eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            var inputModule = eventSystem.AddComponent<InputSystemUIInputModule>();

            var cameraTarget = Make<CameraController>("CameraTarget");
            cameraTarget.transform.eulerAngles = new Vector3(45, 0, 0);
            var virtualCamera = Make<CinemachineVirtualCamera>("VirtualCamera");
            virtualCamera.gameObject.AddComponent<CinemachineTransposer>().m_FollowOffset = new Vector3(0, 20, -20);
            cameraTarget.Set("cinemachineVirtualCamera", virtualCamera);

            var grid = Make<GridView>("Grid");
            grid.gameObject.AddComponent<GridObjectControllerCreator>();
            var ghost = Make<Ghost>("Ghost").Set("ghostMaterial", assets.Materials["Ghost"]);
            grid.gameObject.AddComponent<GridManager>().Set("gameManager", gameManager).Set("ghost", ghost).Set("gridView", grid);
            var floor = Make<GridFloor>("GridFloor", grid.gameObject).Set("grid", grid);
            var floorCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            floorCube.name = "FloorCube";
            floorCube.transform.SetParent(floor.transform, false);
            floorCube.transform.localPosition = new Vector3(0.5f, -0.5f, 0.5f);
            floorCube.GetComponent<MeshRenderer>().material = assets.Materials["Floor"];

            var canvas = new GameObject("Canvas");
            var mixer = new AudioMixer { name = "Mixer" };
            var audio = Make<AudioMixerManager>("AudioMixerManager", canvas).Set("audioMixer", mixer);
            VolumeSlider("MasterVolumeSlider", canvas, audio.SetMasterVolume);
            VolumeSlider("MusicVolumeSlider", canvas, audio.SetMusicVolume);
            VolumeSlider("SoundVolumeSlider", canvas, audio.SetSoundVolume);

            var editorPanel = Panel("EditorPanel", canvas, GameState.Selecting, GameState.Placing, GameState.Removing);
            var partsSets = Dropdown<PartsSetsDropdownUI>("PartsSetsDropdown", editorPanel);
            var partSelect = Dropdown<PartSelectDropdownUI>("PartSelectDropdown", editorPanel);
            var colour = Dropdown<ColorDropdownUI>("ColorDropdown", editorPanel);
            var rotation = Button("RotationButton", editorPanel).gameObject.AddComponent<RotationButtonUI>();
            rotation.Set("button", rotation.GetComponent<Button>()).Set("buttonText", Text("RotationButtonText", rotation.gameObject));

            var sizeSetter = Make<SizeSetterUI>("SizeSetter", editorPanel)
                .Set("SetterX", Setter("SizeX", editorPanel)).Set("SetterY", Setter("SizeY", editorPanel)).Set("SetterZ", Setter("SizeZ", editorPanel))
                .Set("setSizeButton", Button("SetSizeButton", editorPanel));
            var presets = new List<PresetButtonUI>();
            foreach (var (x, z) in new[] { (10, 10), (20, 16) })
                presets.Add(Button($"Preset{x}x{z}", editorPanel).gameObject.AddComponent<PresetButtonUI>().Set("sizeX", x).Set("sizeZ", z));
            sizeSetter.Set("presetButtons", presets.ToArray());

            var generatorPanel = Panel("GeneratorPanel", canvas, GameState.Generator);
            var seed = Make<SeedUI>("Seed", generatorPanel)
                .Set("seedInput", Field("SeedField", generatorPanel)).Set("useSeedToggle", Toggle("SeedToggle", generatorPanel));
            var runLength = Make<RunLengthUI>("RunLength", generatorPanel)
                .Set("minSlider", Slider("RunLengthMinSlider", generatorPanel, 0, 1))
                .Set("maxSlider", Slider("RunLengthMaxSlider", generatorPanel, 0, 1))
                .Set("minValueText", Text("RunLengthMinText", generatorPanel))
                .Set("maxValueText", Text("RunLengthMaxText", generatorPanel));
            var generate = Make<GenerateUI>("Generate", generatorPanel)
                .Set("visualizeGenerationToggle", Toggle("VisualizeToggle", generatorPanel))
                .Set("generateButton", Button("GenerateButton", generatorPanel));

            var cursor = Make<CursorManager>("CursorManager", canvas);
            foreach (var pair in assets.Cursors) cursor.Set(pair.Key, pair.Value);

            foreach (var state in new[] { GameState.Selecting, GameState.Placing, GameState.Removing, GameState.Playing, GameState.Generator })
                Switchable<GameStateButton>($"{state}Button", canvas).Set("gameStateButtonValue", state);
            Switchable<GameModeButton>("EditorModeButton", canvas)
                .Set("gameStatesActiveList", new List<GameState> { GameState.Selecting, GameState.Placing, GameState.Removing });
            Switchable<ConnectorButton>("ConnectorsButton", canvas);

            Make<UIManager>("UIManager", canvas).Set("gameManager", gameManager).Set("sizeUI", sizeSetter)
                .Set("partsSetUI", partsSets).Set("rotationUI", rotation).Set("colorUI", colour).Set("partSelectUI", partSelect)
                .Set("cursorManager", cursor).Set("seedUI", seed).Set("runLengthUI", runLength).Set("generateUI", generate);

            // Made last, so the UI's Unselectors have let go of a clicked button before its Update
            // gates the shortcuts on the selection.
            Make<InputManager>("InputManager").Set("inputModuleUI", inputModule);
        }

        static T Make<T>(string name, GameObject parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        static GameObject Panel(string name, GameObject parent, params GameState[] states) =>
            Make<ActiveOnGameStates>(name, parent).Set("gameStates", new List<GameState>(states)).gameObject;

        static Button Button(string name, GameObject parent)
        {
            var button = Make<Button>(name, parent);
            button.image = button.gameObject.AddComponent<Image>();
            button.gameObject.AddComponent<Unselector>();
            return button;
        }

        static T Switchable<T>(string name, GameObject parent) where T : SwitchableButton =>
            Button(name, parent).gameObject.AddComponent<T>().Set("normalColor", Normal).Set("selectedColor", Highlighted);

        static TextMeshProUGUI Text(string name, GameObject parent) => Make<TextMeshProUGUI>(name, parent);

        static T Dropdown<T>(string name, GameObject parent) where T : Component
        {
            var dropdown = Make<TMP_Dropdown>(name, parent);
            dropdown.captionText = Text(name + "Caption", dropdown.gameObject);
            dropdown.gameObject.AddComponent<Unselector>();
            return dropdown.gameObject.AddComponent<T>().Set("dropdown", dropdown);
        }

        static TMP_InputField Field(string name, GameObject parent) => Make<TMP_InputField>(name, parent);

        static Toggle Toggle(string name, GameObject parent)
        {
            var toggle = Make<Toggle>(name, parent);
            toggle.gameObject.AddComponent<Unselector>();
            return toggle;
        }

        static Slider Slider(string name, GameObject parent, float min, float max)
        {
            var slider = Make<Slider>(name, parent);
            slider.minValue = min;
            slider.maxValue = max;
            slider.gameObject.AddComponent<Unselector>();
            return slider;
        }

        static void VolumeSlider(string name, GameObject parent, Action<float> setter)
        {
            var slider = Slider(name, parent, -80, 0);
            slider.SetValueWithoutNotify(0);
            slider.onValueChanged.AddListener(v => setter(v));
        }

        static SetterUI Setter(string name, GameObject parent)
        {
            var setter = Make<SetterUI>(name, parent);
            return setter.Set("plusButton", Button(name + "Plus", parent)).Set("minusButton", Button(name + "Minus", parent))
                .Set("inputField", Field(name + "Field", parent));
        }
    }
}
