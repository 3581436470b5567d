/*
 * Holds a list of run intervals; nothing else reads or changes it here.
 */
using System.Collections.Generic;
using AltaVex.Run;

namespace AltaVex
{
    public class RunManager
    {
        List<RunInterval> runIntervals = new List<RunInterval>();

    }
}
