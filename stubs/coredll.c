/* Stand-in for Windows CE's coredll.dll, built into libcoredll.so: no device is here, so each call
   that the program makes (ShowWindow, SetSystemPowerState, NLedSetDevice) is written with its
   arguments to standard error and answers success. */
#include <stdint.h>
#include <stdio.h>

typedef struct
{
    uint32_t LedNum;
    int32_t OffOnBlink;
    int64_t TotalCycleTime, OnTime, OffTime;
    int32_t MetaCycleOn, MetaCycleOff;
} NLED_SETTINGS_INFO;

int ShowWindow(void *hWnd, int nCmdShow)
{
    fprintf(stderr, "coredll: ShowWindow(%p, %d)\n", hWnd, nCmdShow);
    return 1;
}

uint32_t SetSystemPowerState(const char *pwsSystemState, uint32_t StateFlags, uint32_t Options)
{
    fprintf(stderr, "coredll: SetSystemPowerState(%s, 0x%08X, 0x%08X)\n",
            pwsSystemState ? pwsSystemState : "NULL", StateFlags, Options);
    return 0;
}

int NLedSetDevice(uint32_t DeviceInput, const NLED_SETTINGS_INFO *pInput)
{
    fprintf(stderr, "coredll: NLedSetDevice(%u, {LedNum %u, OffOnBlink %d, TotalCycleTime %lld, OnTime %lld, OffTime %lld, MetaCycleOn %d, MetaCycleOff %d})\n",
            DeviceInput, pInput->LedNum, pInput->OffOnBlink, (long long)pInput->TotalCycleTime,
            (long long)pInput->OnTime, (long long)pInput->OffTime, pInput->MetaCycleOn, pInput->MetaCycleOff);
    return 1;
}
