/*
 * Binds the output, matrix and VCA strips of an open custom layer to their on-screen WPF controls,
 * and keeps those strips' names, stereo widths, matrix-mode visuals and mode colours in step with
 * the main strips. CustomOutput and CustomVCA take a prepared control object for a layer slot,
 * register it in the custom lists and in CustomStripsinMap, and fill its WindObjMap so
 * state-variable ids resolve to controls. ClearCustomLayer empties the custom lists under the same
 * CustomLayerMutexMS that CustomVCA holds. The Update methods walk CurrentCustSurface in order,
 * using a running counter as the strip position in the custom layout. Item numbers are mapped back
 * to main-strip controls or bus rows through offsets of MaxMixChannels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Galritra;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using CDC_Globals;
using System.Windows.Controls;
using System.Threading;
using GalritraDataLib;
using System.ComponentModel;
using Galritra.Objects;
using static GalritraDataLib.LayerLibItem;
using System.Windows.Threading;
using System.Windows.Media;
using System.Runtime;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace Etype_MainSurface
{
     public partial class MainSurfaceDm : SurfaceDevice, INotifyPropertyChanged
    {
        /// <summary>
        /// Sets up the output strip and its matrix row for custom layer slot layernum: remaps the
        /// channel number, rebuilds both WindObjMaps, registers both objects and labels the strip
        /// by which channel range the number falls in.
        /// </summary>
        private void CustomOutput(int channumber, int layernum, String LayerName)
        {
            // Later steps use the remapped number for OpObjIndex and for choosing the strip label,
            // so this has to run first.
            channumber = getMonitorNumber(LayerName, channumber); //get Realchannumber for Monitor

            //get the output ctrl:
            OutputChannelCtrlObj OutputCtrl = this.CustomOutputObjects[layernum]; //picked the right controlobject here
            // OpObjIndex links the control object to the real channel.
            OutputCtrl.OpObjIndex = channumber;

            //reset them to also let new assignments go through
            OutputCtrl.oldLeftMain = 255;
            OutputCtrl.oldLeftInsert = 255;
            OutputCtrl.oldRightMain = 255;
            OutputCtrl.oldRightInsert = 255;
            // Clearing first means the map holds only the entries added below for this call, even
            // when the same layer slot is set up again.
            OutputCtrl.WindObjMap.Clear();

            this.CustomOutputCtrls.Add(OutputCtrl); //here it gets added to the customoutputctrllist and in the customupdatematrixctrl prua goes to not pr to update it in the main layer.
            // CustomStripsinMap receives both the output object and, further down, its matrix
            // object, so it holds every custom object added by these setup methods.
            this.CustomStripsinMap.Add(OutputCtrl);

            // All three control groups come from the same layer slot, so every id mapped below
            // points at controls of one strip.
            TopControlsOutputChannels topctrloutput = MyMultiChannelWindow.CustomStripController.SingleTopControlOutputCUSTOM(layernum);
            BottomControlsOutputChannels btmctrloutput = MyMultiChannelWindow.CustomStripController.SingleBottomControlOutputCUSTOM(layernum);
            MiddleControlsOutputChannels middlectrloutput = MyMultiChannelWindow.CustomStripController.SingleMiddleControlOutputCUSTOM(layernum);
            //Create the wind objmap
            //Look for the right Control on the surface based on OutputCtrl.OpObjIndex
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)24, topctrloutput.TopControlsOutputChannels_FGQControl);
            // Many state ids share one target control, so an update for any of them reaches the
            // same top control.
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)23, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)21, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)26, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)27, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)28, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)25, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)29, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)31, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)32, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)33, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)30, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)35, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)36, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)37, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)34, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)39, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)40, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)41, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)38, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)42, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)44, topctrloutput.TopControlsOutputChannels_FGQControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)43, topctrloutput.TopControlsOutputChannels_FGQControl);

            //TrimControl
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)17, topctrloutput.TopControlsOutputChannels_TrimControl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)15, topctrloutput.TopControlsOutputChannels_TrimControl);
            // Id 295 maps to the whole top control group rather than to one child control, as do
            // 293, 294 and 19 for the bottom group further down.
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)295, topctrloutput);

            // These ids all resolve to the pan control in the bottom group.
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)2, btmctrloutput.OutputPanCtrl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)6, btmctrloutput.OutputPanCtrl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)9, btmctrloutput.OutputPanCtrl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)11, btmctrloutput.OutputPanCtrl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)13, btmctrloutput.OutputPanCtrl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)8, btmctrloutput.OutputPanCtrl);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)293, btmctrloutput);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)294, btmctrloutput);
            // Id 296 resolves to the compressor part of the top group.
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)296, topctrloutput.topctrlOutputCompressor);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)19, btmctrloutput);
            OutputCtrl.WindObjMap.Add((OutputChannelCtlSvIds)297, btmctrloutput.OutputPanCtrl);

            //get matrix output control
            OutputChannelCtrlObjBus OutputMatrixCtrl = this.CustomOutputMatrixObjects[layernum];
            // The matrix object has its own WindObjMap, rebuilt from empty in the bus loop at the
            // end of this method.
            OutputMatrixCtrl.WindObjMap.Clear();
            this.CustomMatrixCtrls.Add(OutputMatrixCtrl);
            this.CustomStripsinMap.Add(OutputMatrixCtrl);

            //proper labeling of the mix channel namelabels depen on the setting of the mix left, mix right mix center levels
            //we need to get the busstatevariable name here

            //take these states too for the matrix
            BusControlSmallOutput outputbus;
            // Filled by the TryGetValue calls in the bus loop; declared here for use in that loop.
            StateVarsString MyBusStateName;

            //take these states too for the matrix
            if (channumber < MaxMixChannels)
            {
                //set the busname label to the busarray name depending on the index
                if (channumber == 0)
                    btmctrloutput.StripeChannelNameOutput.TextValue_Value = BusLMixLeftBusName.Data.ToString();
                // Numbers 0, 1 and 2 each take their label from a fixed bus-name state; other
                // numbers below MaxMixChannels keep their current label.
                if (channumber == 1)
                    btmctrloutput.StripeChannelNameOutput.TextValue_Value = BusRMixRightBusName.Data.ToString();
                if (channumber == 2)
                    btmctrloutput.StripeChannelNameOutput.TextValue_Value = BusCMixLeftBusName.Data.ToString();
            }
            else if (channumber >= MaxOutputChannels + MaxMixChannels) //the monitor channels
            {
                // Monitor strips show no bus sends, so every bus control in the middle group is
                // hidden.
                for (int i = 0; i < MaxOutputChannels; i++)
                    middlectrloutput.getBusControl(i).Visibility = Visibility.Hidden;

                // Both the middle and bottom groups are flagged so they can act on monitor strips.
                middlectrloutput.MonitorStrip = true;
                btmctrloutput.MonitorStrip = true;
                // The five numbers from MaxOutputChannels + MaxMixChannels upward get fixed labels
                // in order: Monitor L, R, C, then Phone L, R. Higher numbers keep their current
                // label.
                if (channumber == MaxOutputChannels + MaxMixChannels)
                {
                    btmctrloutput.StripeChannelNameOutput.TextValue_Value = "Monitor L";
                }
                else if (channumber == MaxOutputChannels + MaxMixChannels + 1)
                {
                    btmctrloutput.StripeChannelNameOutput.TextValue_Value = "Monitor R";
                }
                else if (channumber == MaxOutputChannels + MaxMixChannels + 2)
                {
                    btmctrloutput.StripeChannelNameOutput.TextValue_Value = "Monitor C";
                }
                else if (channumber == MaxOutputChannels + MaxMixChannels + 3)
                {
                    btmctrloutput.StripeChannelNameOutput.TextValue_Value = "Phone L";
                }
                else if (channumber == MaxOutputChannels + MaxMixChannels + 4)
                {
                    btmctrloutput.StripeChannelNameOutput.TextValue_Value = "Phone R";
                }
            }
            else
            {
                StateVarsString outdata;
                // Output channels come after the mix channels, so subtracting MaxMixChannels turns
                // the number into the key for MapIndexName.
                MapIndexName.TryGetValue(channumber - MaxMixChannels, out outdata);
                btmctrloutput.StripeChannelNameOutput.TextValue_Value = outdata.Data.ToString();
            }


            // The id counters start at 48, 45 and 47 and each grows by offset after every bus, so
            // each bus gets three ids from its own block of four.
            int i1 = 0;
            int rowleft = 48; //first button is AUX
            int rowright = 45;
            int rowbus = 47;
            int offset = 4;

            // i1 rises in step with i2, so bus control i2 is labelled with MapIndexName entry i2.
            for (int i2 = 0; i2 < MaxOutputChannels; i2++)
            {
                outputbus = middlectrloutput.getBusControl(i2);
                MapIndexName.TryGetValue(i1++, out MyBusStateName);
                outputbus.BusA_LeftName_Value = (String)MyBusStateName.Data;

                //Map it to Windobjmap
                OutputMatrixCtrl.WindObjMap.Add((OutputChannelCtlSvIds)rowleft, outputbus);
                // Worked ids: bus 0 gets 48, 45 and 47; bus 1 gets 52, 49 and 51; bus 2 gets 56,
                // 53 and 55. All three ids resolve to that bus's control.
                OutputMatrixCtrl.WindObjMap.Add((OutputChannelCtlSvIds)rowright, outputbus);
                OutputMatrixCtrl.WindObjMap.Add((OutputChannelCtlSvIds)rowbus, outputbus);

                //set next row
                rowleft += offset;
                // Moving all three counters by 4 keeps the same left, right and bus spacing in
                // every block.
                rowright += offset;
                rowbus += offset;

            }

        }
        /// <summary>
        /// Setup Custom VCA, update the VCACtrlObj VCACtrls set
        /// </summary>
        private void CustomVCA(int channumber, int layernum)
        {
            // The flag is cleared before the mutex is taken, so it is reset even when the wait
            // times out.
            this.CustomassignmentsMade = false;
            // Waits at most five seconds for CustomLayerMutexMS, the same mutex ClearCustomLayer
            // uses, so setup and clearing never overlap. On timeout no VCA state is changed.
            if (!CustomLayerMutexMS.WaitOne(TimeSpan.FromSeconds(5)))
                throw new TimeoutException("VCACtrlMutex Mutex timed out.");

            try
            {

                // The VCA object for the slot is reused. Clearing its strip list keeps it to the
                // single strip added below.
                VCADisplayObj vcactrl = this.CustomVCAObjects[layernum];
                vcactrl.DisplayedVCAStrips.Clear();
                this.CustomVCACtrls.Add(vcactrl);
                this.CustomStripsinMap.Add(vcactrl);
                // The strip is added to DisplayedVCAStrips before MapSVIdsToWndObjMap runs,
                // because that call builds the map from this list.
                VCAstrip vCAstrip1 = MyMultiChannelWindow.CustomStripController.SingleVCAStripControlCustom(layernum);
                vcactrl.DisplayedVCAStrips.Add(vCAstrip1);

                vcactrl.MapSVIdsToWndObjMap(); //this must be here..cause with this you will not need VCACustomAssignmentsMade and vcactrl.displayvcastrip.add()

            }
            finally
            {
                // Released in finally so an exception during setup still frees the mutex for later
                // calls. A Mutex must be released by the thread that took it.
                CustomLayerMutexMS.ReleaseMutex();
            }

        }

        /// <summary>
        /// Empties the five custom control lists under CustomLayerMutexMS and throws
        /// TimeoutException if the mutex is not free within five seconds. CustomStripsinMap and the
        /// layer-slot objects are left as they are.
        /// </summary>
        public void ClearCustomLayer()
        {
            if (!CustomLayerMutexMS.WaitOne(TimeSpan.FromSeconds(5)))
                throw new TimeoutException("CustomLayerMutexMS Mutex timed out.");

            try
            {

                // The lists are cleared inside the try, so a failure while clearing still reaches
                // the ReleaseMutex in finally.
                this.CustomInputCtrls.Clear();
                this.CustomOutputCtrls.Clear();
                this.CustomBusCtrls.Clear();
                this.CustomMatrixCtrls.Clear();
                this.CustomVCACtrls.Clear();
            }
            finally
            {
                CustomLayerMutexMS.ReleaseMutex();
            }
        }


        //BUSnames CUSTOM
        private void UpdateCustomBusRowNmes(bool leftname, int busindex, String str, int nameindex, int Realindex)
        {

            // i counts every item in CurrentCustSurface, whatever its type, so it equals the
            // strip's position in the custom layout.
            int i = 0;
            // With no custom layer open the method changes nothing.
            if (ScreenOffsett > 0) //this means a custom layer is openend
            {
                //in the ordered mix strip and busarray strip will appear
                foreach (Libitem _item in CurrentCustSurface) // Loop through List with filecontent from xml.
                {
                    // Only mix strips and bus arrays show bus names. Other item types only advance
                    // the position counter.
                    switch (_item.Type) // Get Layeritem type
                    {
                        case Libitem.Types.Mixstrip:
                            // On a mix strip the name goes to bus row busindex, on the left or
                            // right side depending on leftname.
                            MiddleControls middlectrl = this.MyMultiChannelWindow.CustomStripController.SingleMiddleControl(i);

                            if (leftname)
                            {
                                middlectrl.getBusControl(busindex).BusA_LeftName_Value = (String)str;
                            }
                            else
                            {
                                middlectrl.getBusControl(busindex).BusA_RightName_Value = (String)str;
                            }


                            break;
                        // A bus array item gets the new text as its strip label only when its
                        // Number equals nameindex. The bus-row updates after this run for every
                        // bus array item.
                        case Libitem.Types.Busarray:
                            if (nameindex == _item.Number)
                            {
                                BottomControlsOutputChannels bottomctrl = this.MyMultiChannelWindow.CustomStripController.SingleBottomControlOutputCUSTOM(i);
                                bottomctrl.StripeChannelNameOutput.TextValue_Value = (String)str;
                            }

                            MiddleControlsOutputChannels middlectrl_output;
                            // The middle control at position i holds the row of bus sends that is
                            // renamed below.
                            middlectrl_output = this.MyMultiChannelWindow.CustomStripController.SingleMiddleControlOutputCUSTOM(i); //wir holen uns das middle control



                            // Each extended matrix window is renamed only when it exists and
                            // IsShown is true. Realindex selects the bus control there, the same
                            // index used for the middle row.
                            if (matrixextendwnd_left != null)
                                if (matrixextendwnd_left.IsShown)
                                {
                                    BusControlOutput MatrixBusctrl_left = matrixextendwnd_left.getBusControl(Realindex);
                                    MatrixBusctrl_left.BusA_LeftName_Value = (String)str;
                                }
                            if (matrixextendwnd_right != null)
                                if (matrixextendwnd_right.IsShown)
                                {

                                    BusControlOutput MatrixBusctrl_right = matrixextendwnd_right.getBusControl(Realindex);
                                    MatrixBusctrl_right.BusA_LeftName_Value = (String)str;
                                }


                            // Only the left-name field of the bus control is set here, whatever
                            // leftname says.
                            BusControlSmallOutput OutputBus = middlectrl_output.getBusControl(Realindex);
                            OutputBus.BusA_LeftName_Value = (String)str; //here the busnames in the order mix main matrix have to be changed
                            break;
                        default:
                            break;
                    }
                    // Incremented after the switch, so every item type moves the position on by
                    // one.
                    i++;
                }
            }
        }

        //BUSnames CUSTOM
        private void UpdateCustomBusStereoTitle(int BusNumber, int stereoval, int chanindex)
        {
            // Handles a bus switched between stereo and mono. When it is stereo the left strip's
            // name spans both strips and the right strip's name is hidden; otherwise each strip
            // shows its own name.
            if (ScreenOffsett > 0) //this means a custom layer is openend
            {
                // Without a custom strip controller there are no custom strips to change.
                if (MyMultiChannelWindow.CustomStripController == null)
                    return; //we dont have the busconsole open at all

                // Bus BusNumber uses channels 2*BusNumber + MaxMixChannels and the next one. For
                // example, bus 2 uses MaxMixChannels + 4 and MaxMixChannels + 5.
                // GetStripChannelIndex returns the layout position of each, or -1 when it is not
                // in the layout.
                int leftbuschanindex = MyMultiChannelWindow.CustomStripController.GetStripChannelIndex((2 * BusNumber) + MaxMixChannels, false);
                int rightbuschanindex = MyMultiChannelWindow.CustomStripController.GetStripChannelIndex((2 * BusNumber) + 1 + MaxMixChannels, false);

                // The true flag looks up the mix-strip position for chanindex instead of an
                // output-strip position.
                int middlectrlindex = MyMultiChannelWindow.CustomStripController.GetStripChannelIndex(chanindex, true);

                //try to find the SingleMiddlectrl and set the stereo val for this control
                if (middlectrlindex != -1)
                {
                    MiddleControls middlectrl = MyMultiChannelWindow.CustomStripController.SingleMiddleControl(middlectrlindex);

                    // The mix strip's stereo flag is set even when the bus strips are not in the
                    // layout.
                    middlectrl.getBusControl(BusNumber).BusAStereo_Value = stereoval; //use this
                }

                // Both halves must be in the layout for the paired widths below to mean anything.
                if (leftbuschanindex == -1 || rightbuschanindex == -1)
                    return; //With this return we dont execute the hiding of the left or right part of the labels at all...i think thats totally acceptable cause we dont need busses at all in the layout


                //here we need to set the buscontrol information in the middlefader as well
                BottomControlsOutputChannels btmctrloutpL = MyMultiChannelWindow.CustomStripController.SingleBottomControlOutputCUSTOM(leftbuschanindex);
                // The layout positions found above select the bottom controls of the left and
                // right bus strips.
                BottomControlsOutputChannels btmctrloutpR = MyMultiChannelWindow.CustomStripController.SingleBottomControlOutputCUSTOM(rightbuschanindex);

                // A missing bottom control for either side ends the call before any width is
                // changed.
                if (btmctrloutpL == null || btmctrloutpR == null)
                    return;

                // Stereo: the left name widens to 238 to cover both strips, and the right name
                // gets zero width and full transparency. The divider lines on the shared edge are
                // hidden.
                if (stereoval == 1)
                {
                    // Dispatcher.Invoke runs the changes synchronously on the thread that owns the
                    // pan control, so this method can be called from a non-UI thread.
                    btmctrloutpL.OutputPanCtrl.Dispatcher.Invoke(new Action(() =>
                    {
                        btmctrloutpL.StripeChannelNameOutput.Width = 238;
                        btmctrloutpR.StripeChannelNameOutput.Width = 0;
                        btmctrloutpR.StripeChannelNameOutput.Opacity = 0;
                        btmctrloutpR.lineLeft.Opacity = 0;
                        btmctrloutpL.lineRight.Opacity = 0;
                    }));
                }
                else
                {

                    // Mono: each name returns to 118 wide and the dividers and right name become
                    // visible again.
                    btmctrloutpL.OutputPanCtrl.Dispatcher.Invoke(new Action(() =>
                    {
                        btmctrloutpL.StripeChannelNameOutput.Width = 118;
                        btmctrloutpR.StripeChannelNameOutput.Width = 118;
                        btmctrloutpR.lineLeft.Opacity = 1;
                        btmctrloutpL.lineRight.Opacity = 1;
                        btmctrloutpR.StripeChannelNameOutput.Opacity = 1;
                    }));
                }
            }
        }
        /// <summary>
        /// Reapplies stereo or mono widths for every bus array in the custom layout, reading each
        /// bus's stereo flag from the main strip controller, not the custom one.
        /// </summary>
        public void UpdateAllBUSwidths()
        {
            foreach (Libitem _item in CurrentCustSurface)
            {

                switch (_item.Type)
                {
                    case Libitem.Types.Busarray:

                        MiddleControls middlectrl = this.MyMultiChannelWindow.myStripController.SingleMiddleControl(_item.Number);
                        // Two channels share one bus, so (Number - MaxMixChannels) / 2 gives the
                        // bus index. For example, Number = MaxMixChannels + 5 gives 5 / 2 = 2.
                        int stereoval = middlectrl.getBusControl((_item.Number - MaxMixChannels) / 2).BusAStereo_Value;
                        // chanindex 0 means the mix-strip lookup inside UpdateCustomBusStereoTitle
                        // always uses channel 0.
                        UpdateCustomBusStereoTitle((_item.Number - MaxMixChannels) / 2, stereoval, 0);
                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Refreshes matrix-mode visuals and name colours on custom output strips after a bus mode
        /// change. It first updates the strip for indval, then walks the whole custom layout to
        /// mirror the main strips' matrix state.
        /// </summary>
        public void UpdateCustomBusAppearance(int busA_leftmodval, int busA_rightmodval, int busindex, bool leftbus, int indval)
        {
            // Any exception thrown in the body, including a lookup below that finds no control, is
            // caught and logged, so the caller never sees it.
            try

            {
                if (ScreenOffsett > 0)
                {
                    BottomControlsOutputChannels btmctrloutoutput;

                    if (MyMultiChannelWindow.CustomStripController == null)
                        return;
                    // Layout position of the strip for channel indval, or -1 when that channel is
                    // not on the custom layer.
                    int busstripindex = MyMultiChannelWindow.CustomStripController.GetStripChannelIndex(indval, false);

                    string ctrl1, ctrl2 = "";
                    object outctrl;

                    ctrl1 = "BusContrOutput";
                    ctrl2 = "BusControlOutput";

                    int i = 0;

                    MiddleControlsOutputChannels middstripctrloutput;

                    // Only output channels (indval at or above MaxMixChannels) that are in the
                    // layout are switched directly.
                    if (indval >= MaxMixChannels && busstripindex != -1)
                    {

                        middstripctrloutput = MyMultiChannelWindow.CustomStripController.SingleMiddleControlOutputCUSTOM(busstripindex);
                        btmctrloutoutput = MyMultiChannelWindow.CustomStripController.SingleBottomControlOutputCUSTOM(busstripindex);

                        // Mode value 2 is matrix mode. The left mode counts when leftbus is set,
                        // otherwise the right mode. For example, leftbus true with busA_leftmodval
                        // 2 turns matrix mode on.
                        if ((busA_leftmodval == 2 & leftbus) || (busA_rightmodval == 2 && !leftbus))
                        {



                            middstripctrloutput.MatrixStrip = true;
                            btmctrloutoutput.OutputPanCtrl.Dispatcher.Invoke(new Action(() =>
                            {
                                btmctrloutoutput.OutputPanCtrl.GUIDisplayMatrixMode_Value = true; //also change lables in bottm strip and vutubevisible or invischekc out
                            }));
                            middstripctrloutput.stckPanel.Visibility = Visibility.Hidden;

                        }
                        else
                        {
                            middstripctrloutput.stckPanel.Visibility = Visibility.Visible;
                            middstripctrloutput.MatrixStrip = false;
                            btmctrloutoutput.OutputPanCtrl.Dispatcher.Invoke(new Action(() =>
                            {
                                btmctrloutoutput.OutputPanCtrl.GUIDisplayMatrixMode_Value = false; //also change lables in bottm strip and vutubevisible or invischekc out
                            }));
                        }



                    }

                    //get current matrix usage..and stripeusage lookup table
                    int[] StripMatrixUsagelookup = new int[(MaxOutputChannels + MaxMixChannels)];
                    // Builds a table from the main strips: entry n is 1 when main output strip n
                    // is in matrix mode, else 0. It covers both mix and output channels.
                    for (int i2 = 0; i2 < MaxOutputChannels + MaxMixChannels; i2++)
                    {
                        MiddleControlsOutputChannels straiptOutputctrl = MyMultiChannelWindow.myStripController.SingleMiddleControlOutput(i2);
                        if (straiptOutputctrl.MatrixStrip)
                            StripMatrixUsagelookup[i2] = 1;
                        else
                            StripMatrixUsagelookup[i2] = 0;
                    }

                    // i again counts every layout item, so it is the custom strip position for the
                    // item being handled.
                    foreach (Libitem _item in CurrentCustSurface)
                    {
                        switch (_item.Type)
                        {
                            ///Check if there is a monitor and hide th EQ block
                            case Libitem.Types.Monitorcontrol:
                                // Monitor strips never show the EQ stack and are never in matrix
                                // mode.
                                MiddleControlsOutputChannels monitorctrl = (MiddleControlsOutputChannels)MyMultiChannelWindow.CustomStripController.SingleMiddleControlOutputCUSTOM(i); //wir holen uns das middle control 
                                monitorctrl.stckPanel.Visibility = Visibility.Hidden;
                                monitorctrl.MatrixStrip = false;
                                break;
                            case Libitem.Types.Busarray:

                                // The custom strip at position i is matched with the main-strip
                                // controls for the item's own Number, and takes its state from
                                // them.
                                middstripctrloutput = MyMultiChannelWindow.CustomStripController.SingleMiddleControlOutputCUSTOM(i); //wir holen uns das middle control 
                                MiddleControlsOutputChannels middstripctrloutput_fromlibitem = MyMultiChannelWindow.myStripController.SingleMiddleControlOutput(_item.Number);
                                MiddleControls middlectrl_fromlibitem = MyMultiChannelWindow.myStripController.SingleMiddleControl(_item.Number);

                                if (_item.Type != Libitem.Types.Monitorcontrol) //Default ctrl in the lib item number etc would give m the busflags from the first non monitor ctrl again this is only for mixstrip to get these values
                                {//just for busarray to get the states of the actual number to apply them to the current strip
                                    // The parameters are overwritten with the main strip's modes
                                    // for this item's bus. The colour call below and later loop
                                    // passes use these values, not the caller's.
                                    busA_leftmodval = middlectrl_fromlibitem.getBusControl((_item.Number - MaxMixChannels) / 2).BusA_LeftMode_Value; //now we need them in the row according to the busarray
                                    busA_rightmodval = middlectrl_fromlibitem.getBusControl((_item.Number - MaxMixChannels) / 2).BusA_RightMode_Value;


                                    // Odd item numbers count as the left bus and even ones as the
                                    // right bus when choosing which mode sets the name colour.
                                    if (IsOdd(_item.Number))
                                    {
                                        leftbus = true;
                                    }
                                    else
                                    {
                                        leftbus = false;
                                    }
                                    // Passing i colours the custom strip at this layout position.
                                    this.UpdateCUSTOMOutputStripNameColor(busA_leftmodval, busA_rightmodval, i, leftbus);
                                }

                                ///Check if there is a Busses on the Custom surface and see if theyre in matrix mode => set all appropriate strips accordingly
                                //with this all lefts will be shown here
                                if (_item.Number < MaxMixChannels + MaxOutputChannels)
                                {

                                    // When the main strip is in matrix mode the custom strip
                                    // copies that state, with the same three steps used for indval
                                    // above.
                                    if (middstripctrloutput_fromlibitem.MatrixStrip) //means this bus is in matrix mode
                                    {
                                        middstripctrloutput.MatrixStrip = true; //mark the strip as in matrix mode

                                        btmctrloutoutput = MyMultiChannelWindow.CustomStripController.SingleBottomControlOutputCUSTOM(i);
                                        btmctrloutoutput.OutputPanCtrl.Dispatcher.Invoke(new Action(() =>
                                        {
                                            btmctrloutoutput.OutputPanCtrl.GUIDisplayMatrixMode_Value = true; //also change lables in bottm strip and vutubevisible or invischekc out
                                        }));
                                        middstripctrloutput.stckPanel.Visibility = Visibility.Hidden;
                                    }
                                    else
                                    {
                                        string ctrlname;

                                        //iterate over all busses
                                        for (int bus = 0; bus < MaxOutputChannels; bus++)
                                        {
                                            // Controls are looked up by name with a 1-based
                                            // suffix, so bus 0 is BusContrOutput1.
                                            ctrlname = ctrl1 + (bus + 1).ToString();
                                            outctrl = middstripctrloutput.FindName(ctrlname);
                                            // A bus send row stays visible only when the matching
                                            // output strip (bus + MaxMixChannels) is in matrix
                                            // mode.
                                            if (StripMatrixUsagelookup[bus + MaxMixChannels] == 1)
                                            {
                                                (outctrl as BusControlSmallOutput).Visibility = Visibility.Visible;
                                            }
                                            else
                                            {
                                                (outctrl as BusControlSmallOutput).Visibility = Visibility.Hidden;
                                            }

                                        }
                                        // In a shown extended matrix window, the two controls for
                                        // busindex are hidden. Their suffixes are 2*busindex - 1
                                        // and 2*busindex, so busindex 3 hides BusControlOutput5
                                        // and BusControlOutput6.
                                        if (matrixextendwnd_left != null)
                                            if (matrixextendwnd_left.IsShown)
                                            {
                                                ctrlname = ctrl2 + ((busindex * 2)-1).ToString();
                                                outctrl = matrixextendwnd_left.BusList.Find(x => x.Name == ctrlname);
                                                (outctrl as BusControlOutput).Visibility = Visibility.Hidden;
                                                ctrlname = ctrl2 + ((busindex * 2) ).ToString();
                                                outctrl = matrixextendwnd_left.BusList.Find(x => x.Name == ctrlname);
                                                (outctrl as BusControlOutput).Visibility = Visibility.Hidden;
                                            }
                                        // The right extended window gets the same two controls
                                        // hidden as the left one.
                                        if (matrixextendwnd_right != null)
                                            if (matrixextendwnd_right.IsShown)
                                            {
                                                ctrlname = ctrl2 + ((busindex * 2) - 1).ToString();
                                                outctrl = matrixextendwnd_right.BusList.Find(x => x.Name == ctrlname);
                                                (outctrl as BusControlOutput).Visibility = Visibility.Hidden;
                                                ctrlname = ctrl2 + ((busindex * 2)).ToString();
                                                outctrl = matrixextendwnd_right.BusList.Find(x => x.Name == ctrlname);
                                                (outctrl as BusControlOutput).Visibility = Visibility.Hidden;
                                            }
                                    }
                                }
                               

                                break;
                            default:
                                break;
                        }
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text is written through the Enterprise Library logger under
                // the process name from the class settings.
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(ex.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
        }

        //BUSnames CUSTOM
        private void UpdateCUSTOMOutputStripNameColor(int busA_leftmodval, int busA_rightmodval, int busnum, bool leftnameval)
        {
            if (ScreenOffsett > 0)
            {
                // Starts as a new, empty brush; when the mode is not 0, 1 or 2 it stays that way.
                // Its default color is fully transparent, and the text colour is left unchanged.
                SolidColorBrush change_col = new SolidColorBrush();
                //we need the busnum here to get the in this case busnum 1+2 strip and apply the lefts mode to the left ofthsi strip the right to the right
                BottomControlsOutputChannels bottomctrloutput;
                // leftnameval decides whether the left or the right mode sets the colour. busnum
                // is the custom layout position of the strip.
                if (leftnameval)
                {
                    bottomctrloutput = MyMultiChannelWindow.CustomStripController.SingleBottomControlOutputCUSTOM(busnum);
                    if (bottomctrloutput != null)
                    {
                        // Mode 0 uses the BottomAuxMode resource with black text, mode 1
                        // BottomGroupMode with white text, and mode 2 BottomMatrixMode with black
                        // text.
                        if (busA_leftmodval == 0)
                        {
                            change_col = (SolidColorBrush)bottomctrloutput.FindResource("BottomAuxMode");
                            bottomctrloutput.StripeChannelNameOutput.Foreground = Brushes.Black;
                        }
                        else if (busA_leftmodval == 1)
                        {
                            change_col = (SolidColorBrush)bottomctrloutput.FindResource("BottomGroupMode");
                            bottomctrloutput.StripeChannelNameOutput.Foreground = Brushes.White;
                        }
                        else if (busA_leftmodval == 2)
                        {
                            change_col = (SolidColorBrush)bottomctrloutput.FindResource("BottomMatrixMode");
                            bottomctrloutput.StripeChannelNameOutput.Foreground = Brushes.Black;
                        }
                        // The chosen brush is applied even when no branch matched.
                        bottomctrloutput.StripeChannelNameOutput.Background = change_col;
                    }
                }
                else //right bus needed
                {
                    bottomctrloutput = MyMultiChannelWindow.CustomStripController.SingleBottomControlOutputCUSTOM(busnum);
                    if (bottomctrloutput != null)
                    {
                        if (busA_rightmodval == 0)
                        {
                            change_col = (SolidColorBrush)bottomctrloutput.FindResource("BottomAuxMode");
                            bottomctrloutput.StripeChannelNameOutput.Foreground = Brushes.Black;
                        }
                        else if (busA_rightmodval == 1)
                        {
                            change_col = (SolidColorBrush)bottomctrloutput.FindResource("BottomGroupMode");
                            bottomctrloutput.StripeChannelNameOutput.Foreground = Brushes.White;
                        }
                        else if (busA_rightmodval == 2)
                        {
                            change_col = (SolidColorBrush)bottomctrloutput.FindResource("BottomMatrixMode");
                            bottomctrloutput.StripeChannelNameOutput.Foreground = Brushes.Black;
                        }
                        bottomctrloutput.StripeChannelNameOutput.Background = change_col;
                    }
                }
            }
        }
        /// <summary>
        /// Copies a bus mode value into the matching bus row of every mix strip in the custom
        /// layout, on the left or right side depending on leftname.
        /// </summary>
        private void UpdateCUSTOMMiddlebusModes(int busindex, bool leftname, int str)
        {
            // As in the other layout walks, i advances for every item, so it stays equal to the
            // layout position of the mix strip.
            int i = 0;
            foreach (Libitem _item in CurrentCustSurface) // Loop through List with filecontent from xml.
            {
                switch (_item.Type) // Get Layeritem type
                {
                    case Libitem.Types.Mixstrip:
                        MiddleControls middlectrl = this.MyMultiChannelWindow.CustomStripController.SingleMiddleControl(i);

                        if (leftname)
                        {
                            // busindex is 1-based here: busindex 1 updates bus control 0.
                            middlectrl.getBusControl(busindex - 1).BusA_LeftMode_Value = (int)str;
                        }
                        else
                        {
                            middlectrl.getBusControl(busindex - 1).BusA_RightMode_Value = (int)str;
                        }

                        break;
                    default:
                        break;
                }
                i++;
            }

        }


    }
}
