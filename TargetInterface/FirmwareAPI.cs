using System;
using System.Collections.Generic;
using Utilities;
using SequenceSpec;
using Utilities.Feedback;
using Utilities.JSONParser;
using Technique.Common;

namespace TargetInterface
{
    public class FirmwareAPI : PropertyChangeNotifierBase
	{
		//-------------------------------------------
		//  C O N S T R U C T O R S
		//-------------------------------------------
		public FirmwareAPI()
        {
            this.jsonParser = new JSONParserEngine();

            // API state variables.
			this.FeedbackMessage = String.Empty;
		}
		
		//-------------------------------------------
		//  P R O P E R T I E S
		//-------------------------------------------
		public string FeedbackMessage { get; set; }
		public SequenceSpec.SequenceSpec CurrentSequenceSpec { get; set; }

		public int EdaSamplePeriodMS
		{
			get { return 250; }
		}

		public Feedback FeedbackOfActions
		{
			set
			{
				feedbackOfActions = value;
				this.RaisePropertyChanged( "FeedbackOfActions" );
			}
			get { return feedbackOfActions; }
		}


		//-------------------------------------------
		//  M E T H O D S
		//-------------------------------------------
		public List<float> RawDataExtractFloats( List<long> results )
        {
            int i;
            List<float> buffer = new List<float>();

            // Convert the raw results into floats.
            for ( i = 0; i < results.Count; i++ )
            {
                buffer.Add( BitConverter.ToSingle( BitConverter.GetBytes( results[ i ] ), 0 ) );
            }

            return buffer;
        }

        public MeasurementTechnique GetTechniqueAtIndex( SequenceSpec.SequenceSpec sequenceSpec, int index = 0 )
        {
            MeasurementTechnique technique = MeasurementTechnique.OpenCircuitPotential;  // OCP is the default behavior of the DPP.

            if ( sequenceSpec != null )
            {
                // Grab the desired experiment's name.
                String derivedExperimentName = sequenceSpec.SequenceSteps[index].StepName.Replace( " ", String.Empty );

                // Are we dealing with an alias? Fix it!
                if ( derivedExperimentName.Contains( "Volt." ) )
                {
                    derivedExperimentName = derivedExperimentName.Replace( "Volt.", "Voltammetry" );
                }

                // Only attempt a conversion IF the test plan was specified in a way that permits it.
                if ( !Enum.TryParse<MeasurementTechnique>( derivedExperimentName, true, out technique ) )
                {
                    // Use the default technique is one has not been set up yet, to offer an experiment.
                }
            }
            else
            {
				FeedbackOfActions = new Feedback()
				{
					FeedbackType = FeedBackType.WARN,
					FeedbackMessage = "No sequence was available."

				};
            }

            return ( technique );
        }

        //-------------------------------------------
        //  E N U M E R A T I O N S
        //-------------------------------------------
        public enum EDA
        {
            NUM_VOLTAGE_MEASUREMENTS = 0x8,
            NUM_DISCARDED_VOLTAGE_MEASUREMENTS = 0x4
        }

        public enum MiscResultPacketByteOffset
        {
            RESULTS_REMAINING = 0,
            MEASUREMENT_SEQUENCE_RUNNING = 4,
            NUM_RESULTS_EXPECTED = 8,
            SAMPLE_PERIOD = 20,
            RESULTS_WINDOW_SIZE = 24,
            LAST_OFFSET = 28
        }

        //-------------------------------------------
        //  F I E L D S
        //-------------------------------------------
        private JSONParserEngine jsonParser;
		private Feedback feedbackOfActions;
	}
}
