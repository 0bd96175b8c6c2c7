using System;
using System.IO;
using Galritra.Messages;
using Galritra.Objects;
using TalmeLin;
using Xunit;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace Tests
{
    /// <summary>
    /// Handlers that the rack's start joins. A reverb preset reaches libEFX_DSPInterface.so, which
    /// logs it to DSP_STUB_LOG, once the start has brought the EFX library up: MainWindow_Loaded
    /// sets DspDriver.EFX_InitStatus when the EFX callbacks are in place, and as the window does
    /// not load here the test takes that step. The overload receiver holds an AudioDevice, which
    /// does not load either: it is followed by reading.
    /// </summary>
    [Collection("ConsoleData")]
    public class HandlerTests : IDisposable
    {
        readonly string log = Path.GetTempFileName();

        public HandlerTests()
        {
            Environment.SetEnvironmentVariable("DSP_STUB_LOG", log);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DSP_STUB_LOG", null);
            DspDriver.EFX_InitStatus = false;
            File.Delete(log);
        }

        [Fact]
        public void A_reverb_preset_reaches_the_effects_processor_once_the_start_has_brought_the_EFX_library_up()
        {
            DeviceManager dm = new DeviceManager { DeviceServerID = Message.eServerIDs.ANALOGUE_DSP };
            ReverbObj reverb = new ReverbObj(dm) { Handle = 905, Parent = dm };
            dm.ObjectMap[905] = reverb;
            reverb.SetupModuleID(2);
            DspDriver.EFX_InitStatus = true;

            // Preset 4 is Bright Plate: the module, the plate type (4) and the time index (0) go out.
            reverb.EntryPointMessage(new DataMsg { SvParamID = (ushort)FxReverbSvIDs.FxReverbPresetNumber, DataBlock = new byte[] { 4 } });

            Assert.Contains("EFX_DSPInterface SetReverbPar 2 4 0", File.ReadAllLines(log));
        }
    }
}
