/*
 * Declares a delegate type that passes an array of schedule times and an array of decimal outputs,
 * plus an enumeration of test steps.
 */
namespace Config
{
    using System;

    public delegate void UpdateTimersEventHandler(DateTime[] Schedule_Time, decimal[] Schedule_Out);

    public enum enum_TEST
    {
        /// <summary>
        /// Members have no explicit values, so they number from zero: TEST_INIT is 0 and TEST_STOP
        /// is 10.
        /// </summary>
        TEST_INIT,
        TEST_WIDGET,
        TEST_WIDGET_CMD,
        TEST_RDM,
        TEST_RDM_DISC,
        TEST_DMX_ADDR,
        TEST_DISC_MUTE,
        TEST_RDM_CMD,
        TEST_FADE,
        TEST_PRESET,
        TEST_STOP,
    }
}
