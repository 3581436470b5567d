/*
 * Turns input actions into events and game-state changes for the rest of the game, and exposes one
 * instance through Instance. Awake builds the InputActions object and points the UI input module
 * at its asset; Start then enables it and wires every action to a handler or lambda. Each frame,
 * Update tracks whether the pointer is over UI and turns the camera and shortcut maps off while a
 * UI element is selected. Camera holds are reference counted: while any hold is active the
 * interaction map stays disabled, and hold handlers report movement as the difference from where
 * the hold began.
 */
using System;
using AltaVex;
using AltaVex.Commands;
using AltaVex.GameStates;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem.Utilities;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no check, so the last InputManager to wake is the one other code reaches.
    /// </summary>
    public static InputManager Instance { get; private set; }

    // Interface Events
    public event EventHandler<bool> OnHoldChanged;
    public event EventHandler OnHoldMoveStarted;
    public event EventHandler OnHoldRotateStarted;
    public event EventHandler OnHoldZoomStarted;
    public event EventHandler<Vector2> OnHoldMoveChanged;
    public event EventHandler<Vector2> OnHoldRotateChanged;
    public event EventHandler<float> OnHoldZoomChanged;
    public event EventHandler OnToggleAutoRotation;
    public event EventHandler OnNextRotation;
    public event EventHandler OnNextPart;
    public event EventHandler OnPreviousPart;

    // Store User Inputs in Variables
    private InputActions inputActions;
    /// <summary>
    /// The same two command instances are reused on every Undo and Redo key press.
    /// </summary>
    private Command undoCommand = new UndoCommand();
    private Command redoCommand = new RedoCommand();

    // Handle UI interactions
    [SerializeField] private InputSystemUIInputModule inputModuleUI;
    private bool isPointerOverUI;
    public bool IsPointerOverUI
    {
        get { return isPointerOverUI; }
        // The event fires only when the value changes, so setting it every frame from
        // HandleUIHover raises it once per transition.
        set
        {
            if (isPointerOverUI != value)
            {
                isPointerOverUI = value;
                PointerOverUIChanged?.Invoke(this, isPointerOverUI);
            }
        }
    }
    public event EventHandler<bool> PointerOverUIChanged;

    /// <summary>
    /// Counts the holds currently active. Overlapping holds each add one, so holding ends only when
    /// every one of them has been canceled.
    /// </summary>
    private int holdingCount;
    public bool IsHolding
    {
        get { return holdingCount > 0; }
    }
    // This field is used to know which hold was performed, it is cleared when the hold is cancelled
    private InputAction holdingAction;
    private Vector2 startHoldPosition;

    private void Awake()
    {
        Instance = this;

        // Init Input Actions
        inputActions = new InputActions();
        // Done in Awake, before Start enables the maps, so the UI module works from the same asset
        // that this class enables and disables.
        inputModuleUI.actionsAsset = inputActions.asset;
    }

    private void Start()
    {
        // Enable the Input Action
        inputActions.Enable();

        // Couple the events to their actions | CAMERA
        // Normal Inputs
        inputActions.Camera.ToggleAutoRotation.started += (_) => OnToggleAutoRotation?.Invoke(this, EventArgs.Empty);

        // Holds
        inputActions.Camera.HoldMove.started += HandleHoldStarted;
        inputActions.Camera.HoldRotate.started += HandleHoldStarted;
        inputActions.Camera.HoldZoom.started += HandleHoldStarted;

        inputActions.Camera.HoldMove.performed += HandleHoldPerformed;
        inputActions.Camera.HoldRotate.performed += HandleHoldPerformed;
        inputActions.Camera.HoldZoom.performed += HandleHoldPerformed;

        inputActions.Camera.HoldMove.canceled += HandleHoldCanceled;
        inputActions.Camera.HoldRotate.canceled += HandleHoldCanceled;
        inputActions.Camera.HoldZoom.canceled += HandleHoldCanceled;

        // Couple the events to their actions | INTERACTION
        inputActions.Interaction.RightClick.performed += HandleRightClickPerformed;
        inputActions.Interaction.ScrollWheel.performed += HandleScrollWheelPerformed;

        // Couple the events to their actions | KEYBOARD SHORTCUTS
        inputActions.Shortcuts.NextRotation.started += (_) => OnNextRotation?.Invoke(this, EventArgs.Empty);
        inputActions.Shortcuts.NextPart.started += (_) => OnNextPart?.Invoke(this, EventArgs.Empty);
        inputActions.Shortcuts.PreviousPart.started += (_) => OnPreviousPart?.Invoke(this, EventArgs.Empty);
        inputActions.Shortcuts.ChangeEditorState.started += HandleChangeEditorStateStarted;
        // These set the game state directly, whatever the current state is.
        inputActions.Shortcuts.Placing.started += (_) => GameManager.Instance.GameStateManager.CurrentState = GameState.Placing;
        inputActions.Shortcuts.Removing.started += (_) => GameManager.Instance.GameStateManager.CurrentState = GameState.Removing;
        inputActions.Shortcuts.Selecting.started += (_) => GameManager.Instance.GameStateManager.CurrentState = GameState.Selecting;
        inputActions.Shortcuts.Playing.started += (_) => GameManager.Instance.GameStateManager.CurrentState = GameState.Playing;
        inputActions.Shortcuts.Undo.started += (_) => CommandInvoker.Instance.Execute(undoCommand);
        inputActions.Shortcuts.Redo.started += (_) => CommandInvoker.Instance.Execute(redoCommand);
    }

    // When scrolling on a touchpad on Windows it does a value of 120 instead of 1 like a mouse,
    // so a processor sets the value the same in all platforms

    // Input Listeners
    private void HandleScrollWheelPerformed(InputAction.CallbackContext context)
    {
        // Positive y moves to the next part and negative y to the previous one; zero raises
        // nothing.
        float scrollDirection = context.ReadValue<Vector2>().y;
        if (scrollDirection > 0)
        {
            OnNextPart?.Invoke(this, EventArgs.Empty);
        }
        else if (scrollDirection < 0)
        {
            OnPreviousPart?.Invoke(this, EventArgs.Empty);
        }
    }

    private void HandleChangeEditorStateStarted(InputAction.CallbackContext context)
    {
        GameStateManager gameStateManager = GameManager.Instance.GameStateManager;
        // Toggles only between Placing and Removing; any other state is left as it is.
        if (gameStateManager.IsCurrentState(GameState.Placing))
        {
            gameStateManager.CurrentState = GameState.Removing;
        }
        else if (gameStateManager.IsCurrentState(GameState.Removing))
        {
            gameStateManager.CurrentState = GameState.Placing;
        }
    }

    private void HandleRightClickPerformed(InputAction.CallbackContext context)
    {
        // Raises the rotation only when the control reads as pressed at the time of the callback.
        if (context.control.IsPressed(0)) OnNextRotation?.Invoke(this, EventArgs.Empty);
    }

    private void Update()
    {
        HandleUIHover();
        HandleInputWhenSelected();
    }

    private void StartHold()
    {
        // Only the first active hold raises OnHoldChanged(true) and disables the interaction map,
        // so right-click and scroll do not fire while the camera is being dragged.
        if (!IsHolding)
        {
            holdingCount++;
            OnHoldChanged?.Invoke(this, true);
            inputActions.Interaction.Disable();
        }
        else holdingCount++;
    }

    private void CancelHold()
    {
        holdingCount -= 1;
        // When the last hold ends, the event fires with false and the interaction map is enabled
        // again.
        if (!IsHolding)
        {
            OnHoldChanged?.Invoke(this, false);
            inputActions.Interaction.Enable();
        }
    }

    // Handling when the Pointer is over the UI
    private void HandleUIHover()
    {
        // A hit for pointer 0 with a non-null object and a world position of exactly zero counts
        // as UI. No hit, or a hit with any other world position, counts as not over UI.
        if (inputModuleUI.GetLastRaycastResult(0).worldPosition == Vector3.zero && inputModuleUI.GetLastRaycastResult(0).gameObject != null)
        {
            IsPointerOverUI = true;
        }
        else
        {
            IsPointerOverUI = false;
        }
    }

    // Handling when the user is selecting an UI
    private void HandleInputWhenSelected()
    {
        // Runs every frame, so the camera and shortcut maps come back on the first frame in which
        // nothing is selected. The interaction map is left to the hold logic.
        if (EventSystem.current.currentSelectedGameObject != null)
        {
            inputActions.Camera.Disable();
            inputActions.Shortcuts.Disable();
        }
        else
        {
            inputActions.Camera.Enable();
            inputActions.Shortcuts.Enable();
        }
    }

    // When any hold starts, disable the interaction actions
    private void HandleHoldStarted(InputAction.CallbackContext context)
    {
        // StartHold runs first, so the hold count and the interaction map are updated before any
        // start event is raised.
        StartHold();

        holdingAction = context.action;
        startHoldPosition = context.ReadValue<Vector2>();

        if (holdingAction == inputActions.Camera.HoldMove)
        {
            OnHoldMoveStarted?.Invoke(this, EventArgs.Empty);
        }
        else if (holdingAction == inputActions.Camera.HoldRotate)
        {
            OnHoldRotateStarted?.Invoke(this, EventArgs.Empty);
        }
        else if (holdingAction == inputActions.Camera.HoldZoom)
        {
            OnHoldZoomStarted?.Invoke(this, EventArgs.Empty);
        }
    }

    // When any hold performs, it raises its event
    private void HandleHoldPerformed(InputAction.CallbackContext context)
    {
        // Start minus current: a hold that started at (100,50) and is now at (90,70) gives
        // (10,-20), and zoom would receive -20.
        Vector2 holdDifference = startHoldPosition - context.ReadValue<Vector2>();

        if (holdingAction == inputActions.Camera.HoldMove)
        {
            OnHoldMoveChanged?.Invoke(this, holdDifference);
        }
        else if (holdingAction == inputActions.Camera.HoldRotate)
        {
            OnHoldRotateChanged?.Invoke(this, holdDifference);
        }
        else if (holdingAction == inputActions.Camera.HoldZoom)
        {
            // Zoom only uses Y Axis
            OnHoldZoomChanged?.Invoke(this, holdDifference.y);
        }
    }

    private void HandleHoldCanceled(InputAction.CallbackContext context)
    {
        holdingAction = null;
        CancelHold();
    }

    // Get Methods
    public Vector2 MovementInput
    {
        get { return inputActions.Camera.Move.ReadValue<Vector2>(); }
    }

    public Vector2 RotationInput
    {
        get { return inputActions.Camera.Rotate.ReadValue<Vector2>(); }
    }

    public float ZoomInput
    {
        get
        {
            return inputActions.Camera.Zoom.ReadValue<float>();
        }
    }
}
