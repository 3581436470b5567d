/*
 * Connects the rotation picker and the next-rotation input to the selection manager, and mirrors
 * rotation changes back into the UI.
 */
using System;
using AltaVex.UI;
using UnityEngine;

namespace AltaVex
{
    public class RotationPresenter
    {
        private RotationUI rotationUI;
        private SelectionManager selectionManager;
        private InputManager inputManager;

        public RotationPresenter(RotationUI rotationUI, SelectionManager selectionManager)
        {
            this.rotationUI = rotationUI;
            this.selectionManager = selectionManager;
            inputManager = InputManager.Instance;

            rotationUI.SetValueRequest += HandleSetValueRequest;
            selectionManager.RotationChanged += HandleRotationChanged;
            inputManager.OnNextRotation += HandleNextRotation;
        }

        private void HandleNextRotation(object sender, EventArgs e)
        {
            // Steps to whatever RotationMethods.NextRotation returns for the current rotation.
            selectionManager.Rotation = RotationMethods.NextRotation(selectionManager.Rotation);
        }

        private void HandleSetValueRequest(object o, Rotation rotation)
        {
            selectionManager.Rotation = rotation;
        }

        private void HandleRotationChanged(object sender, Rotation e)
        {
            // Reads the rotation from the selection manager rather than the event argument; both
            // come from the same change.
            rotationUI.UpdateSelectedOption(selectionManager.Rotation);
        }
    }
}
