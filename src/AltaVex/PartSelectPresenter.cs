/*
 * Connects the part picker to the selection manager. Keyboard next/previous input and UI requests
 * both set the selected part. Parts-set changes rebuild the option list with per-part remaining
 * counts from the selected grid. Each placement or removal refreshes the count of that one part.
 */
using System.Collections.Generic;
using AltaVex.Parts;
using AltaVex.PartsSets;
using AltaVex.UI;
using AltaVex.Utility;
using UnityEngine;

namespace AltaVex
{
    public class PartSelectPresenter
    {
        private PartSelectUI partSelectUI;
        private SelectionManager selectionManager;
        private InputManager inputManager;
        public PartSelectPresenter(PartSelectUI partUI, SelectionManager selectionManager)
        {
            this.partSelectUI = partUI;
            this.selectionManager = selectionManager;
            inputManager = InputManager.Instance;

            partUI.SetValueRequest += HandleSetValueRequest;

            selectionManager.PartsSetChanged += HandlePartsSetChanged;
            selectionManager.PartChanged += HandlePartChanged;
            selectionManager.LogicPartPlaced += HandleLogicPartCountChanged;
            selectionManager.LogicPartRemoved += HandleLogicPartCountChanged;

            inputManager.OnNextPart += HandleNextPart;
            inputManager.OnPreviousPart += HandlePreviousPart;
        }

        private void HandleNextPart(object sender, System.EventArgs e)
        {
            if (selectionManager.PartsSet == null)
            {
                return;
            }
            var parts = selectionManager.PartsSet.Parts;
            var currentPart = selectionManager.Part;
            if (currentPart != null)
            {
                // Wraps from last to first: with three parts, index 2 becomes 0. A current part
                // missing from the set gives -1, which becomes 0, the first part.
                var currentIndex = parts.IndexOf(currentPart);

                currentIndex = currentIndex == parts.Count - 1 ? 0 : currentIndex + 1;

                selectionManager.Part = parts[currentIndex];
            }
            else
            {
                // With no current part, next starts at the first part of the set.
                selectionManager.Part = parts[0];
            }

        }

        private void HandlePreviousPart(object sender, System.EventArgs e)
        {
            if (selectionManager.PartsSet == null)
            {
                return;
            }
            var parts = selectionManager.PartsSet.Parts;
            var currentPart = selectionManager.Part;
            if (currentPart != null)
            {
                var currentIndex = parts.IndexOf(currentPart);

                // Wraps from first to last; a current part not in the set gives -1, which also
                // moves to the last part.
                currentIndex = currentIndex <= 0 ? parts.Count - 1 : currentIndex - 1;

                selectionManager.Part = parts[currentIndex];
            }
            else
            {
                // With no current part, previous starts at the last part of the set.
                selectionManager.Part = parts[parts.Count - 1];
            }
        }

        private void HandlePartChanged(object sender, PartSO e)
        {
            partSelectUI.UpdateSelectedOption(e);
        }

        private void HandlePartsSetChanged(object sender, PartsSet e)
        {
            var counts = new List<Count>();

            foreach (var part in e.Parts)
            {
                // Counts come from SelectedGrid, so a grid must be selected when the parts set
                // changes.
                counts.Add(selectionManager.SelectedGrid.RemainingCount(part));
            }

            partSelectUI.UpdateOptions(e.Parts, counts);
        }

        private void HandleSetValueRequest(object o, PartSO part)
        {
            selectionManager.Part = part;
        }

        private void HandleLogicPartCountChanged(object sender, Logic.LogicPart e)
        {
            var part = e.Part;

            // Only the changed part's option is refreshed, not the whole list.
            var count = selectionManager.SelectedGrid.RemainingCount(part);

            partSelectUI.UpdateCount(part, count);
        }
    }
}
