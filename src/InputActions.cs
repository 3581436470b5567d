/*
 * Builds an input actions asset in code with three maps, Camera, Interaction and Shortcuts, and
 * keeps each action it adds in a readonly field, so every read of an action gives the same
 * InputAction object. The constructor fills the maps through three helpers: Button for single-key
 * actions, Hold for the pointer position gated by a held button, and Vector for four keys combined
 * into a 2D vector. The Camera, Interaction and Shortcuts properties each return a new small
 * struct that only points back at this object, and the struct's action properties return those
 * shared fields. Enable and Disable on this class switch the whole asset, while each struct's
 * Enable and Disable switch only its own map.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, as the engine generates them from the input actions asset: the maps
/// Camera, Interaction and Shortcuts, each action bound to its own control. A property hands back
/// the same action object every time, so actions can be compared.
/// </summary>
public class InputActions
{
    /// <summary>
    /// Set once by the constructor; every map and action below belongs to it, so enabling or
    /// disabling it reaches all of them.
    /// </summary>
    public InputActionAsset asset { get; }

    // Camera
    private readonly InputActionMap m_Camera;
    private readonly InputAction m_Camera_ToggleAutoRotation;
    private readonly InputAction m_Camera_HoldMove;
    private readonly InputAction m_Camera_HoldRotate;
    private readonly InputAction m_Camera_HoldZoom;
    private readonly InputAction m_Camera_Move;
    private readonly InputAction m_Camera_Rotate;
    private readonly InputAction m_Camera_Zoom;

    // Interaction
    private readonly InputActionMap m_Interaction;
    private readonly InputAction m_Interaction_RightClick;
    private readonly InputAction m_Interaction_ScrollWheel;

    // Shortcuts
    private readonly InputActionMap m_Shortcuts;
    private readonly InputAction m_Shortcuts_NextRotation;
    private readonly InputAction m_Shortcuts_NextPart;
    private readonly InputAction m_Shortcuts_PreviousPart;
    private readonly InputAction m_Shortcuts_ChangeEditorState;
    private readonly InputAction m_Shortcuts_Placing;
    private readonly InputAction m_Shortcuts_Removing;
    private readonly InputAction m_Shortcuts_Selecting;
    private readonly InputAction m_Shortcuts_Playing;
    private readonly InputAction m_Shortcuts_Undo;
    private readonly InputAction m_Shortcuts_Redo;

    public InputActions()
    {
        // The asset starts empty; each map, action and binding it holds is added by the steps that
        // follow.
        asset = ScriptableObject.CreateInstance<InputActionAsset>();

        m_Camera = asset.AddActionMap("Camera");
        m_Camera_ToggleAutoRotation = Button(m_Camera, "ToggleAutoRotation", "<Keyboard>/t");
        m_Camera_HoldMove = Hold(m_Camera, "HoldMove", "<Mouse>/middleButton");
        m_Camera_HoldRotate = Hold(m_Camera, "HoldRotate", "<Keyboard>/leftAlt");
        m_Camera_HoldZoom = Hold(m_Camera, "HoldZoom", "<Keyboard>/leftCtrl");
        m_Camera_Move = Vector(m_Camera, "Move", "<Keyboard>/w", "<Keyboard>/s", "<Keyboard>/a", "<Keyboard>/d");
        m_Camera_Rotate = Vector(m_Camera, "Rotate", "<Keyboard>/upArrow", "<Keyboard>/downArrow", "<Keyboard>/leftArrow", "<Keyboard>/rightArrow");
        // Positive zooms out: the follow distance grows.
        m_Camera_Zoom = m_Camera.AddAction("Zoom", InputActionType.Value);
        // The 1DAxis composite gives -1 while Q is held, +1 while E is held, and 0 when neither or
        // both are down.
        m_Camera_Zoom.AddCompositeBinding("1DAxis").With("Negative", "<Keyboard>/q").With("Positive", "<Keyboard>/e");

        m_Interaction = asset.AddActionMap("Interaction");
        m_Interaction_RightClick = Button(m_Interaction, "RightClick", "<Mouse>/rightButton");
        m_Interaction_ScrollWheel = m_Interaction.AddAction("ScrollWheel", InputActionType.Value);
        // The processor is looked up by the name WindowsScrollFix, so one must be registered under
        // that name for this binding to use it; the action's value is the scroll delta after that
        // processor has run.
        m_Interaction_ScrollWheel.AddBinding("<Mouse>/scroll").WithProcessor("WindowsScrollFix");

        m_Shortcuts = asset.AddActionMap("Shortcuts");
        m_Shortcuts_NextRotation = Button(m_Shortcuts, "NextRotation", "<Keyboard>/r");
        m_Shortcuts_NextPart = Button(m_Shortcuts, "NextPart", "<Keyboard>/n");
        m_Shortcuts_PreviousPart = Button(m_Shortcuts, "PreviousPart", "<Keyboard>/b");
        m_Shortcuts_ChangeEditorState = Button(m_Shortcuts, "ChangeEditorState", "<Keyboard>/tab");
        m_Shortcuts_Placing = Button(m_Shortcuts, "Placing", "<Keyboard>/1");
        m_Shortcuts_Removing = Button(m_Shortcuts, "Removing", "<Keyboard>/2");
        m_Shortcuts_Selecting = Button(m_Shortcuts, "Selecting", "<Keyboard>/3");
        m_Shortcuts_Playing = Button(m_Shortcuts, "Playing", "<Keyboard>/4");
        m_Shortcuts_Undo = Button(m_Shortcuts, "Undo", "<Keyboard>/z");
        m_Shortcuts_Redo = Button(m_Shortcuts, "Redo", "<Keyboard>/y");
    }

    /// <summary>
    /// A Button action with a single direct binding, so it performs when that key or mouse button
    /// is pressed and reacts to no other control.
    /// </summary>
    private static InputAction Button(InputActionMap map, string name, string binding)
    {
        InputAction action = map.AddAction(name, InputActionType.Button);
        action.AddBinding(binding);
        return action;
    }

    // A hold reads the pointer position while its button is down.
    private static InputAction Hold(InputActionMap map, string name, string button)
    {
        InputAction action = map.AddAction(name, InputActionType.Value);
        // As a Value action it reports each new pointer position while the modifier stays down;
        // for example, holding Left Alt and moving the mouse gives a stream of screen positions
        // for HoldRotate, and releasing Left Alt stops them.
        action.AddCompositeBinding("OneModifier").With("Modifier", button).With("Binding", "<Pointer>/position");
        return action;
    }

    private static InputAction Vector(InputActionMap map, string name, string up, string down, string left, string right)
    {
        InputAction action = map.AddAction(name, InputActionType.Value);
        // 2DVector sums the four keys into one Vector2 and, by default, normalizes it, so W alone
        // gives (0, 1) while W with D gives about (0.707, 0.707), not (1, 1); opposite keys cancel
        // to 0 on that axis.
        action.AddCompositeBinding("2DVector").With("Up", up).With("Down", down).With("Left", left).With("Right", right);
        return action;
    }

    /// <summary>
    /// Enable turns on all three maps at once, and Disable turns them all off, whatever each map's
    /// own state was.
    /// </summary>
    public void Enable() => asset.Enable();
    public void Disable() => asset.Disable();

    public CameraActions Camera => new CameraActions(this);
    public InteractionActions Interaction => new InteractionActions(this);
    public ShortcutsActions Shortcuts => new ShortcutsActions(this);

    public struct CameraActions
    {
        private readonly InputActions m_Wrapper;
        /// <summary>
        /// The wrapper is the struct's only state; a default-constructed struct has a null wrapper
        /// and throws a NullReferenceException from every member, so get it through the matching
        /// property of InputActions.
        /// </summary>
        public CameraActions(InputActions wrapper) { m_Wrapper = wrapper; }
        public InputAction ToggleAutoRotation => m_Wrapper.m_Camera_ToggleAutoRotation;
        public InputAction HoldMove => m_Wrapper.m_Camera_HoldMove;
        public InputAction HoldRotate => m_Wrapper.m_Camera_HoldRotate;
        public InputAction HoldZoom => m_Wrapper.m_Camera_HoldZoom;
        public InputAction Move => m_Wrapper.m_Camera_Move;
        public InputAction Rotate => m_Wrapper.m_Camera_Rotate;
        public InputAction Zoom => m_Wrapper.m_Camera_Zoom;
        /// <summary>
        /// Switches only the Camera map and leaves Interaction and Shortcuts as they are; a later
        /// call to the outer Disable still turns this map off too.
        /// </summary>
        public void Enable() => m_Wrapper.m_Camera.Enable();
        public void Disable() => m_Wrapper.m_Camera.Disable();
    }

    public struct InteractionActions
    {
        private readonly InputActions m_Wrapper;
        public InteractionActions(InputActions wrapper) { m_Wrapper = wrapper; }
        public InputAction RightClick => m_Wrapper.m_Interaction_RightClick;
        public InputAction ScrollWheel => m_Wrapper.m_Interaction_ScrollWheel;
        public void Enable() => m_Wrapper.m_Interaction.Enable();
        public void Disable() => m_Wrapper.m_Interaction.Disable();
    }

    public struct ShortcutsActions
    {
        private readonly InputActions m_Wrapper;
        public ShortcutsActions(InputActions wrapper) { m_Wrapper = wrapper; }
        public InputAction NextRotation => m_Wrapper.m_Shortcuts_NextRotation;
        public InputAction NextPart => m_Wrapper.m_Shortcuts_NextPart;
        public InputAction PreviousPart => m_Wrapper.m_Shortcuts_PreviousPart;
        public InputAction ChangeEditorState => m_Wrapper.m_Shortcuts_ChangeEditorState;
        public InputAction Placing => m_Wrapper.m_Shortcuts_Placing;
        public InputAction Removing => m_Wrapper.m_Shortcuts_Removing;
        public InputAction Selecting => m_Wrapper.m_Shortcuts_Selecting;
        public InputAction Playing => m_Wrapper.m_Shortcuts_Playing;
        public InputAction Undo => m_Wrapper.m_Shortcuts_Undo;
        public InputAction Redo => m_Wrapper.m_Shortcuts_Redo;
        public void Enable() => m_Wrapper.m_Shortcuts.Enable();
        public void Disable() => m_Wrapper.m_Shortcuts.Disable();
    }
}
