using static Galritra.Objects.StateVariablesIds;

namespace Galritra.Objects
{
    public partial class AudioObject
    {
        #region state variable ids read across objects

        /// <summary>The active input's phantom power switch of an input channel.</summary>
        public const StateVariableIDs.InputChannelSvIds ecActiveInput_PhantomSw = StateVariableIDs.InputChannelSvIds.InputActive_PhantomSw;
        /// <summary>The active input's pad switch of an input channel.</summary>
        public const StateVariableIDs.InputChannelSvIds ecActive_Pad = StateVariableIDs.InputChannelSvIds.InputActive_Pad;
        /// <summary>The socket type of input A of an input channel.</summary>
        public const StateVariableIDs.InputChannelSvIds ARAP_dev_inputA_type = StateVariableIDs.InputChannelSvIds.Input_A_Type;
        /// <summary>The socket type of input B of an input channel.</summary>
        public const StateVariableIDs.InputChannelSvIds ARAP_dev_inputB_type = StateVariableIDs.InputChannelSvIds.Input_B_Type;
        /// <summary>The socket type of the active input of an input channel (a switch).</summary>
        public const StateVariableIDs.InputChannelSvIds ARAP_dev_inputa_name = StateVariableIDs.InputChannelSvIds.InputActive_Type;
        /// <summary>The head amp gain of input B of an input channel.</summary>
        public const StateVariableIDs.InputChannelSvIds ARAP_hdv_INPB_gr_main = StateVariableIDs.InputChannelSvIds.Input_B_MicGain;
        /// <summary>The audio device's first output bus mode switch (205 + bus, as the other InputChannel reads it); bus n is this + n.</summary>
        public const ushort ADA_OutputBusWidth_00 = (ushort)StateVariableIDs.AudioDeviceIDs.SetBus_LeftMode;

        #endregion

        /// <summary>
        /// Applies a safe value set: the byte at offset + 3 names one of the object's state
        /// variables and the byte at offset + 5 is the value that a restore to defaults keeps for
        /// it. Sets that name no byte-valued state variable change nothing.
        /// </summary>
        public void copySafeArrayValueSetToSafeSvData(byte[] dataSet, int offset)
        {
            if (getSV(dataSet[offset + 3]) is StateVars<byte> sv)
            {
                sv.DefaultData = dataSet[offset + 5];
            }
        }

        #region rack socket to patch

        /// <summary>
        /// The input patch of a rack socket (0-based) on a patch page: the page's first patch plus
        /// the socket. The analogue page holds sockets 0-9 at patches 193-202 and 10-12 at 299-301
        /// (as ConvertAuxInputPatch reads them back). A page without inputs gives No_Source.
        /// </summary>
        public void RemoteInputSocketAssignment(TabMode RackType, ushort Socket, ref InputAudioPatch patch)
        {
            int first;
            switch (RackType)
            {
                case TabMode.ASSIGN_DND: first = (int)InputAudioPatch.DUGAN_INPUT_1; break;
                case TabMode.CAT_5: first = (int)InputAudioPatch.CAT_5_INPUT_1; break;
                case TabMode.DANTE: first = (int)InputAudioPatch.DANTE_INPUT_1; break;
                case TabMode.MADI: first = (int)InputAudioPatch.A_MADI_INPUT_1; break;
                case TabMode.AVIOM: first = (int)InputAudioPatch.AVIOM_1; break;
                case TabMode.NA: first = (int)InputAudioPatch.NA_MIC_1; break;
                case TabMode.Multicore: first = (int)IO_Matrix_Ranges.Switched1001_RTE1; break;
                case TabMode.Tab1: first = (int)IO_Matrix_Ranges.AnaloguePatch129; break;
                case TabMode.Tab2: first = (int)IO_Matrix_Ranges.AnaloguePatch1; break;
                case TabMode.Tab3: first = (int)IO_Matrix_Ranges.AnaloguePatch65; break;
                case TabMode.Tab4: first = (int)IO_Matrix_Ranges.Switched1033_DDI1; break;
                case TabMode.Analogue:
                    first = Socket < 10 ? (int)IO_Matrix_Ranges.AnaloguePatch193_RCLROL : (int)IO_Matrix_Ranges.Digital299_DANTE1 - 10;
                    break;
                default:
                    patch = InputAudioPatch.No_Source;
                    return;
            }
            patch = (InputAudioPatch)(first + Socket);
        }

        /// <summary>
        /// The output patch of a rack socket (0-based) on a patch page: the page's first patch plus
        /// the socket. A page without outputs gives NO_source_Channel_Silenced.
        /// </summary>
        public void RemoteOutputSocketAssignment(TabMode RackType, ushort Socket, ref OutputAudioPatch patch)
        {
            int first;
            switch (RackType)
            {
                case TabMode.ASSIGN_DND: first = (int)OutputAudioPatch.DUGAN_INPUT_1; break;
                case TabMode.CAT_5: first = (int)OutputAudioPatch.CAT_5_INPUT_1; break;
                case TabMode.DANTE: first = (int)OutputAudioPatch.DANTE_OUTPUT_1; break;
                case TabMode.MADI: first = (int)OutputAudioPatch.A_MADI_INPUT_1; break;
                case TabMode.AVIOM: first = (int)OutputAudioPatch.AVIOM_1; break;
                case TabMode.NA: first = (int)OutputAudioPatch.NA_SPEAKER_OUT_1; break;
                case TabMode.Multicore: first = (int)IO_Matrix_Ranges.Switched201_RTE1; break;
                case TabMode.Tab1: first = (int)IO_Matrix_Ranges.AnaloguePatch129; break;
                case TabMode.Tab2: first = (int)IO_Matrix_Ranges.AnaloguePatch1; break;
                case TabMode.Tab3: first = (int)IO_Matrix_Ranges.AnaloguePatch65; break;
                case TabMode.Tab4: first = (int)IO_Matrix_Ranges.Switched233_DDI1; break;
                case TabMode.Analogue: first = (int)IO_Matrix_Ranges.AnaloguePatch193_RCLROL; break;
                default:
                    patch = OutputAudioPatch.NO_source_Channel_Silenced;
                    return;
            }
            patch = (OutputAudioPatch)(first + Socket);
        }

        /// <summary>The input patch of a rack socket (see RemoteInputSocketAssignment).</summary>
        public void RemoteSocketAssignmentExtracted(TabMode RackType, ushort Socket, ref InputAudioPatch patch)
        {
            RemoteInputSocketAssignment(RackType, Socket, ref patch);
        }

        /// <summary>The output patch of a rack socket (see RemoteOutputSocketAssignment).</summary>
        public void RemoteSocketAssignmentExtracted1(TabMode RackType, ushort Socket, ref OutputAudioPatch patch)
        {
            RemoteOutputSocketAssignment(RackType, Socket, ref patch);
        }

        #endregion
    }
}
