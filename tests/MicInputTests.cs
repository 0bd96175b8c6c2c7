using TalmeLin;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A rule of the channel's head-amp handlers (AudioMicInput). The device builds the section
    /// with its InputChannel, whose constructor casts to AudioDevice and so does not load under
    /// Mono; the section's own constructor without a channel does, and this handler needs no more.
    /// </summary>
    public class MicInputTests
    {
        [Fact]
        public void A_48V_request_on_a_padded_input_is_refused()
        {
            AudioMicInput mic = new AudioMicInput();
            mic.InputA_PadSv.Data = 1;
            mic.InputA_PhantomSwSv.Data = 1;

            mic.ProcessInputA_PhantomSw(0);

            Assert.Equal(0, mic.InputA_PhantomSwSv.Data);
            Assert.Equal(0, mic.ActiveInput_PhantomSwSv.Data);
        }
    }
}
