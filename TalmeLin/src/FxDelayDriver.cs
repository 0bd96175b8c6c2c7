/*
 * Maps named delay-effect parameters onto FxDriver objects that share one module ID and carry
 * fixed parameter IDs, and sends each change through UpdateSmFx. SetModuleID must run first
 * because it creates every driver; until then each field is null and any setter or getter throws
 * NullReferenceException. Single-parameter setters store the value and then update. The seven left
 * and seven right sum gains also have a save mode that sends a value without keeping it.
 * Index-based wrappers pick a tap or filter by number and fall back to the first one on any
 * unknown index.
 */
using System;
using Galritra.Objects;

namespace TalmeLin
{
    class FxDelayDriver
    {
        /// <summary>
        /// The five delay lengths, T0 to T4, take parameter IDs 100 to 104.
        /// </summary>
        private FxDriver T0_Len_Parameter;
        private FxDriver T1_Len_Parameter;
        private FxDriver T2_Len_Parameter;
        private FxDriver T3_Len_Parameter;
        private FxDriver T4_Len_Parameter;
        /// <summary>
        /// The four LP coefficients take parameter IDs 105 to 108.
        /// </summary>
        private FxDriver LP1_Coeff_Parameter;
        private FxDriver LP2_Coeff_Parameter;
        private FxDriver LP3_Coeff_Parameter;
        private FxDriver LP4_Coeff_Parameter;
        /// <summary>
        /// The left sums L1 to L7 take IDs 119 to 125 and the right sums R1 to R7 take IDs 126 to
        /// 132. A left and a right sum with the same number therefore differ by 7: L1 is 119 and R1
        /// is 126.
        /// </summary>
        private FxDriver L1_Gain_Sum_Parameter;
        private FxDriver R1_Gain_Sum_Parameter;
        private FxDriver L2_Gain_Sum_Parameter;
        private FxDriver R2_Gain_Sum_Parameter;
        private FxDriver L3_Gain_Sum_Parameter;
        private FxDriver R3_Gain_Sum_Parameter;
        private FxDriver L4_Gain_Sum_Parameter;
        private FxDriver R4_Gain_Sum_Parameter;
        private FxDriver L5_Gain_Sum_Parameter;
        private FxDriver R5_Gain_Sum_Parameter;
        private FxDriver L6_Gain_Sum_Parameter;
        private FxDriver R6_Gain_Sum_Parameter;
        private FxDriver L7_Gain_Sum_Parameter;
        private FxDriver R7_Gain_Sum_Parameter;
        /// <summary>
        /// The four SUM gains take IDs 115 to 118.
        /// </summary>
        private FxDriver SUM1_Gain1_Parameter;
        private FxDriver SUM1_Gain2_Parameter;
        private FxDriver SUM2_Gain1_Parameter;
        private FxDriver SUM2_Gain2_Parameter;

        /// <summary>
        /// The low-shelf frequency and gain take IDs 109 and 110, and the high-shelf frequency and
        /// gain take IDs 112 and 113.
        /// </summary>
        private FxDriver LSHS_LS_FREQ_Parameter;
        private FxDriver LSHS_LS_GAIN_Parameter;
        private FxDriver LSHS_HS_FREQ_Parameter;
        private FxDriver LSHS_HS_GAIN_Parameter;

        /// <summary>
        /// Builds nothing. Every driver field stays null until SetModuleID is called.
        /// </summary>
        public FxDelayDriver()
        {
        }
        /// <summary>
        /// Builds a new driver for each of the thirty-one parameters, all tagged with the same
        /// module id. Calling it again replaces every driver, so values stored on the earlier
        /// instances are not carried over. Only the T and LP drivers keep the FxDriver default
        /// DspGainType; the sum, SUM and shelf drivers set it to GAIN_Not_Used.
        /// </summary>
        public void SetModuleID(UInt32 id)
        {
            //sub modules
            T0_Len_Parameter = new FxDriver() { ParameterID = 100, ModuleID = id };
            T1_Len_Parameter = new FxDriver { ParameterID = 101, ModuleID = id };
            T2_Len_Parameter = new FxDriver { ParameterID = 102, ModuleID = id };
            T3_Len_Parameter = new FxDriver { ParameterID = 103, ModuleID = id };
            T4_Len_Parameter = new FxDriver { ParameterID = 104, ModuleID = id };
            LP1_Coeff_Parameter = new FxDriver { ParameterID = 105, ModuleID = id };
            LP2_Coeff_Parameter = new FxDriver { ParameterID = 106, ModuleID = id };
            LP3_Coeff_Parameter = new FxDriver { ParameterID = 107, ModuleID = id };
            LP4_Coeff_Parameter = new FxDriver { ParameterID = 108, ModuleID = id };
            // Left and right sums are created in alternating order, but their IDs come from two
            // separate runs. That is why L1 is 119, R1 is 126 and L2 is 120.
            L1_Gain_Sum_Parameter = new FxDriver { ParameterID = 119, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            R1_Gain_Sum_Parameter = new FxDriver { ParameterID = 126, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            L2_Gain_Sum_Parameter = new FxDriver { ParameterID = 120, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            R2_Gain_Sum_Parameter = new FxDriver { ParameterID = 127, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            L3_Gain_Sum_Parameter = new FxDriver { ParameterID = 121, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            R3_Gain_Sum_Parameter = new FxDriver { ParameterID = 128, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            L4_Gain_Sum_Parameter = new FxDriver { ParameterID = 122, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            R4_Gain_Sum_Parameter = new FxDriver { ParameterID = 129, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            L5_Gain_Sum_Parameter = new FxDriver { ParameterID = 123, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            R5_Gain_Sum_Parameter = new FxDriver { ParameterID = 130, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            L6_Gain_Sum_Parameter = new FxDriver { ParameterID = 124, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            R6_Gain_Sum_Parameter = new FxDriver { ParameterID = 131, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            L7_Gain_Sum_Parameter = new FxDriver { ParameterID = 125, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            R7_Gain_Sum_Parameter = new FxDriver { ParameterID = 132, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };

            SUM1_Gain1_Parameter = new FxDriver { ParameterID = 115, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            SUM1_Gain2_Parameter = new FxDriver { ParameterID = 116, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            SUM2_Gain1_Parameter = new FxDriver { ParameterID = 117, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            SUM2_Gain2_Parameter = new FxDriver { ParameterID = 118, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };

            LSHS_LS_FREQ_Parameter = new FxDriver { ParameterID = 109, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            LSHS_LS_GAIN_Parameter = new FxDriver { ParameterID = 110, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            LSHS_HS_FREQ_Parameter = new FxDriver { ParameterID = 112, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };
            LSHS_HS_GAIN_Parameter = new FxDriver { ParameterID = 113, ModuleID = id, DspGainType = FxDriver.GainTypes.GAIN_Not_Used };


        }
        #region Delay Events
        /// <summary>
        /// Each shelf setter stores the value on its own driver and then calls UpdateSmFx on that
        /// same driver. No range check happens at this level.
        /// </summary>
        public void LSHS_LS_FREQ_Changed(float value)
        {
            LSHS_LS_FREQ_Parameter.RealValue = value;
            LSHS_LS_FREQ_Parameter.UpdateSmFx();    
        }
        /// <summary>
        /// Low-shelf gain setter, driver ID 110. It has no save mode, so the value stays on the
        /// driver after the update.
        /// </summary>
        public void LSHS_LS_GAIN_Changed(float value)
        {
            LSHS_LS_GAIN_Parameter.RealValue = value;
            LSHS_LS_GAIN_Parameter.UpdateSmFx();
        }
        /// <summary>
        /// High-shelf frequency setter, driver ID 112, with the same store-then-update order.
        /// </summary>
        public void LSHS_HS_FREQ_Changed(float value)
        {
            LSHS_HS_FREQ_Parameter.RealValue = value;
            LSHS_HS_FREQ_Parameter.UpdateSmFx();
        }
        /// <summary>
        /// High-shelf gain setter, driver ID 113. The value passed in remains the stored RealValue
        /// afterwards.
        /// </summary>
        public void LSHS_HS_GAIN_Changed(float value)
        {
            LSHS_HS_GAIN_Parameter.RealValue = value;
            LSHS_HS_GAIN_Parameter.UpdateSmFx();
        }

        /// <summary>
        /// Delay-length setters follow the same store-then-update pattern. No index-based wrapper
        /// covers T0 to T4, so each length is reached only through its own method.
        /// </summary>
        public void T0_Len_Changed(float value)
        {
            T0_Len_Parameter.RealValue = value;
            T0_Len_Parameter.UpdateSmFx();
        }
        /// <summary>
        /// Second delay length, driver ID 101.
        /// </summary>
        public void T1_Len_Changed(float value)
        {
            T1_Len_Parameter.RealValue = value;
            T1_Len_Parameter.UpdateSmFx();
        }
        /// <summary>
        /// Third delay length, driver ID 102.
        /// </summary>
        public void T2_Len_Changed(float value)
        {
            T2_Len_Parameter.RealValue = value;
            T2_Len_Parameter.UpdateSmFx();
        }
        /// <summary>
        /// Fourth delay length, driver ID 103.
        /// </summary>
        public void T3_Len_Changed(float value)
        {
            T3_Len_Parameter.RealValue = value;
            T3_Len_Parameter.UpdateSmFx();
        }
        /// <summary>
        /// Fifth delay length, driver ID 104.
        /// </summary>
        public void T4_Len_Changed(float value)
        {
            T4_Len_Parameter.RealValue = value;
            T4_Len_Parameter.UpdateSmFx();
        }
       
        /// <summary>
        /// SUM gains have no save mode, so the value always stays on the driver after the update.
        /// This one writes ID 115.
        /// </summary>
        public void SUM1_Gain1_Changed(float value)
        {
            SUM1_Gain1_Parameter.RealValue = value;
            SUM1_Gain1_Parameter.UpdateSmFx();
        }
        
        /// <summary>
        /// Writes ID 116. It is stored and sent the same way as the first SUM gain.
        /// </summary>
        public void SUM1_Gain2_Changed(float value)
        {
            SUM1_Gain2_Parameter.RealValue = value;
            SUM1_Gain2_Parameter.UpdateSmFx();
        }

        /// <summary>
        /// Writes ID 117.
        /// </summary>
        public void SUM2_Gain1_Changed(float value)
        {
            SUM2_Gain1_Parameter.RealValue = value;
            SUM2_Gain1_Parameter.UpdateSmFx();
        }
        
        /// <summary>
        /// Writes ID 118, the last of the four SUM gains.
        /// </summary>
        public void SUM2_Gain2_Changed(float value)
        {
            SUM2_Gain2_Parameter.RealValue = value;
            SUM2_Gain2_Parameter.UpdateSmFx();
        }

        /// <summary>
        /// With save true, the driver holds the new value only while UpdateSmFx runs and gets the
        /// old one back afterwards. For example, with RealValue 0.5, a call with 0.8 and save true
        /// runs UpdateSmFx with 0.8 on the driver; RealValue then returns to 0.5, and
        /// get_LP_Left_Gain(0) reports 0.5. With save false it would report 0.8.
        /// </summary>
        public void L1_Gain_Sum_Changed(float value, bool save = false)
        {
            //Store the old value
            if (save == true)
            {
                // The old value has to be read before the new one is written; otherwise the
                // restore below would put back the new value.
                var old = L1_Gain_Sum_Parameter.RealValue;
                //Set the new value
                L1_Gain_Sum_Parameter.RealValue = value;
                L1_Gain_Sum_Parameter.UpdateSmFx();
                    //Reset backup the old value
                L1_Gain_Sum_Parameter.RealValue = old;
            }
            else
            {
                //Set the new value
                L1_Gain_Sum_Parameter.RealValue = value;
                L1_Gain_Sum_Parameter.UpdateSmFx();
            }
           
        }
        
        /// <summary>
        /// Right-channel counterpart of L1 with the same save behaviour. Its driver uses ID 126.
        /// </summary>
        public void R1_Gain_Sum_Changed(float value, bool save = false)
        {
            if (save == true)
            {
                var old = R1_Gain_Sum_Parameter.RealValue;
                //Set the new value
                R1_Gain_Sum_Parameter.RealValue = value;
                R1_Gain_Sum_Parameter.UpdateSmFx();
                //Reset backup the old value
                R1_Gain_Sum_Parameter.RealValue = old;
            }
            else
            {
                //Set the new value
                R1_Gain_Sum_Parameter.RealValue = value;
                R1_Gain_Sum_Parameter.UpdateSmFx();
            }
        }
        
        /// <summary>
        /// Second left sum, ID 120. Save mode sends the value and then restores the previous one.
        /// </summary>
        public void L2_Gain_Sum_Changed(float value, bool save = false)
        {
            if (save == true)
            {
                var old = L2_Gain_Sum_Parameter.RealValue;
                //Set the new value
                L2_Gain_Sum_Parameter.RealValue = value;
                L2_Gain_Sum_Parameter.UpdateSmFx();
                //Reset backup the old value
                L2_Gain_Sum_Parameter.RealValue = old;
            }
            else
            {
                //Set the new value
                L2_Gain_Sum_Parameter.RealValue = value;
                L2_Gain_Sum_Parameter.UpdateSmFx();
            }
        }
        
        /// <summary>
        /// Second right sum, ID 127. Reached from LP_Right_Gain_Changed with Index 1.
        /// </summary>
        public void R2_Gain_Sum_Changed(float value, bool save = false)
        {
            if (save == true)
            {
                var old = R2_Gain_Sum_Parameter.RealValue;
                //Set the new value
                R2_Gain_Sum_Parameter.RealValue = value;
                R2_Gain_Sum_Parameter.UpdateSmFx();
                //Reset backup the old value
                R2_Gain_Sum_Parameter.RealValue = old;
            }
            else
            {
                //Set the new value
                R2_Gain_Sum_Parameter.RealValue = value;
                R2_Gain_Sum_Parameter.UpdateSmFx();
            }
        }
        
        /// <summary>
        /// Third left sum, ID 121. Reached with Index 2.
        /// </summary>
        public void L3_Gain_Sum_Changed(float value, bool save = false)
        {
            if (save == true)
            {
                var old = L3_Gain_Sum_Parameter.RealValue;
                //Set the new value
                L3_Gain_Sum_Parameter.RealValue = value;
                L3_Gain_Sum_Parameter.UpdateSmFx();
                //Reset backup the old value
                L3_Gain_Sum_Parameter.RealValue = old;
            }
            else
            {
                //Set the new value
                L3_Gain_Sum_Parameter.RealValue = value;
                L3_Gain_Sum_Parameter.UpdateSmFx();
            }
        }
        
        /// <summary>
        /// Third right sum, ID 128. In save mode the driver keeps whatever RealValue it had before
        /// the call.
        /// </summary>
        public void R3_Gain_Sum_Changed(float value, bool save = false)
        {
            if (save == true)
            {
                var old = R3_Gain_Sum_Parameter.RealValue;
                //Set the new value
                R3_Gain_Sum_Parameter.RealValue = value;
                R3_Gain_Sum_Parameter.UpdateSmFx();
                //Reset backup the old value
                R3_Gain_Sum_Parameter.RealValue = old;
            }
            else
            {
                //Set the new value
                R3_Gain_Sum_Parameter.RealValue = value;
                R3_Gain_Sum_Parameter.UpdateSmFx();
            }
        }
        
        /// <summary>
        /// Fourth left sum, ID 122. Reached with Index 3.
        /// </summary>
        public void L4_Gain_Sum_Changed(float value, bool save = false)
        {
            //store the old value
            if (save == true)
            {
                var old = L4_Gain_Sum_Parameter.RealValue;
                //Set the new value
                L4_Gain_Sum_Parameter.RealValue = value;
                L4_Gain_Sum_Parameter.UpdateSmFx();
                //Reset backup the old value
                L4_Gain_Sum_Parameter.RealValue = old;      
            }
            else
            {
                //Set the new value
                L4_Gain_Sum_Parameter.RealValue = value;
                L4_Gain_Sum_Parameter.UpdateSmFx();
            }

        }
        
        /// <summary>
        /// Fourth right sum, ID 129. Same save and restore order as the others.
        /// </summary>
        public void R4_Gain_Sum_Changed(float value, bool save = false)
        {
            if (save == true)
            {
                var old = R4_Gain_Sum_Parameter.RealValue;
                //Set the new value
                R4_Gain_Sum_Parameter.RealValue = value;
                R4_Gain_Sum_Parameter.UpdateSmFx();
                //Reset backup the old value
                R4_Gain_Sum_Parameter.RealValue = old;

            }
            else
            {
                //Set the new value
                R4_Gain_Sum_Parameter.RealValue = value;
                R4_Gain_Sum_Parameter.UpdateSmFx();
            }
        }
        
        /// <summary>
        /// Fifth left sum, ID 123. Reached with Index 4.
        /// </summary>
        public void L5_Gain_Sum_Changed(float value, bool save = false)
        {
            if (save == true)
            {
                var old = L5_Gain_Sum_Parameter.RealValue;
                //Set the new value
                L5_Gain_Sum_Parameter.RealValue = value;
                L5_Gain_Sum_Parameter.UpdateSmFx();
                //Reset backup the old value
                L5_Gain_Sum_Parameter.RealValue = old;
            }
            else
            {
                //Set the new value
                L5_Gain_Sum_Parameter.RealValue = value;
                L5_Gain_Sum_Parameter.UpdateSmFx();
            }
        }

        /// <summary>
        /// Fifth right sum, ID 130.
        /// </summary>
        public void R5_Gain_Sum_Changed(float value, bool save = false)
        {
            if (save == true)
            {
                var old = R5_Gain_Sum_Parameter.RealValue;
                //Set the new value
                R5_Gain_Sum_Parameter.RealValue = value;
                R5_Gain_Sum_Parameter.UpdateSmFx();
                //Reset backup the old value
                R5_Gain_Sum_Parameter.RealValue = old;
            }
            else
            {
                //Set the new value
                R5_Gain_Sum_Parameter.RealValue = value;
                R5_Gain_Sum_Parameter.UpdateSmFx();
            }
        }
        
        /// <summary>
        /// Sixth left sum, ID 124. Reached with Index 5.
        /// </summary>
        public void L6_Gain_Sum_Changed(float value, bool save = false)
        {
            if (save == true)
            {
                var old = L6_Gain_Sum_Parameter.RealValue;
                //Set the new value
                L6_Gain_Sum_Parameter.RealValue = value;
                L6_Gain_Sum_Parameter.UpdateSmFx();
                //Reset backup the old value
                L6_Gain_Sum_Parameter.RealValue = old;
            }
            else
            {
                //Set the new value
                L6_Gain_Sum_Parameter.RealValue = value;
                L6_Gain_Sum_Parameter.UpdateSmFx();
            }
        }
      
        /// <summary>
        /// Sixth right sum, ID 131.
        /// </summary>
        public void R6_Gain_Sum_Changed(float value, bool save = false)
        {
            if (save == true)
            {
                var old = R6_Gain_Sum_Parameter.RealValue;
                //Set the new value
                R6_Gain_Sum_Parameter.RealValue = value;
                R6_Gain_Sum_Parameter.UpdateSmFx();
                //Reset backup the old value
                R6_Gain_Sum_Parameter.RealValue = old;
            }
            else
            {
                //Set the new value
                R6_Gain_Sum_Parameter.RealValue = value;
                R6_Gain_Sum_Parameter.UpdateSmFx();
            }
        }
       
        /// <summary>
        /// Seventh and last left sum, ID 125. Index 6 is the highest index that selects a sum of
        /// its own.
        /// </summary>
        public void L7_Gain_Sum_Changed(float value, bool save = false)
        {
            if (save == true)
            {
                var old = L7_Gain_Sum_Parameter.RealValue;
                //Set the new value
                L7_Gain_Sum_Parameter.RealValue = value;
                L7_Gain_Sum_Parameter.UpdateSmFx();
                //Reset backup the old value
                L7_Gain_Sum_Parameter.RealValue = old;
            }
            else
            {
                //Set the new value
                L7_Gain_Sum_Parameter.RealValue = value;
                L7_Gain_Sum_Parameter.UpdateSmFx();
            }
        }
       
        /// <summary>
        /// Seventh right sum, ID 132, the highest parameter ID this class assigns.
        /// </summary>
        public void R7_Gain_Sum_Changed(float value, bool save = false)
        {
            if (save == true)
            {
                var old = R7_Gain_Sum_Parameter.RealValue;
                //Set the new value
                R7_Gain_Sum_Parameter.RealValue = value;
                R7_Gain_Sum_Parameter.UpdateSmFx();
                //Reset backup the old value
                R7_Gain_Sum_Parameter.RealValue = old;
            }
            else
            {
                //Set the new value
                R7_Gain_Sum_Parameter.RealValue = value;
                R7_Gain_Sum_Parameter.UpdateSmFx();
            }
        }
        
        /// <summary>
        /// Index counts from zero: 0 to 6 select L1 to L7, so Index 3 reaches L4 (ID 122). Any
        /// other value, whether negative or 7 and above, updates L1 without any error. The save
        /// flag is passed through unchanged.
        /// </summary>
        public void LP_Left_Gain_Changed(float value, Int32 Index, bool save = false)
        {
            switch (Index)
            {
                case 0:
                    L1_Gain_Sum_Changed(value, save);
                    break;               
                case 1:
                    L2_Gain_Sum_Changed(value, save);
                    break;                
                case 2:
                    L3_Gain_Sum_Changed(value, save);
                    break;                
                case 3:
                    L4_Gain_Sum_Changed(value, save);
                    break;
                case 4:
                    L5_Gain_Sum_Changed(value, save);
                    break;
                case 5:
                    L6_Gain_Sum_Changed(value, save);
                    break;
                case 6:
                    L7_Gain_Sum_Changed(value, save);
                    break;
                default:
                    L1_Gain_Sum_Changed(value, save);
                    break;
            }
        }

        /// <summary>
        /// Uses the same mapping on the right side: Index 3 reaches R4 (ID 129). Out-of-range
        /// indices update R1.
        /// </summary>
        public void LP_Right_Gain_Changed(float value, Int32 Index, bool save = false)
        {
            switch (Index)
            {
                case 0:
                    R1_Gain_Sum_Changed(value, save);
                    break;
                case 1:
                    R2_Gain_Sum_Changed(value, save);
                    break;
                case 2:
                    R3_Gain_Sum_Changed(value, save);
                    break;
                case 3:
                    R4_Gain_Sum_Changed(value, save);
                    break;
                case 4:
                    R5_Gain_Sum_Changed(value, save);
                    break;
                case 5:
                    R6_Gain_Sum_Changed(value, save);
                    break;
                case 6:
                    R7_Gain_Sum_Changed(value, save);
                    break;
                default:
                    R1_Gain_Sum_Changed(value, save);
                    break;
            }
        }

        /// <summary>
        /// Returns the stored RealValue. After a save-mode call this is the value from before the
        /// call, not the one last sent. Unknown indices read L1.
        /// </summary>
        public float get_LP_Left_Gain(Int32 Index)
        {
            switch (Index)
            {
                case 0:
                    return L1_Gain_Sum_Parameter.RealValue;                
                case 1:
                    return L2_Gain_Sum_Parameter.RealValue;                
                case 2:
                    return L3_Gain_Sum_Parameter.RealValue;                
                case 3:
                    return L4_Gain_Sum_Parameter.RealValue;
                case 4:
                    return L5_Gain_Sum_Parameter.RealValue;
                case 5:
                    return L6_Gain_Sum_Parameter.RealValue;
                case 6:
                    return L7_Gain_Sum_Parameter.RealValue;
                default:
                    return L1_Gain_Sum_Parameter.RealValue;
            }
        }
        /// <summary>
        /// Uses the same index mapping as the left getter. Unknown indices read R1, so an index of
        /// 7 returns R1's value, not an error.
        /// </summary>
        public float get_LP_Right_Gain(Int32 Index)
        {
            switch (Index)
            {
                case 0:
                    return R1_Gain_Sum_Parameter.RealValue;
                case 1:
                    return R2_Gain_Sum_Parameter.RealValue;
                case 2:
                    return R3_Gain_Sum_Parameter.RealValue;
                case 3:
                    return R4_Gain_Sum_Parameter.RealValue;
                case 4:
                    return R5_Gain_Sum_Parameter.RealValue;
                case 5:
                    return R6_Gain_Sum_Parameter.RealValue;
                case 6:
                    return R7_Gain_Sum_Parameter.RealValue;
                default:
                    return R1_Gain_Sum_Parameter.RealValue;
            }
        }
        
        /// <summary>
        /// LP coefficient setters have no save mode. They are reached directly or by index through
        /// LP_Coeff_Changed.
        /// </summary>
        public void LP1_Coeff_Changed(float value)
        {
            LP1_Coeff_Parameter.RealValue = value;
            LP1_Coeff_Parameter.UpdateSmFx();
        }
       
        public void LP2_Coeff_Changed(float value)
        {
            LP2_Coeff_Parameter.RealValue = value;
            LP2_Coeff_Parameter.UpdateSmFx();
        }
       
        public void LP3_Coeff_Changed(float value)
        {
            LP3_Coeff_Parameter.RealValue = value;
            LP3_Coeff_Parameter.UpdateSmFx();
        }
        
        public void LP4_Coeff_Changed(float value)
        {
            LP4_Coeff_Parameter.RealValue = value;
            LP4_Coeff_Parameter.UpdateSmFx();
        }

        /// <summary>
        /// Only four filters exist, so Index 0 to 3 maps to LP1 to LP4. Index 4, which selects L5
        /// in the gain wrappers, falls back to LP1 here.
        /// </summary>
        public void LP_Coeff_Changed(float value, Int32 Index)
        {
            switch (Index)
            {
                case 0:
                    LP1_Coeff_Changed(value);
                    break;
                case 1:
                    LP2_Coeff_Changed(value);
                    break;
                case 2:
                    LP3_Coeff_Changed(value);
                    break;
                case 3:
                    LP4_Coeff_Changed(value);
                    break;
                default:
                    LP1_Coeff_Changed(value);
                    break;
            }
        }


        #endregion

    }
}
