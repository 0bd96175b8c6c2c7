/* Stand-in for DSPInterface.dll, the library that drives the console's signal processor
 * (P/Invokes in DspDriver.cs, DSP_ErrorCallBack.cs, DSP_LoadErrorCallBack.cs,
 * OverLoadNetworkCommsRX.cs, RackDataNetworkCommsRX.cs). Built as libDSPInterface.so.
 * It behaves as the library does with no processor attached: parameters go nowhere, callbacks are
 * kept, requests reach no device. Every call is recorded in the DSP_STUB_LOG file. */
#include "stub_log.h"

static text_callback error_callback;
static text_callback loader_callback;

/* DspDriver.SetPar(int id, float val), Cdecl. */
void SetPar(int id, float val)
{
    stub_log("DSPInterface SetPar %d %.9g", id, (double)val);
}

/* DSP_ErrorCallBack: SetCallback(Callback fn); the library calls fn with an error text. */
void SetCallback(text_callback fn)
{
    error_callback = fn;
    stub_log("DSPInterface SetCallback %s", fn ? "set" : "null");
}

/* DSP_LoadErrorCallBack: SetLoaderCallback(Callback fn); fn is called with a loader error text. */
void SetLoaderCallback(text_callback fn)
{
    loader_callback = fn;
    stub_log("DSPInterface SetLoaderCallback %s", fn ? "set" : "null");
}

/* TestCallback(): calls each registered callback once with a test text. */
void TestCallback(void)
{
    stub_log("DSPInterface TestCallback");
    if (error_callback)
        error_callback("TestCallback");
    if (loader_callback)
        loader_callback("TestCallback");
}

/* OverLoadNetworkCommsRX.RequestAudioOver(short port, short TimemS, int ReqMask), Cdecl.
 * Returns -1: with no processor attached the request reaches nothing. */
int RequestAudioOver(short port, short TimemS, int ReqMask)
{
    stub_log("DSPInterface RequestAudioOver %d %d %d", port, TimemS, ReqMask);
    return -1;
}

/* RequestRackData(short port), Cdecl. Returns -1: no processor to send rack data. */
int RequestRackData(short port)
{
    stub_log("DSPInterface RequestRackData %d", port);
    return -1;
}
