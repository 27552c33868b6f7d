using System;
using System.Collections.Generic;
using Technique.Common;

namespace Technique.CyclicVoltammetry
{
    public class CyclicVoltammetryMeasurementOptions : MeasurementOptions
    {
        // Hardware settings
        public uint LpTiaRl { get; set; }

        public int Channel { get; set; }

        public float InitialPotentialmV { get; set; }

        public float FinalPotentialmV { get; set; }

        public float StepPotentialmV { get; set; }

        public float ScanRatemVs { get; set; }

        public int CycleCount { get; set; }

        public float QuietTimes { get; set; }

        public float MaxCurrentmA { get; set; }

        public int CurrentRange { get; set; }

        public float Equilibration { get; set; }
        
        public float RcalVal { get; set; }

        public float VzeroStart { get; set; }

        public float VzeroPeak { get; set; }

        public uint AdcPgaGain { get; set; }

        public float ADCRefVolt { get; set; }

        private TechniqueVariant variant;  // AD5940Basic or MeasureWare

        /// <summary>
        /// Constructor for CV Measurement Options - initialise values based on the handler's variant
        /// </summary>
        public CyclicVoltammetryMeasurementOptions(TechniqueVariant variant) : base(MeasurementTechnique.CyclicVoltammetry)
        {
            this.variant = variant;

            // Initialise parameters depending on the variant - MeasureWare or AD5940Basic
            if (variant == TechniqueVariant.MeasureWare)
            {
                // Add parameters to calculate data size (MeasureWare variant)
                _size += BitConverter.GetBytes(Channel).Length;
                _size += BitConverter.GetBytes(InitialPotentialmV).Length;
                _size += BitConverter.GetBytes(FinalPotentialmV).Length;
                _size += BitConverter.GetBytes(StepPotentialmV).Length;
                _size += BitConverter.GetBytes(ScanRatemVs).Length;
                _size += BitConverter.GetBytes(CurrentRange).Length;
                _size += BitConverter.GetBytes(Equilibration).Length;

                //Default values of the graph initialisation
                Channel = 0;
                InitialPotentialmV = -1000f;
                FinalPotentialmV = 1000f;
                StepPotentialmV = 2.148f;
                ScanRatemVs = 66.667f;
                CurrentRange = 1;
                Equilibration = 0.5f;
            }
            else
            {
                // Add parameters to calculate data size  (AD5940Basic variant)
                _size += BitConverter.GetBytes(InitialPotentialmV).Length;
                _size += BitConverter.GetBytes(FinalPotentialmV).Length;
                _size += BitConverter.GetBytes(StepPotentialmV).Length;
                _size += BitConverter.GetBytes(ScanRatemVs).Length;
                _size += BitConverter.GetBytes(CycleCount).Length;
                _size += BitConverter.GetBytes(QuietTimes).Length;
                _size += BitConverter.GetBytes(MaxCurrentmA).Length;
                _size += BitConverter.GetBytes(RcalVal).Length;
                _size += BitConverter.GetBytes(VzeroStart).Length;
                _size += BitConverter.GetBytes(VzeroPeak).Length;
                _size += BitConverter.GetBytes(AdcPgaGain).Length;
                _size += BitConverter.GetBytes(ADCRefVolt).Length;
                _size += BitConverter.GetBytes(LpTiaRl).Length;


                // Set default Measurement Options
                InitialPotentialmV = -1000;                              // Start point -1V
                FinalPotentialmV = 1000;                                // End point 1V

                StepPotentialmV = 2.148F;       // Voltage of each step (1 LSB)
                ScanRatemVs = 66.667F;       // rate of change

                CycleCount = -1;
                QuietTimes = 0.001F;                     // Quite time before experience
                MaxCurrentmA = 9;                     // MAX current 9mA range
                RcalVal = 200F;                     // Calibration resistor value
                VzeroStart = 1300;                     // That is 1300mV
                VzeroPeak = 1300;                     // That is 1300mV
                AdcPgaGain = 0;                        // No Gain adjust
                ADCRefVolt = 1820F;                     // Which is the value Vref/2 = 1.82V
                LpTiaRl = 4;
            }
        }

        public override List<byte> Encode()
        {
            //Prepare list of bytes representing measurement options
            List<byte> data = base.Encode();
            
            // Depending on the variant, encode the data accordingly into the list of bytes
            if(variant == TechniqueVariant.MeasureWare)
            {
                // Encode measurement data in list of bytes(MeasureWare variant)
                data.AddRange(BitConverter.GetBytes(Channel));
                data.AddRange(BitConverter.GetBytes(InitialPotentialmV));
                data.AddRange(BitConverter.GetBytes(FinalPotentialmV));
                data.AddRange(BitConverter.GetBytes(StepPotentialmV));
                data.AddRange(BitConverter.GetBytes(ScanRatemVs));
                data.AddRange(BitConverter.GetBytes(Equilibration));
                data.AddRange(BitConverter.GetBytes(CurrentRange));
            }
            else
            {
                // Encode measurement data in list of bytes (AD5940Basic variant)
                data.AddRange(BitConverter.GetBytes(InitialPotentialmV));
                data.AddRange(BitConverter.GetBytes(FinalPotentialmV));
                data.AddRange(BitConverter.GetBytes(StepPotentialmV));
                data.AddRange(BitConverter.GetBytes(ScanRatemVs));
                data.AddRange(BitConverter.GetBytes(CycleCount));
                data.AddRange(BitConverter.GetBytes(QuietTimes));
                data.AddRange(BitConverter.GetBytes(MaxCurrentmA));
                data.AddRange(BitConverter.GetBytes(RcalVal));
                data.AddRange(BitConverter.GetBytes(VzeroStart));
                data.AddRange(BitConverter.GetBytes(VzeroPeak));
                data.AddRange(BitConverter.GetBytes(AdcPgaGain));
                data.AddRange(BitConverter.GetBytes(ADCRefVolt));
                data.AddRange(BitConverter.GetBytes(LpTiaRl));
            }

            return data;
        }
    }
}
