/*
 * Combines a list of raw values into a list of longs, joining each pair of neighboring items into
 * one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Technique.Common;
using Utilities.JSONParser;
using Utilities;
using Utilities.Feedback;

namespace TargetInterface
{
    public class FirmwareResults
    {
        // Constructor
        public FirmwareResults( List<long> firmwarecircularbufferresults, Boolean initialblock )
        {
            int i = 0;

            // With an empty list nothing runs and Fifoelements stays null rather than empty.
            if (i < firmwarecircularbufferresults.Count)
            {
                ProcessCircularBufferElements( firmwarecircularbufferresults, i );
            }
        }

        // Accessor
        public List< long > Fifoelements
        {
            get { return fifoelements; }
        }

        public void ProcessCircularBufferElements( List<long> firmwarecircularbufferresults, int bufferoffset )
        {
            int i;
            int num_elements_remaining = firmwarecircularbufferresults.Count;

            // Reinstantiate the element set.
            fifoelements = new List<long>();

            // The list is already reset above, so after this throw Fifoelements is empty and
            // earlier results are lost.
            if( bufferoffset >= num_elements_remaining )
	        {
                throw new ArgumentException( String.Format( "{0} is not a valid offset.", "bufferoffset" ), "bufferoffset" );
	        }

	        num_elements_remaining -= bufferoffset;

            for ( i = 0; i + 1 < num_elements_remaining; i +=  2 )
            {
                // Item i is the low part and item i+1 is shifted left 16 and added; e.g. 0x1234
                // and 0x5 give 0x51234. An odd leftover item is dropped.
                fifoelements.Add( ( firmwarecircularbufferresults[ i + bufferoffset ] ) + ( firmwarecircularbufferresults[ i + bufferoffset + 1 ] << 16 ) );
            }
        }

        //-----------------------------------
        //  F I E L D S
        //-----------------------------------
        private List< long > fifoelements;
    }
}
