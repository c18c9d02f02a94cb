/*
 * Runs a stepwise test of a DMX widget port and the RDM devices found on it, and logs each result
 * to a RichTextBox. The caller invokes test() again and again; each call does one sub-step of the
 * phase held in tsta, and nloop1, nloop2 and nloop3 carry progress from one call to the next. The
 * phases run in order: widget loopback, widget commands, RDM loopback with swept timing,
 * discovery, address checks, mute checks, parameter checks, fade timing and preset playback, then
 * TEST_STOP. A failing step also jumps to TEST_STOP. Every command shares txbuf, rxbuf and the cc,
 * pid and duid fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

namespace Config
{
    /// <summary>
    /// The constructor only stores its collaborators; no hardware traffic happens until test()
    /// runs.
    /// </summary>
    class RdmTest
    {
        /// <summary>
        /// Current phase. test() switches on it, each phase sets the next one when its counters run
        /// out, and checkBret forces TEST_STOP on a false result.
        /// </summary>
        enum_TEST tsta;
        List<PortDmx> ldmx;
        /// <summary>
        /// nport is both the number matched against PortDmx.portNo in the constructor and the port
        /// passed to set_dmx_dim in testFade.
        /// </summary>
        List<MyPort> lport; int nport;
        /// <summary>
        /// Port picked by the constructor. It stays null when no match is found, and then test()
        /// logs "none dmx port" and returns false on every call.
        /// </summary>
        PortDmx iDmxPort;
        RichTextBox richTextBox1;
        MyCmd iCmd;
        MyDmx iDmx;
        /// <summary>
        /// Restarted by testFade and testPreset and read by readDimVal, so each dms value measures
        /// from the last Restart and not from the read before it.
        /// </summary>
        Stopwatch stopWatch = new Stopwatch();
        /// <summary>
        /// Reloaded from iDmxPort.getLdrv() at the start of each driver-based step. The fade and
        /// preset tests use the device at index 0.
        /// </summary>
        List<MyRdmDrv> ldrv = new List<MyRdmDrv>();
        /// <summary>
        /// Filled by getWidgetBufLen. wid_txLen - 1 is the chunk size that testWidget and testRdm
        /// use to size their payloads.
        /// </summary>
        int wid_txLen, wid_rxLen;
        /// <summary>
        /// Widget timing values passed to setWidPara. They keep these defaults through the widget
        /// command phase, and TEST_RDM then overwrites them with swept values that stay set
        /// afterwards.
        /// </summary>
        byte wid_break = 16;
        byte wid_mab = 1;
        byte wid_outRate = 40;
        /// <summary>
        /// Upper bound on the loopback payload. testRdm lowers it to 200, and it keeps that value
        /// for any later testWidget call.
        /// </summary>
        int wid_lenMax = 512;
        byte[] widBuf = new byte[1024];
        byte[] rdmBuf = new byte[1024];
        /// <summary>
        /// Scratch buffers shared by every request and reply. A reply must be used or copied into
        /// txbuf before the next command overwrites rxbuf.
        /// </summary>
        byte[] txbuf = new byte[1024];
        byte[] rxbuf = new byte[1024];
        /// <summary>
        /// Reply timeout in ms for the current phase, set by test() as nloop1 * 115. setPreset,
        /// setPresetLevel, dmxtoHost and testWidgetCmd use this field, while readDimVal and setFade
        /// declare their own local 105 ms.
        /// </summary>
        int tms;
        /// <summary>
        /// Outer counter of a phase; test() moves to the next phase when it reaches 0. testFade and
        /// testPreset get it by ref and clamp it to their table length.
        /// </summary>
        byte nloop1;
        /// <summary>
        /// nloop2 is the sub-step counter. Each test method sets it when it is 0, and it is then
        /// counted down. nloop3 is the driver index for the address, mute and command tests, and -1
        /// means start again at the last driver.
        /// </summary>
        int nloop2, nloop3;
        /// <summary>
        /// Values read before the address and command tests change them. Step 1 of testDmxAddr
        /// writes dmxAddr back, and step 1 of testRdmCmd writes dmxCurve back.
        /// </summary>
        uint dmxAddr, dmxCurve;
        /// <summary>
        /// Command class, parameter id and target uid of the latest RDM command. The cleanup call
        /// at the end of the preset phase depends on duid still holding the uid that testPreset
        /// used.
        /// </summary>
        byte cc;
        ushort pid;
        ulong duid;
        /// <summary>
        /// Running byte count of loopback traffic in testWidget. It is printed and reset to 0 when
        /// a mismatch is found.
        /// </summary>
        int g_count = 0;

        /// <summary>
        /// The lookup runs only when MyPort.CheckFind finds the DMX port key in lport. The first
        /// PortDmx whose portNo equals nport is chosen.
        /// </summary>
        public RdmTest(List<PortDmx> ldmx, List<MyPort> lport, int nport, RichTextBox richTextBox1, MyCmd iCmd, MyDmx iDmx)
        {
            this.ldmx = ldmx;
            this.lport = lport;
            this.nport = nport;
            this.richTextBox1 = richTextBox1;
            this.iCmd = iCmd;
            this.iDmx = iDmx;
            if (MyPort.CheckFind(lport, MyStr.dmxPortKey) == true)
            {
                foreach (PortDmx v in ldmx)
                {
                    if (v.portNo == nport)
                    {
                        iDmxPort = v;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Sets the phase for the next test() call. TEST_INIT resets the counters before the widget
        /// phase.
        /// </summary>
        internal void setSta(enum_TEST enum_TEST)
        {
            tsta = enum_TEST;
        }
        /// <summary>
        /// Does one step of the current phase and returns its result; the caller repeats until tsta
        /// is TEST_STOP. The widget phase runs ten rounds at nloop1 10..1, so the timeout falls
        /// from 1150 ms to 115 ms. Most later phases run at nloop1 = 1, which gives 115 ms.
        /// </summary>
        public bool test()
        {
            bool bret = false;
            // dt is 115 ms. tms = nloop1 * dt scales the reply timeout with the outer counter.
            byte dt = 200-85;
            byte NLOOP1 = 10;
            // Step sizes for the timing sweep. getdx divides each max-min span by NLOOP1 - 1 = 9,
            // so getVal with index 9 lands on the max value.
            float dx_break = getdx(NLOOP1, (enum_WID_PARA)enum_WID_PARA.WID_BREAK_MAX, (enum_WID_PARA)enum_WID_PARA.WID_BREAK_MIN);
            float dx_mab = getdx(NLOOP1, (enum_WID_PARA)enum_WID_PARA.WID_MAB_MAX, (enum_WID_PARA)enum_WID_PARA.WID_MAB_MIN);
            float dx_rate = getdx(NLOOP1, (enum_WID_PARA)enum_WID_PARA.WID_OUTRATE_MAX, (enum_WID_PARA)enum_WID_PARA.WID_OUTRATE_MIN);

            // Checked before the switch so that no phase touches hardware without a port.
            bret = iDmxPort != null;
            if(bret == false)
            {
                outMsg("none dmx port");
                return bret;
            }
            switch (tsta)
            {
                // Only resets the counters and sets the next phase. bret is still true from the
                // port check, so checkBret leaves the run going.
                case enum_TEST.TEST_INIT:
                    nloop1 = NLOOP1;
                    nloop2 = 0;
                    tsta = enum_TEST.TEST_WIDGET;
                    break;
                case enum_TEST.TEST_WIDGET:
                    // On its first call in a round, testWidget sets nloop2 to its chunk count, and
                    // the pre-decrement below takes it down to 0, which ends the round.
                    tms = nloop1 * dt;
                    // Up to three tries at the same sub-step. testWidget changes nloop2 only when
                    // it is 0, so a retry resends the same length with new random data.
                    for (int i = 0; i < 3; i++)
                    {
                        bret = testWidget(tms, ref nloop2);
                        if (bret == true)
                            break;
                    }
                    outMsg("testWidget(" + nloop1 + "," + nloop2 + ") => " + (bret == false ? "Fail" : "Pass"));
                    // The sub-step counter is used up here, not inside testWidget. Example: with 8
                    // chunks, the calls see nloop2 = 8..1, and the eighth call lowers nloop1.
                    if (--nloop2 == 0) nloop1--;
                    if (nloop1 == 0)
                    {
                        // nloop2 is already 0 at this point, so testWidgetCmd starts its own count
                        // of six on the next call.
                        nloop1 = 1;
                        tsta = enum_TEST.TEST_WIDGET_CMD;
                    }
                    break;
                case enum_TEST.TEST_WIDGET_CMD:
                    // Widget commands run once at nloop1 = 1 with a 115 ms timeout, and the six
                    // sub-steps count down through the ref counter.
                    tms = nloop1 * dt;
                    for (int i = 0; i < 3; i++)
                    {
                        bret = testWidgetCmd(tms, ref nloop2);
                        if (bret == true)
                            break;
                    }
                    outMsg("testWidgetCmd(" + nloop1 + "," + nloop2 + ") => " + (bret == false ? "Fail" : "Pass"));
                    if (--nloop2 == 0) nloop1--;
                    if (nloop1 == 0)
                    {
                        nloop1 = 1;
                        nloop2 = 0;
                        tsta = enum_TEST.TEST_RDM;
                    }
                    break;
                case enum_TEST.TEST_RDM:
                    // On the single pass, i1 = 10 - 1 = 9, so getVal returns min + round(9 * dx),
                    // the top of each range. Example: a span of 18 gives dx = 2 and a value 18
                    // above the minimum.
                    tms = nloop1 * dt;
                    byte i1 = (byte)(NLOOP1 - nloop1);
                    wid_break = getVal(i1, dx_break, (enum_WID_PARA)enum_WID_PARA.WID_BREAK_MIN);
                    wid_mab = getVal(i1, dx_mab, (enum_WID_PARA)enum_WID_PARA.WID_MAB_MIN);
                    wid_outRate = getVal(i1, dx_rate, (enum_WID_PARA)enum_WID_PARA.WID_OUTRATE_MIN);
                    // Break is logged as twice the raw byte, and setWidPara receives the raw byte.
                    outMsg("Break=" + wid_break * 2 + ",Mab=" + wid_mab);
                    // No retry loop here, unlike the widget phases. testRdm sets nloop2 to its own
                    // chunk count on the first call.
                    bret = testRdm(tms, wid_break, wid_mab, wid_outRate, ref nloop2);
                    outMsg("testRdm(" + nloop1 + "," + nloop2 + ") => " + (bret == false ? "Fail" : "Pass"));
                    if (--nloop2 == 0) nloop1--;
                    if (nloop1 == 0)
                    {
                        nloop1 = 1;
                        nloop2 = 0;
                        tsta = enum_TEST.TEST_RDM_DISC;
                    }
                    break;
                case enum_TEST.TEST_RDM_DISC:
                    // From this phase on, the test methods lower their own ref counters, so test()
                    // only checks nloop2 for 0 and does not pre-decrement.
                    tms = nloop1 * dt;
                    i1 = (byte)(10 - nloop1);
                    bret = testDiscDrv(tms, ref nloop2);
                    outMsg("testDiscDrv(" + nloop1 + "," + nloop2 + ") => " + (bret == false ? "Fail" : "Pass"));
                    // While discovery is still running, testDiscDrv returns true and leaves nloop2
                    // at 1, so this phase keeps polling.
                    if (nloop2 == 0) nloop1--;
                    if (nloop1 == 0)
                    {
                        nloop1 = 1;
                        nloop2 = 0;
                        tsta = enum_TEST.TEST_DMX_ADDR;
                    }
                    break;
                case enum_TEST.TEST_DMX_ADDR:
                    tms = nloop1 * dt;
                    i1 = (byte)(10 - nloop1);
                    // nloop3 carries the driver index. testDmxAddr lowers nloop2 only after every
                    // driver has done the current sub-step.
                    bret = testDmxAddr(tms, ref nloop2, ref nloop3);
                    outMsg("testDmxAddr(" + nloop1 + "," + nloop2 + "," + nloop3 + ") => " + (bret == false ? "Fail" : "Pass"));
                    if (nloop2 == 0) nloop1--;
                    if (nloop1 == 0)
                    {
                        nloop1 = 1;
                        nloop2 = 0;
                        tsta = enum_TEST.TEST_DISC_MUTE;
                    }
                    break;
                case enum_TEST.TEST_DISC_MUTE:
                    tms = nloop1 * dt;
                    i1 = (byte)(10 - nloop1);
                    // Same driver walk as the address phase, with four sub-steps.
                    bret = testDmxMute(tms, ref nloop2, ref nloop3);
                    outMsg("testDmxMute(" + nloop1 + "," + nloop2 + "," + nloop3 + ") => " + (bret == false ? "Fail" : "Pass"));
                    if (nloop2 == 0) nloop1--;
                    if (nloop1 == 0)
                    {
                        nloop1 = 1;
                        nloop2 = 0;
                        tsta = enum_TEST.TEST_RDM_CMD;
                    }
                    break;
                case enum_TEST.TEST_RDM_CMD:
                    tms = nloop1 * dt;
                    i1 = (byte)(10 - nloop1);
                    // Same driver walk, with fourteen sub-steps.
                    bret = testRdmCmd(tms, ref nloop2, ref nloop3);
                    outMsg("testRdmCmd(" + nloop1 + "," + nloop2 + "," + nloop3 + ") => " + (bret == false ? "Fail" : "Pass"));
                    if (nloop2 == 0) nloop1--;
                    if (nloop1 == 0)
                    {
                        // Fade restarts at 10, which testFade clamps to its five fade times, so
                        // the longest fade runs first.
                        nloop1 = 10;
                        nloop2 = 0;
                        tsta = enum_TEST.TEST_FADE;
                    }
                    break;
                case enum_TEST.TEST_FADE:
                    tms = nloop1 * dt;
                    // nloop1 is passed by ref so that testFade can clamp it to 5 on its first
                    // call.
                    bret = testFade(ref nloop1, ref nloop2);
                    outMsg("testFade(" + nloop1 + "," + nloop2 + ") => " + (bret == false ? "Fail" : "Pass"));
                    // testFade sets nloop2 to the number of reads allowed for a fade. It lowers it
                    // on each passing read, or sets it to 0 once the level is at 254.
                    if (nloop2 == 0) nloop1--;
                    if (nloop1 == 0)
                    {
                        nloop1 = 10;
                        nloop2 = 0;
                        tsta = enum_TEST.TEST_PRESET;
                    }
                    break;
                case enum_TEST.TEST_PRESET:
                    tms = nloop1 * dt;
                    // Works like the fade phase. testPreset clamps nloop1 to 5 and counts scenes
                    // with it.
                    bret = testPreset(ref nloop1, ref nloop2);
                    outMsg("testPreset(" + nloop1 + "," + nloop2 + ") => " + (bret == false ? "Fail" : "Pass"));
                    if (nloop2 == 0) nloop1--;
                    if (nloop1 == 0)
                    {
                        nloop1 = 1;
                        nloop2 = 0;
                        tsta = enum_TEST.TEST_STOP;
                        // After the last scene, playback is set to scene 0 at level 0 on the duid
                        // left by testPreset. This result replaces bret.
                        bret = setPresetLevel(duid, 0, 0);
                    }
                    break;
            }
            // A false result from the step ends the run by setting TEST_STOP.
            checkBret(bret);
            return bret;
        }
        /// <summary>
        /// Programs one preset scene with a SET of PDMX_PRESET_STATUS. The data is a 2-byte scene,
        /// 2-byte up, down and wait times and a 1-byte clear flag, 9 bytes in all. It uses the tms
        /// field as the timeout and also stores uid in duid.
        /// </summary>
        bool setPreset(ulong uid, ushort sceneNo, ushort upFadeTime, ushort downFadeTime, ushort waitTime, byte bClearPreset)
        {
            bool bret = false;
            int txlen = 0;
            int rxlen = MyRdm.RDM_PACKET_SIZE_MAX + 1;
            duid = uid;
            cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
            pid = (ushort)enum_RDM_PID.PDMX_PRESET_STATUS;
            txlen = MyUtil.val2buf(txbuf, 0, 2, sceneNo);   /// Preset scene number
            txlen = MyUtil.val2buf(txbuf, txlen, 2, upFadeTime);   /// Preset scene fade up time 0-65535
            txlen = MyUtil.val2buf(txbuf, txlen, 2, downFadeTime);   /// Preset scene fade down time 0-65535
            txlen = MyUtil.val2buf(txbuf, txlen, 2, waitTime);   /// Preset scene wait time 0-65535
            txlen = MyUtil.val2buf(txbuf, txlen, 1, bClearPreset);   /// Preset clear preset scene 0-255
            bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
            outMsg("setPreset => " + (bret == false ? "Fail" : "Pass"));
            return bret;
        }
        /// <summary>
        /// Sends a SET of PDMX_PRESET_PLAYBACK with a 2-byte scene number and a 1-byte level, 3
        /// bytes in all. testPreset calls it with scene 0 before programming, once per programmed
        /// scene with its level, and with scene 65535 to start playback.
        /// </summary>
        bool setPresetLevel(ulong uid, ushort sceneNo, byte level)
        {
            bool bret = false;
            int txlen = 0;
            int rxlen = MyRdm.RDM_PACKET_SIZE_MAX + 1;
            duid = uid;
            cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
            pid = (ushort)enum_RDM_PID.PDMX_PRESET_PLAYBACK;
			txlen = MyUtil.val2buf(txbuf, 0, 2, sceneNo);
			txlen = MyUtil.val2buf(txbuf, txlen, 1, level);
            bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
            outMsg("setPresetLevel => " + (bret == false ? "Fail" : "Pass"));
            return bret;
        }
        /// <summary>
        /// Baseline level for the fade and preset checks. It is set from the first read of each
        /// fade or scene and moved to the target once a read reaches it.
        /// </summary>
        public byte lastDimVal
        {
            get;//////last returned dim-value
            set;
        }
        public long dmsMax
        {
            get;
            set;
        }
        /// <summary>
        /// Checks preset playback on the first driver, one read per call. nlp1 counts scenes 5..1,
        /// and i = 5 - nlp1 picks the table row. When nlp2 is 0 for a scene, the call reads a
        /// baseline and sets how many reads may pass. Later calls judge each reading against the
        /// fade and wait windows.
        /// </summary>
        bool testPreset(ref byte nlp1, ref int nlp2)
        {
            bool bret = false;
            // Tables with one entry per scene: fade time, wait time and target level. The times
            // are multiplied by 100 to compare with milliseconds, so 40 gives 4000 ms.
            ushort[] fadeUp = {1, 40, 50, 30, 60};
            ushort[] waitTime = {80, 60, 50, 70, 40};
            byte[] dimVal = { 127, 254, 75, 100, 0 };           
            int i;
            ldrv = iDmxPort.getLdrv();
            if (ldrv.Count == 0)
            {
                outMsg("testPreset => None dmx driver");
                return false;
            }
            long dms = 0;
            byte curSceneNo = 0;
            byte dimVal1 = 0;
            byte curSceneNo1 = 0;
            duid = ldrv[0].uid;
            if (nlp2 == 0)
            {//// first only
                // Clamps the 10 that test() passes in down to 5, so the first scene checked is
                // index 0.
                if (nlp1 > fadeUp.Length) nlp1 = (byte)fadeUp.Length;
                // Only the first scene (nlp1 == 5) programs the device: it stops playback, writes
                // all five scenes and their levels, restarts the stopwatch and starts playback of
                // scene 65535. Later scenes only take a new baseline.
                if(nlp1 == fadeUp.Length)
                {
                    bret = setPresetLevel(duid, 0, 0);
                    if (bret == false) return bret;
                    for (i = 0; i < nlp1; i++)
                    {
                        bret = setPreset(duid, (ushort)(i + 1), fadeUp[i], fadeUp[i], waitTime[i], 0);
                        if(bret == false) return bret;
                        bret = setPresetLevel(duid, (ushort)(i + 1), dimVal[i]);
                        if (bret == false) return bret;
                    }
                    // The stopwatch restarts just before playback starts, so readDimVal's dms
                    // counts from that command.
                    stopWatch.Restart();
                    bret = setPresetLevel(duid, 65535, 0);
                    if (bret == false) return bret;
                }
                bret = readDimVal(duid, ref dimVal1, ref dms, ref curSceneNo);
                if (bret == false) return bret;
                // Example: nlp1 = 5 gives scene index 0, and nlp1 = 1 gives index 4.
                i = fadeUp.Length - nlp1;
                lastDimVal = dimVal1;
                // Sub-step count for this scene, val / 200 rounded up. Example: for i = 1, fadeUp
                // = 40 gives val = 4000 and nlp2 = 20, and 20 * 200 >= 4000 leaves it at 20. For
                // i = 0, val = 100 gives nlp2 = 0, and 0 < 100 raises it to 1.
                int val = fadeUp[i] * 100;
                nlp2 = val / (2 * 100);
                if(nlp2 * (2 * 100) < val) nlp2++;
            }
            else
            {
                i = fadeUp.Length - nlp1;
                // Timing windows in ms for scene i. Example: for i = 1 (fade 40, wait 60), vmax1 =
                // 4400, vmin1 = 3600 and vmax2 = 4000 + 6000 = 10000.
                int vmax1 = fadeUp[i] * 110;
                int vmin1 = fadeUp[i] * 90;
                int vmax2 = fadeUp[i] * 100 + waitTime[i] * 100;
                // Up to three reads. A failed read is retried, and if all three fail, bret stays
                // false and the run stops.
                for(int k = 0; k < 3; k++)
                {
                    bret = readDimVal(duid, ref dimVal1, ref dms, ref curSceneNo1);
                    if (bret == false) continue;////3-times
                    // The device already reports a different nonzero scene. This scene counts as
                    // done: the clock restarts, and nlp2 = 0 makes test() move to the next scene,
                    // with bret true from the read.
                    if (i + 1 != curSceneNo1 && curSceneNo1 > 0)
                    {///// do again
                        stopWatch.Restart();
                        nlp2 = 0;
                        break;
                    }
                    double diff1, diff2;
                    // diff1 is the share of the way from the baseline to the target; example:
                    // baseline 0, target 254, reading 127 gives 0.5. diff2 is (reading - target) /
                    // (next target - target), or just reading - target for the last scene.
                    // Division by zero in double gives infinity or NaN, not an exception.
                    diff1 = dimVal1 - lastDimVal;
                    diff1 /= dimVal[i] - lastDimVal;
                    diff2 = dimVal1 - dimVal[i];
                    if (i < fadeUp.Length - 1) diff2 /= dimVal[i + 1] - dimVal[i];
                    // A reading at the target moves the baseline onto it, so the next check waits
                    // for the scene to end.
                    if (dimVal1 == dimVal[i])
                    {////ready for check wit values
                        if (lastDimVal != dimVal1) lastDimVal = dimVal1;////to get dmstep
                    }
                    // At the target, the scene ends (nlp2 = 0 and the clock restarts) once the
                    // elapsed time is past fade plus wait or diff2 is positive. Otherwise the read
                    // passes and nlp2 is unchanged.
                    if (lastDimVal == dimVal[i])
                    {////checking progress
                        if (dms > vmax2 || diff2 > 0)
                        {
                            stopWatch.Restart();
                            nlp2 = 0;
                            bret = true;
                        }
                        break;
                    }
                    /// check for %
                    bret = (diff1 >= 0 && dms <= vmax1) ||
                        (diff2 >= 0 && dms >= vmin1);
                    // A read passes if it is on the way to the target within vmax1, or has moved
                    // on from it after at least vmin1. Each pass uses up one of the reads nlp2
                    // allows.
                    if (bret == true)
                    {
                        nlp2--;
                        break;
                    }
                    if (dimVal1 == dimVal[i])
                    {////ready for check wit values
                        if (lastDimVal != dimVal1) lastDimVal = dimVal1;////to get dmstep
                        else
                        {
                            if (dms > vmax2)
                            {
                                stopWatch.Restart();
                                nlp2 = 0;
                                bret = true;
                                break;
                            }
                        }
                    }
                }
            }
            return bret;
        }
        /// <summary>
        /// Blocks the calling thread for at least tms ms, sleeping 5 ms between checks, so it can
        /// run up to one sleep longer.
        /// </summary>
        void delay(int tms)
        {
            Stopwatch sw1 = new Stopwatch();
            sw1.Restart();
            while (sw1.ElapsedMilliseconds < tms)
                System.Threading.Thread.Sleep(5);
        }
        /// <summary>
        /// Checks fade timing on the first driver. On a fade's first call (nlp2 == 0), it drops the
        /// level to 0 with no fade, sets the fade time under test, raises the level to 254 and
        /// takes a baseline. Later calls check the average rise rate, one read per call. nlp1
        /// selects the fade, 5 down to 1.
        /// </summary>
        bool testFade(ref byte nlp1, ref int nlp2)
        {
            bool bret = false;
            byte[] fadetms = new byte[] { 2, 4, 5, 10, 20 };
            // dims sets how many reads a fade may take, 254 / dims rounded up. For every pair,
            // fadetms * dims is 20.
            int[] dims = new int[] { 10, 5, 4, 2, 1 };
            int i;
            double diff1;
            byte dimVal = 0;
            byte curSceneNo = 0;
            long dms = 0;
            ldrv = iDmxPort.getLdrv();
            if(ldrv.Count == 0)
            {
                outMsg("testRdmCmd => None dmx driver");
                return false;
            }
            duid = ldrv[0].uid;
            if (nlp2 == 0)
            {//// first only
                // Clamps the 10 from test() to 5, so the first fade uses fadetms[4] = 20.
                if (nlp1 > fadetms.Length) nlp1 = (byte)fadetms.Length;
                // Zero fade time and level 0 first, then a 50 ms pause, so the timed fade starts
                // from the bottom.
                bret = setFade(0, duid);
                if (bret == false) return bret;
                bret = iCmd.set_dmx_dim(0, nport);
                if (bret == false) return bret;
                delay(50);/// sleep 50ms
                // Next come the fade time under test and a target of 254. The stopwatch restarts
                // 100 ms after the level command.
                bret = setFade(fadetms[nlp1 - 1], duid);
                if (bret == false) return bret;
                bret = iCmd.set_dmx_dim(254, nport);
                if (bret == false) return bret;
                delay(100);
                stopWatch.Restart();
                bret = readDimVal(duid, ref dimVal, ref dms, ref curSceneNo);
                // Example: dims 10 gives 254 / 10 = 25, and because 25 * 10 < 254 it becomes 26.
                nlp2 = 254 / dims[nlp1 - 1];
                if(nlp2 * dims[nlp1 - 1] < 254) nlp2++;
                lastDimVal = dimVal;
            }
            else
            {
                // Interval in ms over which one level step is expected: fadetms * 10, for example
                // 200 ms for fadetms 20.
                int vmax1 = fadetms[nlp1 - 1] * 10;
                for (int k = 0; k < 3; k++)
                {
                    bret = readDimVal(duid, ref dimVal, ref dms, ref curSceneNo);
                    // A failed read is retried, up to three tries in all.
                    if (bret == false) continue;///// 3-times
                    diff1 = dimVal - lastDimVal;
                    // The first reading of 254 moves the baseline to 254, after diff1 has been
                    // taken from the old baseline. A second reading of 254 ends this fade with a
                    // pass.
                    if (dimVal == 254)
                    {////ready for check
                        if (lastDimVal != dimVal) lastDimVal = dimVal;////to get dmstep
                        else
                        {
                            nlp2 = 0;
                            bret = true;
                            break;
                        }
                    }
                    // Average rise per interval since the stopwatch restart. Example: vmax1 = 20
                    // and dms = 1000 give mms = 50, and a rise of 50 levels gives diff1 = 1.0,
                    // inside 0.9..1.1. Under one interval, mms is 1, so nothing is divided by
                    // zero.
                    long mms = dms < vmax1 ? 1 : dms / vmax1;
                    diff1 /= mms;
                    diff1 = Math.Round(diff1, 3, MidpointRounding.AwayFromZero);
                    outMsg("testFade => " + diff1);
                    bret = diff1 >= 0.9 && diff1 <= 1.1;
                    if (bret == true)
                    {
                        nlp2--;
                        break;
                    }
                    // A reading of 254 whose rate is out of range still ends this fade as a pass.
                    if (dimVal == 254)
                    {////fade up wrote ready
                        nlp2 = 0;
                        bret = true;
                        break;
                    }
                }
            }
            return bret;
        }
        /// <summary>
        /// Reads the device's current level and scene with a GET of PDMX_STARTUP_SCENE on uid, with
        /// a 105 ms timeout. On success, dimVal is reply byte 14 and curSceneNo is byte 17. On
        /// failure, the ref values keep what the caller passed in.
        /// </summary>
        bool readDimVal(ulong uid, ref byte dimVal, ref long dms, ref byte curSceneNo)
        {
            bool bret = false;
            int rxlen = MyRdm.RDM_PACKET_SIZE_MAX + 1;
            int txlen = 0;
            int tms = 25 + 80;
            byte h, l;
            // set_cmd builds a port-config read-register message in txbuf, and l is used as its
            // length, which is sent as the RDM parameter data.
            iCmd.set_cmd((byte)LABEL_MSG.LABEL_PORT_CONFIG, (byte)enum_WID_PORT_CONFIG.WID_PORT_CONFIG_READ_REG,0,null,txbuf, out h, out l, 0);
            txlen = l;
            duid = uid;
            cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
            pid = (ushort)ENUM_RND_EX_PID.PDMX_STARTUP_SCENE;//// d-1218: dim=000E(254=0FE0) scene=0011
            bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
            if (bret == true)
            {
                // The stopwatch reading minus a fixed 75 ms.
                dms = stopWatch.ElapsedMilliseconds - 25 - 50;
                dimVal = rxbuf[14];
                curSceneNo = rxbuf[17];
                outMsg("readDimVal => " + dimVal + " , " + dms + "ms, " + curSceneNo);
            }
            return bret;
        }
        /// <summary>
        /// SET of PDMX_OUTPUT_RESPONSE_TIME with one data byte and a 105 ms timeout. testFade sends
        /// 0 before dropping the level so the drop uses no fade time.
        /// </summary>
        bool setFade(byte fadetime, ulong uid)
        {
            bool bret = false;
            int rxlen = MyRdm.RDM_PACKET_SIZE_MAX + 1;
            int txlen = 0;
            int tms = 25 + 80;
            txbuf[txlen++] = fadetime;/// Output response time 0-255,fadetime*100ms
            duid = uid;
            cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
            pid = (ushort)ENUM_RND_EX_PID.PDMX_OUTPUT_RESPONSE_TIME;//// d-837
            bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
            outMsg("SET_COMMAND.PID_OUTPUT_RESPONSE_TIME => " + (bret == false ? "Fail" : "Pass"));
            return bret;
        }
        /// <summary>
        /// Returns the eb value plus i * dx rounded half away from zero, in byte arithmetic, so a
        /// sum above 255 wraps. Example: eb 10, i 9 and dx 2.0 give 28.
        /// </summary>
        byte getVal(byte i, float dx, enum_WID_PARA eb)
        {
            double val1 = i * dx;
            byte val2 = (byte)eb;
            val2 = (byte)(val2 + (byte)Math.Round(val1, 0, MidpointRounding.AwayFromZero));
            return val2;
        }
        /// <summary>
        /// Span per step, (max - min) / (n - 1) as a float, so step n - 1 reaches the max. Example:
        /// n 10 and a span of 18 give 2.0.
        /// </summary>
        float getdx(byte n, enum_WID_PARA eMax, enum_WID_PARA eMin)
        {
            float fret;
            fret = (int)eMax - (int)eMin;
            fret /= n - 1;
            return fret;
        }
        /// <summary>
        /// It can only move to TEST_STOP; a true result leaves tsta as the step set it.
        /// </summary>
        void checkBret(bool bret)
        {
            if(bret == false)
            {
                tsta = enum_TEST.TEST_STOP;
            }
        }
        /// <summary>
        /// One loopback exchange: random bytes go out with LABEL_LOOPBACK and must come back
        /// unchanged. i counts down from WIDGET_SEND2_NMAX, and the payload grows as i falls.
        /// </summary>
        bool testWidget(int tms, ref int i)
        {
            bool bret = false;
            int err = 0;
            bret = iDmxPort.getWidgetBufLen(ref wid_txLen, ref wid_rxLen);
            if(bret == false || wid_txLen == 0 || wid_rxLen == 0)
            {
                outMsg("getWidgetBufLen ... fail");
                return false;
            }
            // Example: wid_lenMax 512 and wid_txLen 65 give 512 / 64 = 8, and valid_len runs 32,
            // 64, ... 256 as i goes from 8 to 1.
            int WIDGET_SEND2_NMAX = wid_lenMax / (wid_txLen - 1);
            if (i == 0) i = WIDGET_SEND2_NMAX;
            LABEL_MSG label = LABEL_MSG.LABEL_LOOPBACK;
            int valid_len = (WIDGET_SEND2_NMAX - i + 1) * (wid_txLen - 1) / 2;
            setData(txbuf, valid_len);
            bret = iDmxPort.Write(label, txbuf, 0, valid_len);
            if (bret == false)
            {
                outMsg("Write->label:" + label + "..." + "return:" + err);
                return bret;
            }
            int rxlen = wid_lenMax;
            // Reads up to wid_lenMax bytes. rxlen and label come back from the reply.
            bret = iDmxPort.Read(ref label, rxbuf, 0, ref rxlen, tms);
            if (bret == false)
            {
                outMsg("Read->label:" + label + "..." + "Fail");
                return bret;
            }
            else
            {
                // A help reply is printed as ASCII and counts as a pass without any data compare.
                if (label == LABEL_MSG.LABEL_HELP_RSP)
                {
                    outMsg(Encoding.ASCII.GetString(rxbuf, 0, rxlen));
                }
                else
                {
                   // cmpData returns -1 when the first valid_len bytes match; otherwise it returns
                   // the index used in the mismatch message below.
                   err = MyUtil.cmpData(txbuf, 0, rxbuf, 0, valid_len);
                    bret = err == -1;
                    if (bret == false)
                    {
                        // On a mismatch, the count adds the bytes before the bad one plus 6, is
                        // printed, and is reset.
                        g_count += err + 7 - 1;
                        string msg = string.Format("{0} testWidget => txbuf[{1}] = {2} != rxbuf[{3}] = {4} / {5}", g_count, err, txbuf[err], err, rxbuf[err], valid_len);
                        outMsg(msg);
                        g_count = 0;
                        return bret;
                    }
                    else
                        g_count += valid_len + 7;////7=engtag(5)+label(1)+syncbyte(1)
                }
            }
            return true;
        }
        /// <summary>
        /// Sends one widget command per call, picked by i from 6 down to 1: help, info, uptime,
        /// serial number, set timing, get parameters. The return value is that of WidgetCmd or
        /// setWidPara, and the label check only decides whether a Pass line is logged. test()
        /// lowers i after each call.
        /// </summary>
        bool testWidgetCmd(int tms, ref int i)
        {
            bool bret = false;
            LABEL_MSG label;
            int rxlen = MyRdm.RDM_PACKET_SIZE_MAX + 1;
            if (i == 0)
            {
                i = 6;
            }

            if (i == 6)
            {
                label = LABEL_MSG.LABEL_HELP_REQ;
                bret = iDmxPort.WidgetCmd(ref label, txbuf, 0, rxbuf, ref rxlen, tms);
                if (bret == true && label == LABEL_MSG.LABEL_HELP_RSP)
                {
                    outMsg("LABEL_HELP_REQ => Pass");
                }
            }
            else if (i == 5)
            {
                label = LABEL_MSG.LABEL_INFO_REQ;
                bret = iDmxPort.WidgetCmd(ref label, txbuf, 0, rxbuf, ref rxlen, tms);
                if (bret == true && label == LABEL_MSG.LABEL_INFO_REQ)
                {
                    outMsg("LABEL_INFO_REQ => Pass");
                }
            }
            else if (i == 4)
            {
                label = LABEL_MSG.LABEL_UPTIME_REQ;
                bret = iDmxPort.WidgetCmd(ref label, txbuf, 0, rxbuf, ref rxlen, tms);
                if (bret == true && label == LABEL_MSG.LABEL_UPTIME_REQ)
                {
                    outMsg("LABEL_UPTIME_REQ => Pass");
                }
            }
            else if (i == 3)
            {
                label = LABEL_MSG.LABEL_GET_WIDGET_SN_REQ;
                bret = iDmxPort.WidgetCmd(ref label, txbuf, 0, rxbuf, ref rxlen, tms);
                if (bret == true && label == LABEL_MSG.LABEL_GET_WIDGET_SN_REQ)
                {
                    outMsg("LABEL_GET_WIDGET_SN => Pass");
                }
            }
            else if (i == 2)
            {
                // Sends the current wid_break, wid_mab and wid_outRate. In this phase they still
                // hold their field defaults.
                bret = iDmxPort.setWidPara(tms, wid_break, wid_mab, wid_outRate);
                outMsg("LABEL_SET_PARA_REQ => " + (bret == true ? "Pass" : "Fail"));
            }
            else if (i == 1)
            {
                label = LABEL_MSG.LABEL_GET_PARA_REQ;
                bret = iDmxPort.WidgetCmd(ref label, txbuf, 0, rxbuf, ref rxlen, tms);
                if (bret == true && label == LABEL_MSG.LABEL_GET_PARA_REQ)
                {
                    outMsg("LABEL_GET_PARA_REQ => Pass");
                }
            }
            return bret;
        }
        /// <summary>
        /// Fills the first len bytes with values 0..255 from a new Random on each call.
        /// </summary>
        void setData(byte[] buf, int len)
        {
            Random random = new Random();
            for (int i = 0; i < len; i++) buf[i] = (byte)random.Next(256);
        }
        /// <summary>
        /// Any message waiting on the port is appended first, so it shows before this line. NUL
        /// characters are removed, and a time stamp and the "RDM Test:" prefix are added.
        /// </summary>
        void outMsg(string str)
        {
            string msg = iDmxPort != null ? iDmxPort.getMsg() : null;
            if (msg != null)
                richTextBox1.AppendText(msg);
            string str1 = str.Replace("\0", "");
            richTextBox1.AppendText(MyUtil.gettime() + " RDM Test: " + str1 + "\n");
        }
        /// <summary>
        /// RDM-framed loopback. It applies the timing values, switches data toward the host with
        /// dmxtoHost(true), writes random data as an RDM message and checks that the reply data
        /// matches. Failures of setWidPara and dmxtoHost are only logged; the result comes from the
        /// write, read and compare.
        /// </summary>
        bool testRdm(int tms, byte ibreak, byte imab, byte irate, ref int i)
        {
            bool bret = false;
            int err = 0;
            bret = iDmxPort.getWidgetBufLen(ref wid_txLen, ref wid_rxLen);
            if (bret == false || wid_txLen == 0 || wid_rxLen == 0)
            {
                outMsg("getWidgetBufLen ... fail");
                return false;
            }
            bret = iDmxPort.setWidPara(tms, ibreak, imab, irate);
            if(bret == false) outMsg("iDmxPort.setWidPara ... fail");
            bret = dmxtoHost(true);
            if(bret == false) outMsg("dmxtoHost ... fail");
            // Caps the payload at 200, and the field keeps this value. Example: wid_txLen 65 gives
            // 200 / 64 = 3 sub-steps, with valid_len 96, 64 and 32 as i counts down.
            wid_lenMax = 200;
            int WIDGET_SEND2_NMAX = wid_lenMax / (wid_txLen - 1);
            // Fixed addressing values sent with the frame. Read takes the same variables by ref.
            byte dest_endpoint = 0x20;
            ushort dmxAddr = 0xA56A;
            LABEL_MSG label = LABEL_MSG.LABEL_RDM_DISC_RSP;
            byte status_id = 0;
            duid = MyRdm.buid;
            if (i == 0) i = WIDGET_SEND2_NMAX;
            int valid_len = i * (wid_txLen - 1) / 2;
            setData(txbuf, valid_len);
            bret = iDmxPort.Write(dest_endpoint, dmxAddr, duid, label, txbuf, 0, valid_len);
            if (bret == false)
            {
                outMsg("Write->label:" + label + "..." + "return:" + err);
                return bret;
            }
            // Read is given valid_len as the receive length.
            int rxlen = valid_len;
            bret = iDmxPort.Read(ref dest_endpoint, ref dmxAddr, ref duid, ref label, rxbuf, 0,
                ref rxlen, tms, ref status_id);
            if (bret == false)
            {
                outMsg("Read->label:" + label + "..." + "return:" + err);
                return false;
            }
            else
            {
                err = MyUtil.cmpData(txbuf, 0, rxbuf, 0, valid_len);
                bret = err == -1;
                if (bret == false)
                {
                    outMsg("testRdm => txbuf[" + err + "]=" + txbuf[err] + " != rxbuf[" + err + "]=" + rxbuf[err]);
                    return bret;
                }
            }
            return true;
        }
        /// <summary>
        /// Sends LABEL_MANUFACTURER_PARA with one byte: 0x5a for true, 0xa5 for false. It reports
        /// success whenever the reply label is not LABEL_HELP_RSP, and WidgetCmd's own return value
        /// is replaced.
        /// </summary>
        bool dmxtoHost(bool b)
        {
            LABEL_MSG label = LABEL_MSG.LABEL_MANUFACTURER_PARA;
            int i = 0, rxlen = 0;
            txbuf[i++] = b ? (byte)0x5a : (byte)0xa5;
            bool bret = iDmxPort.WidgetCmd(ref label, txbuf, i, rxbuf, ref rxlen, tms);
            if (label == LABEL_MSG.LABEL_HELP_RSP) bret = false;
            else bret = true;
            return bret;
        }
        /// <summary>
        /// Two sub-steps. When i is 2, it starts discovery with 0xffff and timeout tms. When i is
        /// 1, it polls isStopDiscover on each call, keeping i at 1 and returning true while
        /// discovery runs, and dropping i to 0 once it stops.
        /// </summary>
        bool testDiscDrv(int tms, ref int i)
        {
            bool bret = false;
            if (i == 0) i = 2; ////Widget config done,put to RDM
            if (i == 2)
            {//AN-153Q2
                bret = iDmxPort.startDiscover(0xffff, tms);
                i--;
            }
            else if (i == 1)
            {////discover 
                /// Ok,stop
                bret = iDmxPort.isStopDiscover();
                if (bret == true) i--;
                else bret = true;
            }
            return bret;
        }
        /// <summary>
        /// Address tests per driver. i runs 12 to 1, and for each i, j walks the drivers from the
        /// last down to index 0, one driver per call. i drops when j reaches -1, and the next call
        /// restarts j at the last driver. Steps 12 to 7 use PDMX_START_ADDRESS, and steps 6 to 1
        /// use pid 320.
        /// </summary>
        bool testDmxAddr(int tms, ref int i, ref int j)
        {
            bool bret = false;
            int rxlen = MyRdm.RDM_PACKET_SIZE_MAX + 1;
            int txlen = 0;
            ldrv = iDmxPort.getLdrv();
            if (ldrv.Count == 0)
            {
                outMsg("testDmxAddr => None dmx driver");
                return false;
            }
            if (i == 0)
            {
                i = 12;
                j = -1;
            }
            if (j == -1) j = ldrv.Count - 1;
            if (i == 12)
            {//// SET_COMMAND:PID_DMX_START_ADDRESS,
                // Saves the current start address in dmxAddr, sets 1, sends 513 with
                // RDM_NR_DATA_OUT_OF_RANGE as the expected reason, then reads back expecting 1.
                // The rejected 513 must leave the value unchanged.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                pid = (byte)enum_RDM_PID.PDMX_START_ADDRESS;//// d-240
                bret = iDmxPort.RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 0, 2, out dmxAddr);
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (byte)enum_RDM_PID.PDMX_START_ADDRESS;//// d-240
                txlen = MyUtil.val2buf(txbuf, 0, 2, 1);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_DMX_START_ADDRESS(min) => " + (bret == false ? "Fail" : "Pass"));
                txlen = MyUtil.val2buf(txbuf, 0, 2, 513);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_DMX_START_ADDRESS(513) => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                pid = (byte)enum_RDM_PID.PDMX_START_ADDRESS;//// d-240
                bret = iDmxPort.RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 0, 2, out uint val);
                outMsg("GET_COMMAND.PID_DMX_START_ADDRESS(?) => " + (bret == false || val != 1 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 11)
            {//// SET_COMMAND:PID_DMX_START_ADDRESS,
                // Same pattern as step 12, with 512 as the accepted value.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (byte)enum_RDM_PID.PDMX_START_ADDRESS;//// d-240
                txlen = MyUtil.val2buf(txbuf, 0, 2, 512);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_DMX_START_ADDRESS(max) => " + (bret == false ? "Fail" : "Pass"));
                txlen = MyUtil.val2buf(txbuf, 0, 2, 513);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_DMX_START_ADDRESS(513) => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 0, 2, out uint val);
                outMsg("GET_COMMAND.PID_DMX_START_ADDRESS(?) => " + (bret == false || val != 512 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 10)
            {//// SET_COMMAND:PID_DMX_START_ADDRESS,
                // Same pattern with 256 as the accepted value.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (byte)enum_RDM_PID.PDMX_START_ADDRESS;//// d-240
                txlen = MyUtil.val2buf(txbuf, 0, 2, 256);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_DMX_START_ADDRESS(max) => " + (bret == false ? "Fail" : "Pass"));
                txlen = MyUtil.val2buf(txbuf, 0, 2, 513);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_DMX_START_ADDRESS(513) => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 0, 2, out uint val);
                outMsg("GET_COMMAND.PID_DMX_START_ADDRESS(?) => " + (bret == false || val != 256 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 9)
            {//// SET_COMMAND:PID_DMX_START_ADDRESS,
                // Reverse order: 513 is rejected first, then 1 is accepted, and the read-back must
                // be 1.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (byte)enum_RDM_PID.PDMX_START_ADDRESS;//// d-240
                txlen = MyUtil.val2buf(txbuf, 0, 2, 513);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_DMX_START_ADDRESS(513) => " + (bret == false ? "Fail" : "Pass"));
                txlen = MyUtil.val2buf(txbuf, 0, 2, 1);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_DMX_START_ADDRESS(min) => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 0, 2, out uint val);
                outMsg("GET_COMMAND.PID_DMX_START_ADDRESS(?) => " + (bret == false || val != 1 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 8)
            {////SET_COMMAND:PID_DMX_START_ADDRESS,
                // Reverse order with 512 as the accepted value.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (byte)enum_RDM_PID.PDMX_START_ADDRESS;//// d-240
                txlen = MyUtil.val2buf(txbuf, 0, 2, 513);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_DMX_START_ADDRESS(513) => " + (bret == false ? "Fail" : "Pass"));
                txlen = MyUtil.val2buf(txbuf, 0, 2, 512);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_DMX_START_ADDRESS(max) => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 0, 2, out uint val);
                outMsg("GET_COMMAND.PID_DMX_START_ADDRESS(?) => " + (bret == false || val != 512 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 7)
            {////SET_COMMAND:PID_DMX_START_ADDRESS,
                // Reverse order with 256 as the accepted value.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (byte)enum_RDM_PID.PDMX_START_ADDRESS;//// d-240
                txlen = MyUtil.val2buf(txbuf, 0, 2, 513);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_DMX_START_ADDRESS(513) => " + (bret == false ? "Fail" : "Pass"));
                txlen = MyUtil.val2buf(txbuf, 0, 2, 256);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_DMX_START_ADDRESS(max) => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 0, 2, out uint val);
                outMsg("GET_COMMAND.PID_DMX_START_ADDRESS(?) => " + (bret == false || val != 256 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 6)
            {////SET_COMMAND:PID_DMX_BLOCK_ADDRESS,
                // Steps 6 to 1 repeat the same values on pid 320.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = 320;//// d-320
                txlen = MyUtil.val2buf(txbuf, 0, 2, 1);//// 1
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_DMX_BLOCK_ADDRESS(min) => " + (bret == false ? "Fail" : "Pass"));
                txlen = MyUtil.val2buf(txbuf, 0, 2, 513);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_DMX_BLOCK_ADDRESS(513) => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                // For pid 320 the value is read from reply bytes 2-3, while the start-address
                // steps read bytes 0-1.
                MyUtil.buf2val(rxbuf, 2, 2, out uint val);
                outMsg("GET_COMMAND.PID_DMX_BLOCK_ADDRESS(?) => " + (bret == false || val != 1 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 5)
            {////SET_COMMAND:PID_DMX_BLOCK,
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = 320;//// d-320
                txlen = MyUtil.val2buf(txbuf, 0, 2, 512);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_DMX_BLOCK_ADDRESS(max) => " + (bret == false ? "Fail" : "Pass"));
                txlen = MyUtil.val2buf(txbuf, 0, 2, 513);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_DMX_BLOCK_ADDRESS(513) => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 2, 2, out uint val);
                outMsg("GET_COMMAND.PID_DMX_BLOCK_ADDRESS(?) => " + (bret == false || val != 512 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 4)
            {////SET_COMMAND:PID_DMX_BLOCK,
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = 320;//// d-320
                txlen = MyUtil.val2buf(txbuf, 0, 2, 256);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_DMX_BLOCK_ADDRESS(max) => " + (bret == false ? "Fail" : "Pass"));
                txlen = MyUtil.val2buf(txbuf, 0, 2, 513);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_DMX_BLOCK_ADDRESS(513) => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 2, 2, out uint val);
                outMsg("GET_COMMAND.PID_DMX_BLOCK_ADDRESS(?) => " + (bret == false || val != 256 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 3)
            {////SET_COMMAND:PID_DMX_BLOCK,
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = 320;//// d-320
                txlen = MyUtil.val2buf(txbuf, 0, 2, 513);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_DMX_BLOCK_ADDRESS(513) => " + (bret == false ? "Fail" : "Pass"));
                txlen = MyUtil.val2buf(txbuf, 0, 2, 1);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_DMX_BLOCK_ADDRESS(min) => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 2, 2, out uint val);
                outMsg("GET_COMMAND.PID_DMX_BLOCK_ADDRESS(?) => " + (bret == false || val != 1 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 2)
            {////SET_COMMAND:PID_DMX_BLOCK,
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = 320;//// d-320
                txlen = MyUtil.val2buf(txbuf, 0, 2, 513);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_DMX_BLOCK_ADDRESS(513) => " + (bret == false ? "Fail" : "Pass"));
                txlen = MyUtil.val2buf(txbuf, 0, 2, 512);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_DMX_BLOCK_ADDRESS(max) => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 2, 2, out uint val);
                outMsg("GET_COMMAND.PID_DMX_BLOCK_ADDRESS(?) => " + (bret == false || val != 512 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 1)
            {////SET_COMMAND:PID_DMX_BLOCK,
                // The last step writes the address saved in step 12 back through pid 320 and
                // checks bytes 2-3 of the reply against it.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = 320;//// d-320
                txlen = MyUtil.val2buf(txbuf, 0, 2, 513);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_DMX_BLOCK_ADDRESS(513) => " + (bret == false ? "Fail" : "Pass"));
                txlen = MyUtil.val2buf(txbuf, 0, 2, dmxAddr);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_DMX_BLOCK_ADDRESS(max) => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 2, 2, out uint val);
                outMsg("GET_COMMAND.PID_DMX_BLOCK_ADDRESS(?) => " + (bret == false || val != dmxAddr ? "Fail" : "Pass"));
                j--;
            }
            // A sub-step ends only after the driver at index 0 has run it.
            if (j == -1) i--;
            return bret;
        }
        /// <summary>
        /// Resets rxlen to the maximum packet size + 1 before every call, so a short earlier reply
        /// does not shrink the next receive. Callers then read rxlen as the reply length. errReason
        /// is passed through: 0 where a normal reply is expected, a NACK reason where that
        /// rejection is expected.
        /// </summary>
        bool RdmCmd(byte cc, ushort pid, ulong duid, byte[] txbuf, int txlen, byte[] rxbuf, ref int rxlen, int tms, byte errReason)
        {
            rxlen = MyRdm.RDM_PACKET_SIZE_MAX + 1;
            bool bret = iDmxPort.RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, errReason);
            return bret;
        }
        /// <summary>
        /// When i is 4, DISC_MUTE goes to each driver in turn, and when i is 3, DISC_UN_MUTE does.
        /// Steps 2 and 1 send those two commands once to MyRdm.buid, with
        /// RDM_NR_MESSAGE_NOT_SUPPORTED as the expected reason. Setting j = -1 in steps 2 and 1
        /// makes each a single call.
        /// </summary>
        bool testDmxMute(int tms, ref int i, ref int j)
        {
            bool bret = false;
            int rxlen = MyRdm.RDM_PACKET_SIZE_MAX + 1;
            ldrv = iDmxPort.getLdrv();
            if (ldrv.Count == 0)
            {
                outMsg("testDmxMute => None dmx driver");
                return false;
            }
            if (i == 0)
            {
                i = 4;
                j = -1;
            }
            if (j == -1) j = ldrv.Count - 1;
            if (i == 4)
            {//// DISC_MUTE
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_DISC_REQ;
                pid = (ushort)enum_RDM_PID.PDISC_MUTE;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                // The logged Pass also needs a 2-byte reply, but the returned bret is RdmCmd's
                // result alone.
                outMsg("DISCOVERY_COMMAND.PID_DISC_MUTE(" + duid + (bret == false || rxlen != 2 ? ")=>Fail" : ")=>Pass"));
                j--;
            }
            else if (i == 3)
            {///// DISC_UN_MUTE,
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_DISC_REQ;
                pid = (ushort)enum_RDM_PID.PDISC_UN_MUTE;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                outMsg("DISCOVERY_COMMAND.PID_DISC_UN_MUTE(" + duid + (bret == false || rxlen != 2 ? ")=>Fail" : ")=>Pass"));
                j--;
            }
            else if (i == 2)
            {//// DISC_MUTE
                duid = MyRdm.buid;
                cc = (byte)enum_RDM_CC.RDM_CC_DISC_REQ;
                pid = (ushort)enum_RDM_PID.PDISC_MUTE;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_MESSAGE_NOT_SUPPORTED);//// suppose nack message
                outMsg("DISCOVERY_COMMAND.PID_DISC_MUTE(" + duid + (bret == false ? ")=>Fail" : ")=>Pass"));
                j = -1;
            }
            else if (i == 1)
            {/////BROADCAST, DISC_UN_MUTE,
                duid = MyRdm.buid;
                cc = (byte)enum_RDM_CC.RDM_CC_DISC_REQ;
                pid = (ushort)enum_RDM_PID.PDISC_UN_MUTE;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_MESSAGE_NOT_SUPPORTED);//// suppose nack message
                outMsg("DISCOVERY_COMMAND.PID_DISC_UN_MUTE(" + duid + (bret == false ? ")=>Fail" : ")=>Pass"));
                j = -1;
            }
            if (j == -1) i--;
            return bret;
        }
        /// <summary>
        /// Parameter tests per driver. i runs 14 to 1, and j walks the drivers as in testDmxAddr.
        /// Most steps set a value, send an out-of-range version expecting RDM_NR_DATA_OUT_OF_RANGE,
        /// then GET and compare. Each step returns the result of its last command; the earlier ones
        /// are only logged.
        /// </summary>
        bool testRdmCmd(int tms, ref int i, ref int j)
        {
            bool bret = false;
            int rxlen = MyRdm.RDM_PACKET_SIZE_MAX + 1;
            int txlen = 0;
            uint val;
            ldrv = iDmxPort.getLdrv();
            if (ldrv.Count == 0)
            {
                outMsg("testRdmCmd => None dmx driver");
                return false;
            }
            if (i == 0)
            {
                i = 14;
                j = -1;
            }
            if (j == -1) j = ldrv.Count - 1;
            if (i == 14)
            {////GET_COMMAND:PID_DMX_CURVE,
                // Saves the 1-byte curve in dmxCurve, applies factory defaults, then reads
                // PFACTORY_DEFAULTS back expecting 1.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                pid = (ushort)ENUM_RND_EX_PID.PDMX_CURVE;////835
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 0, 1, out dmxCurve);
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (byte)enum_RDM_PID.PFACTORY_DEFAULTS;//// c-0x90
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_FACTORY_DEFAULT => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 0, 1, out val);
                outMsg("GET_COMMAND.PID_FACTORY_DEFAULT(?) => " + (bret == false || val != 1 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 13)
            {///// GET_COMMAND:PID_LOCK_PIN
                // Reads the 2-byte lock PIN, sends it with lock state 1 to PLOCK_STATE, and reads
                // PLOCK_STATE back expecting 1. The PIN is copied into txbuf before the SET,
                // because the SET's reply overwrites rxbuf.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                pid = (ushort)ENUM_RND_EX_PID.PLOCK_PIN;//// d-1600
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                outMsg("GET_COMMAND.PID_LOCK_PIN => " + (bret == false || rxlen != 2 ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (ushort)ENUM_RND_EX_PID.PLOCK_STATE;//// d-1601
                txlen = MyUtil.buf2buf(txbuf, 0, rxbuf, 0, 2);
                txlen = MyUtil.val2buf(txbuf, txlen, 1, 1);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_LOCK_STATE => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 0, 1, out val);
                outMsg("GET_COMMAND.PID_LOCK_PIN(?) => " + (bret == false || val != 1 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 12)
            {///// GET_COMMAND:PID_LOCK_PIN
                // Same sequence with lock state 0, so the read-back must be 0.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                pid = (ushort)ENUM_RND_EX_PID.PLOCK_PIN;//// d-1600
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                outMsg("GET_COMMAND.PID_LOCK_PIN => " + (bret == false || rxlen != 2 ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (ushort)ENUM_RND_EX_PID.PLOCK_STATE;//// d-1601
                txlen = MyUtil.buf2buf(txbuf, 0, rxbuf, 0, 2);
                txlen = MyUtil.val2buf(txbuf, txlen, 1, 0);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_LOCK_STATE => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 0, 1, out val);
                outMsg("GET_COMMAND.PID_LOCK_PIN(?) => " + (bret == false || val != 0 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 11)
            {////SET_COMMAND:PID_DMX_CURVE,
                // Sets curve value 1 and reads it back.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (ushort)ENUM_RND_EX_PID.PDMX_CURVE;////835
                val = 1;
                txlen = MyUtil.val2buf(txbuf, 0, 1, val);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_CURVE(CURVE_LINEAR) => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                pid = (ushort)ENUM_RND_EX_PID.PDMX_CURVE;////835
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 0, 1, out val);
                outMsg("GET_COMMAND.PID_CURVE(?) => " + (bret == false || val != 1 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 10)
            {///// SET_COMMAND:PID_DMX_FAIL_MODE
                // Sends 7 bytes: 1, 2 and 3 as 2-byte values and 127 as one byte. Only the first 2
                // bytes are then set to 9, and the same 7 are resent expecting the out-of-range
                // NACK. Writing 1 back restores txbuf to the accepted data, which the GET reply
                // must match byte for byte.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (ushort)enum_RDM_PID.PDMX_FAIL_MODE;// d-321
                txlen = MyUtil.val2buf(txbuf, 0, 2, 1);/// 1
                txlen = MyUtil.val2buf(txbuf, txlen, 2, 2);//// 2
                txlen = MyUtil.val2buf(txbuf, txlen, 2, 3);//// 3
                txlen = MyUtil.val2buf(txbuf, txlen, 1, 127);//// 127
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_DMX_FAIL_MODE => " + (bret == false ? "Fail" : "Pass"));
                MyUtil.val2buf(txbuf, 0, 2, 9);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_DMX_FAIL_MODE(ER) => " + (bret == false ? "Fail" : "Pass"));
                MyUtil.val2buf(txbuf, 0, 2, 1);
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                int nret = MyUtil.cmpData(txbuf, 0, rxbuf, 0, txlen);
                outMsg("GET_COMMAND.PID_DMX_FAIL_MODE(?) => " + (bret == false || nret != -1 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 9)
            {//// SET_COMMAND:PID_DMX_STARTUP_MODE
                // Same pattern with 2, 4, 6 and 254, and 10 as the bad first field.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (ushort)enum_RDM_PID.PDMX_STARTUP_MODE;//// d-322
                txlen = MyUtil.val2buf(txbuf, 0, 2, 2);/// 2
                txlen = MyUtil.val2buf(txbuf, txlen, 2, 4);//// 4
                txlen = MyUtil.val2buf(txbuf, txlen, 2, 6);//// 6
                txlen = MyUtil.val2buf(txbuf, txlen, 1, 254);//// 254
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_DMX_STARTUP_MODE => " + (bret == false ? "Fail" : "Pass"));
                MyUtil.val2buf(txbuf, 0, 2, 10);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_DMX_STARTUP_MODE(ER) => " + (bret == false ? "Fail" : "Pass"));
                MyUtil.val2buf(txbuf, 0, 2, 2);
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                int nret = MyUtil.cmpData(txbuf, 0, rxbuf, 0, txlen);
                outMsg("GET_COMMAND.PID_DMX_STARTUP_MODE(?) => " + (bret == false || nret != -1 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 8)
            {///// GET_COMMAND:PID_DMX_PRESET_STATUS
                // Programs scene 3 with 10, 15, 200 and clear 0 (9 bytes), and scene 11 must be
                // rejected. The GET sends the 2-byte scene as data and compares the first 8 reply
                // bytes, leaving out the clear flag.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (ushort)enum_RDM_PID.PDMX_PRESET_STATUS;
                txlen = MyUtil.val2buf(txbuf, 0, 2, 3);//// scene
                txlen = MyUtil.val2buf(txbuf, txlen, 2, 10);//// up time
                txlen = MyUtil.val2buf(txbuf, txlen, 2, 15);//// down time
                txlen = MyUtil.val2buf(txbuf, txlen, 2, 200);//// wait time
                txlen = MyUtil.val2buf(txbuf, txlen, 1, 0);//// clear
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_PRESET_STATUS => " + (bret == false ? "Fail" : "Pass"));
                MyUtil.val2buf(txbuf, 0, 2, 11);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_PRESET_STATUS(ER) => " + (bret == false ? "Fail" : "Pass"));
                MyUtil.val2buf(txbuf, 0, 2, 3);
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 2, rxbuf, ref rxlen, tms, 0);
                int nret = MyUtil.cmpData(txbuf, 0, rxbuf, 0, txlen - 1);
                outMsg("GET_COMMAND.PID_PRESET_STATUS(?) => " + (bret == false || nret != -1 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 7)
            {///// PDMX_PRESET_PLAYBACK
                // Playback of scene 1 at level 150 (3 bytes), and scene 12 must be rejected. The
                // GET sends the 2-byte scene and compares all 3 bytes.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (ushort)enum_RDM_PID.PDMX_PRESET_PLAYBACK;
                txlen = MyUtil.val2buf(txbuf, 0, 2, 1);//// scene
                txlen = MyUtil.val2buf(txbuf, txlen, 1, 150);//// level
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_PRESET_PLAYBACK => " + (bret == false ? "Fail" : "Pass"));
                MyUtil.val2buf(txbuf, 0, 2, 12);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_PRESET_PLAYBACK(ER) => " + (bret == false ? "Fail" : "Pass"));
                MyUtil.val2buf(txbuf, 0, 2, 1);
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 2, rxbuf, ref rxlen, tms, 0);
                int nret = MyUtil.cmpData(txbuf, 0, rxbuf, 0, txlen);
                outMsg("GET_COMMAND.PID_PRESET_PLAYBACK(?) => " + (bret == false || nret != -1 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 6)
            {///// PDMX_MINIMUM_LEVEL
                // Writes 22016, 22016 and 1 (5 bytes) and expects the same 5 bytes back.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (ushort)enum_RDM_PID.PDMX_MINIMUM_LEVEL;
                txlen = MyUtil.val2buf(txbuf, 0, 2, 22016);
                txlen = MyUtil.val2buf(txbuf, txlen, 2, 22016);
                txlen = MyUtil.val2buf(txbuf, txlen, 1, 1);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_MINIMUM_LEVEL => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                int nret = MyUtil.cmpData(txbuf, 0, rxbuf, 0, txlen);
                outMsg("GET_COMMAND.PID_MINIMUM_LEVEL(?) => " + (bret == false || nret != -1 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 5)
            {///// PDMX_MAXIMUM_LEVEL
                // Writes a maximum of 0 but expects 22016 back, the value step 6 wrote. txbuf is
                // rebuilt with 22016 after the GET for the compare.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (ushort)enum_RDM_PID.PDMX_MAXIMUM_LEVEL;
                txlen = MyUtil.val2buf(txbuf, 0, 2, 0);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_MAXIMUM_LEVEL => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                txlen = MyUtil.val2buf(txbuf, 0, 2, 22016);
                int nret = MyUtil.cmpData(txbuf, 0, rxbuf, 0, txlen);
                outMsg("GET_COMMAND.PID_MAXIMUM_LEVEL(?) => " + (bret == false || nret != -1 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 4)
            {///// PDMX_MAXIMUM_LEVEL
                // Sets 65024 and expects the same 2 bytes back.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (ushort)enum_RDM_PID.PDMX_MAXIMUM_LEVEL;
                txlen = MyUtil.val2buf(txbuf, 0, 2, 65024);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_MAXIMUM_LEVEL => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                int nret = MyUtil.cmpData(txbuf, 0, rxbuf, 0, txlen);
                outMsg("GET_COMMAND.PID_MAXIMUM_LEVEL(?) => " + (bret == false || nret != -1 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 3)
            {///// PLOCK_PIN
                // Reads the current PIN, then sets a new PIN of 1234 followed by the old PIN
                // copied from the reply (4 bytes), and reads back expecting 1234.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                pid = (ushort)ENUM_RND_EX_PID.PLOCK_PIN;//// d-1600
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                outMsg("GET_COMMAND.PID_LOCK_PIN => " + (bret == false || rxlen != 2 ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                txlen = MyUtil.val2buf(txbuf, 0, 2, 1234);
                txlen = MyUtil.buf2buf(txbuf, txlen, rxbuf, 0, 2);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_LOCK_PIN => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 0, 2, out val);
                outMsg("GET_COMMAND.PID_LOCK_PIN(?) => " + (bret == false || val != 1234 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 2)
            {///// SET_COMMAND:PID_MODULATION_FREQUENCY
                // On pid 839, the 1-byte value 9 must be rejected as out of range, and 3 is
                // accepted and read back.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = 839;
                txlen = MyUtil.val2buf(txbuf, 0, 1, 9);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, (byte)enum_RDM_NACK_REASON.RDM_NR_DATA_OUT_OF_RANGE);
                outMsg("SET_COMMAND.PID_MODULATION_FREQUENCY(ER) => " + (bret == false ? "Fail" : "Pass"));
                txlen = MyUtil.val2buf(txbuf, 0, 1, 3);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("SET_COMMAND.PID_MODULATION_FREQUENCY(OK) => " + (bret == false ? "Fail" : "Pass"));
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                bret = RdmCmd(cc, pid, duid, txbuf, 0, rxbuf, ref rxlen, tms, 0);
                MyUtil.buf2val(rxbuf, 0, 1, out val);
                outMsg("GET_COMMAND.PID_MODULATION_FREQUENCY(?) => " + (bret == false || val != 3 ? "Fail" : "Pass"));
                j--;
            }
            else if (i == 1)
            {///// GET_COMMAND:PID_MODULATION_FREQUENCY_DESC
                // GET of pid 840 with one data byte, 8. The reply must start with 0x08, and bytes
                // 5 to rxlen are logged as ASCII with "Hz". Then the curve saved in step 14 is
                // written back, and only that SET's result is returned.
                duid = ldrv[j].uid;
                cc = (byte)enum_RDM_CC.RDM_CC_GET_COMMAND;
                pid = 840;
                txlen = MyUtil.val2buf(txbuf, 0, 1, 8);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                outMsg("GET_COMMAND.PID_MODULATION_FREQUENCY_DESC(?) => " + (bret == false || rxbuf[0] != 0x08 ? "Fail" : "Pass"));
                if (bret == true)
                {
                    outMsg(Encoding.ASCII.GetString(rxbuf, 5, rxlen - 5) + "Hz");
                }
                cc = (byte)enum_RDM_CC.RDM_CC_SET_COMMAND;
                pid = (ushort)ENUM_RND_EX_PID.PDMX_CURVE;////835
                txlen = MyUtil.val2buf(txbuf, 0, 1, dmxCurve);
                bret = RdmCmd(cc, pid, duid, txbuf, txlen, rxbuf, ref rxlen, tms, 0);
                j--;
            }
            if (j == -1) i--;
            return bret;
        }
    }
}
