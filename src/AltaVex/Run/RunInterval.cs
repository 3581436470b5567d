/*
 * Holds the two end parts of a run and classifies the run by how many of them are end parts.
 */
using AltaVex.Logic;
using System.Collections.Generic;

namespace AltaVex.Run
{
    public class RunInterval
    {
        private LogicPart endpointA;
        private LogicPart endpointB;

        public LogicPart EndpointA
        {
            get
            {
                return endpointA;
            }
        }

        public LogicPart EndpointB
        {
            get
            {
                return endpointB;
            }
        }

        public RunInterval(LogicPart endpointA, LogicPart endpointB)
        {
            this.endpointA = endpointA;
            this.endpointB = endpointB;
        }

        /// <summary>
        /// Both endpoints must be different parts and both must be end parts; a single part at both
        /// ends is never closed.
        /// </summary>
        public bool IsClosed 
        { 
            get
            {
                return
                    endpointA != endpointB
                    && endpointA.Part.IsEndPart
                    && endpointB.Part.IsEndPart;
            }
        }

        /// <summary>
        /// Exclusive or: true when exactly one endpoint is an end part, so the same part at both
        /// ends is always false.
        /// </summary>
        public bool IsSemiClosed
        {
            get
            {
                return endpointA.Part.IsEndPart ^ endpointB.Part.IsEndPart;
            }
        }

        public bool IsOpened
        {
            get
            {
                return !endpointA.Part.IsEndPart
                    && !endpointB.Part.IsEndPart;
            }
        }

        /// <summary>
        /// Collects each endpoint whose part is an end part, A before B; returns an empty list when
        /// neither is.
        /// </summary>
        public List<LogicPart> GetOpenedEnds()
        {
            List<LogicPart> opened = new List<LogicPart>();
            if(endpointA.Part.IsEndPart)
            {
                opened.Add(EndpointA);
            }
            if(endpointB.Part.IsEndPart)
            {
                opened.Add(EndpointB);
            }
            return opened;
        }
    }
}
