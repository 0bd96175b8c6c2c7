using System;
using Galritra.Messages;
using Galritra.Objects;
using TalmeLin;
using Xunit;
using static Tests.Parts;

namespace Tests
{
    /// <summary>
    /// An output channel's insert return when the rack holding its socket is reset
    /// (AudioDevice.RacksAndFileServer.cs clears a rack's inputs on every output). The return is
    /// re-applied through the device (AudioDevice, which holds the window and does not load here),
    /// so a re-apply shows as the device failing to load.
    /// </summary>
    [Collection("ConsoleData")]
    public class OutputChannelTests
    {
        readonly DeviceManager dm = new DeviceManager { DeviceServerID = Message.eServerIDs.ANALOGUE_DSP };

        [Fact]
        public void A_return_on_an_aux_rack_socket_is_reapplied_when_that_rack_is_reset()
        {
            // Aux sockets 0-9 are input patches 193-202 (AudioObject.RemoteInputSocketAssignment).
            OutputChannel output = new OutputChannel(dm, AudioObject.moduleaudiooutputchannel.Audiooutputchannel1 + 3) { Parent = dm, Handle = 9001 };
            Part<StateVarsSwitch16>(output, "InsertReturn_AudioPatchSv").Data = 195;

            Exception e = Record.Exception(() => output.ResetRackInputAssignments(BaseObject.TabMode.Analogue, 0));

            Assert.True(e is TypeLoadException && e.Message.Contains("AudioDevice"), e?.ToString() ?? "not re-applied");
        }
    }
}
