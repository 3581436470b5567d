/*
 * Binds the seed controls to the generator values in both directions. UI requests set the seed and
 * the use-seed flag, and changes to those values update the UI.
 */
using AltaVex.Generator;

namespace AltaVex
{
    public class SeedPresenter
    {
        private SeedUI seedUI;
        private GeneratorValues generatorValues;

        public SeedPresenter(SeedUI seedUI, GeneratorValues generatorValues)
        {
            this.seedUI = seedUI;
            this.generatorValues = generatorValues;

            seedUI.UseSeedValueRequest += HandleUseSeedChangedValueRequest;
            seedUI.SeedChangedValueRequest += HandleSeedChangedValueRequest;

            generatorValues.SeedChanged += HandleSeedChanged;
            generatorValues.UseSeedChanged += HandleUseSeedChanged;
        }

        private void HandleUseSeedChanged(object sender, bool e)
        {
            // Updates the UI from generator events, so a UI request takes effect on screen only
            // after the generator raises its change.
            seedUI.UseSeed = e;
        }

        private void HandleSeedChanged(object sender, int e)
        {
            seedUI.Seed = e;
        }

        private void HandleSeedChangedValueRequest(object sender, int e)
        {
            generatorValues.Seed = e;
        }

        private void HandleUseSeedChangedValueRequest(object sender, bool e)
        {
            generatorValues.UseSeed = e;

        }
    }
}
