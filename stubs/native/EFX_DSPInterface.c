/* Stand-in for EFX_DSPInterface.dll, the library that drives the effects processor (P/Invokes in
 * FxDriver.cs, FxReverbDriver.cs, EFX_ErrorCallBack.cs, EFX_LoadErrorCallBack.cs). Built as
 * libEFX_DSPInterface.so. It behaves as the library does with no effects processor attached:
 * parameters go nowhere, callbacks are kept. Every call is recorded in the DSP_STUB_LOG file. */
#include "stub_log.h"

static text_callback error_callback;
static text_callback loader_callback;

/* FxDriver.EFX_SetPar(int id, float val), entry point SetPar, Cdecl. */
void SetPar(int id, float val)
{
    stub_log("EFX_DSPInterface SetPar %d %.9g", id, (double)val);
}

/* FxReverbDriver.EFX_SetReverbPar(int efxnum, int type, int time), entry point SetReverbPar, Cdecl. */
void SetReverbPar(int efxnum, int type, int time)
{
    stub_log("EFX_DSPInterface SetReverbPar %d %d %d", efxnum, type, time);
}

/* EFX_ErrorCallBack: SetCallback(Callback fn); fn is called with an error text. */
void SetCallback(text_callback fn)
{
    error_callback = fn;
    stub_log("EFX_DSPInterface SetCallback %s", fn ? "set" : "null");
}

/* EFX_LoadErrorCallBack: SetEfxLoaderCallback(Callback fn); fn is called with a loader error text. */
void SetEfxLoaderCallback(text_callback fn)
{
    loader_callback = fn;
    stub_log("EFX_DSPInterface SetEfxLoaderCallback %s", fn ? "set" : "null");
}

/* TestCallback(): calls each registered callback once with a test text. */
void TestCallback(void)
{
    stub_log("EFX_DSPInterface TestCallback");
    if (error_callback)
        error_callback("TestCallback");
    if (loader_callback)
        loader_callback("TestCallback");
}
