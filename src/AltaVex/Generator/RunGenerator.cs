/*
 * Holds what a run generation needs: the target grid, a random source and the allowed run length
 * range, all fixed at construction.
 */
using AltaVex.Connectors;
using AltaVex.CounterConnectors;
using AltaVex.Logic;
using System;
using Random = System.Random;

namespace AltaVex.Generator
{
    public class RunGenerator
    {
        private LogicGrid grid;
        private Random random;

        private int minRunLength;
        private int maxRunLength;

        /// <summary>
        /// The random source is passed in, so the caller decides whether it is seeded.
        /// </summary>
        public RunGenerator(LogicGrid grid, Random random, int minRunLength, int maxRunLength)
        {
            this.grid = grid;
            this.random = random;

            this.minRunLength = minRunLength;
            this.maxRunLength = maxRunLength;
        }
    }
}
