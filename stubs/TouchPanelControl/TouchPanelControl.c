/* Plain stand-in for the touch panel control library TouchPanelControl.dll that 010's
   TouchPanelWrapper calls, for running under Mono on Linux: it drives no panel. Every entry
   point returns TPCTRL_OK and the settings are kept for the getters that read them back,
   starting from single-touch mode (0, 0) as TouchPanelWrapper.SetToSingleTouchMode sets it.
   Mono finds it as libTouchPanelControl.so through a dllmap of the assembly that imports it. */
#include <string.h>

enum { TPCTRL_OK = 0 };

static int input_mode, touch_mode, region_detection, button1, button2;
static const char model_name[] = "Touch panel stand-in";

int TPCTRL_SetMode(int nInputMode, int nTouchMode)
{
    input_mode = nInputMode;
    touch_mode = nTouchMode;
    return TPCTRL_OK;
}

int TPCTRL_GetMode(int *pnInputMode, int *pnTouchMode)
{
    *pnInputMode = input_mode;
    *pnTouchMode = touch_mode;
    return TPCTRL_OK;
}

int TPCTRL_SetRegionDetection(int nRegionDetection)
{
    region_detection = nRegionDetection;
    return TPCTRL_OK;
}

int TPCTRL_GetRegionDetection(int *pnRegionDetection)
{
    *pnRegionDetection = region_detection;
    return TPCTRL_OK;
}

int TPCTRL_SetButton(int nFunctionButton1, int nFunctionButton2)
{
    button1 = nFunctionButton1;
    button2 = nFunctionButton2;
    return TPCTRL_OK;
}

int TPCTRL_GetButton(int *pnFunctionButton1, int *pnFunctionButton2)
{
    *pnFunctionButton1 = button1;
    *pnFunctionButton2 = button2;
    return TPCTRL_OK;
}

/* Copies the model name into lpString (pnBuffSize characters at most, with its NUL) and
   sets pnBuffSize to the length copied. */
int TPCTRL_GetModelName(char *lpString, int *pnBuffSize)
{
    int n = (int)strlen(model_name);
    if (*pnBuffSize <= n) n = *pnBuffSize - 1;
    if (n < 0) n = 0;
    if (*pnBuffSize > 0) {
        memcpy(lpString, model_name, (size_t)n);
        lpString[n] = 0;
    }
    *pnBuffSize = n;
    return TPCTRL_OK;
}
