/*
 * Entry point for generating content into a logic grid; it holds the generation settings. Generate
 * currently prepares the grid by removing every part that is not a floor part, leaving floor parts
 * in place.
 */
using AltaVex.Logic;
using AltaVex.Parts;
using System;
using System.Collections.Generic;
using UnityEngine;
using Color = AltaVex.Color.ColorSO;
using Random = System.Random;

namespace AltaVex.Generator
{
    public class GeneratorManager
    {
        private GeneratorValues generatorValues;

        public GeneratorManager()
        {
            generatorValues = new GeneratorValues();
        }

        public GeneratorValues GeneratorValues => generatorValues;

        private void InitializeGrid(LogicGrid grid)
        {
            // Parts are copied into a separate list first because TryRemovePart removes them from
            // the set that grid.Parts returns, and changing a HashSet while enumerating it throws.
            List<LogicPart> parts = new List<LogicPart>();
            foreach (LogicPart part in grid.Parts)
            {
                if(!part.Part.IsFloorPart)
                {
                    parts.Add(part);
                }
            }

            foreach(LogicPart part in parts)
            {
                grid.TryRemovePart(part);
            }
        }

        public void Generate(LogicGrid grid, bool visualise)
        {
            InitializeGrid(grid);
        }
    }
}
