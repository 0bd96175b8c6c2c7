using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Etype_MainSurface;
using GalritraDataLib;

namespace Galritra.Objects
{
    /// <summary>
    /// The strips of one layer: for each input strip its three sections (top, middle, bottom), for
    /// each output strip its three output sections, and a VCA strip per slot. All are made when
    /// the controller is built, on the UI thread, so handlers on other threads only look them up.
    /// </summary>
    public class StripController
    {
        private readonly TopControls[] Tops;
        private readonly MiddleControls[] Middles;
        private readonly BottomControls[] Bottoms;
        private readonly TopControlsOutputChannels[] OutputTops;
        private readonly MiddleControlsOutputChannels[] OutputMiddles;
        private readonly BottomControlsOutputChannels[] OutputBottoms;
        private readonly VCAstrip[] VcaStrips;

        /// <summary>
        /// The items placed on this layer, one per strip slot (empty for the main layer).
        /// </summary>
        public List<LayerLibItem.Libitem> Items = new List<LayerLibItem.Libitem>();

        public StripController(MainSurfaceDm surface, int inputStrips, int outputStrips)
        {
            Tops = new TopControls[inputStrips];
            Middles = new MiddleControls[inputStrips];
            Bottoms = new BottomControls[inputStrips];
            VcaStrips = new VCAstrip[inputStrips];
            for (int i = 0; i < inputStrips; i++)
            {
                Tops[i] = new TopControls(surface);
                Middles[i] = new MiddleControls();
                Bottoms[i] = new BottomControls();
                VcaStrips[i] = new VCAstrip();
            }
            OutputTops = new TopControlsOutputChannels[outputStrips];
            OutputMiddles = new MiddleControlsOutputChannels[outputStrips];
            OutputBottoms = new BottomControlsOutputChannels[outputStrips];
            for (int i = 0; i < outputStrips; i++)
            {
                OutputTops[i] = new TopControlsOutputChannels();
                OutputMiddles[i] = new MiddleControlsOutputChannels();
                OutputBottoms[i] = new BottomControlsOutputChannels();
            }
        }

        public TopControls SingleTopControl(int strip) { return Tops[strip]; }
        public MiddleControls SingleMiddleControl(int strip) { return Middles[strip]; }
        public BottomControls SingleBottomControl(int strip) { return Bottoms[strip]; }
        public MiddleControlsOutputChannels SingleMiddleControlOutput(int strip) { return OutputMiddles[strip]; }
        public TopControlsOutputChannels SingleTopControlOutputCUSTOM(int strip) { return OutputTops[strip]; }
        public MiddleControlsOutputChannels SingleMiddleControlOutputCUSTOM(int strip) { return OutputMiddles[strip]; }
        public BottomControlsOutputChannels SingleBottomControlOutputCUSTOM(int strip) { return OutputBottoms[strip]; }
        public VCAstrip SingleVCAStripControlCustom(int strip) { return VcaStrips[strip]; }

        /// <summary>
        /// The slot showing the given input channel (isInput) or output channel; -1 when the layer
        /// does not show it.
        /// </summary>
        public int GetStripChannelIndex(int channel, bool isInput)
        {
            for (int slot = 0; slot < Items.Count; slot++)
            {
                LayerLibItem.Libitem item = Items[slot];
                bool input = item.Type == LayerLibItem.Libitem.Types.Input || item.Type == LayerLibItem.Libitem.Types.Channel || item.Type == LayerLibItem.Libitem.Types.Mixstrip;
                if (input == isInput && item.Number == channel)
                {
                    return slot;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// The multichannel window: the main layer's strips and, beside them, the custom strips.
    /// </summary>
    public class MultiChannelView : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// The main layer has a strip per input channel and per output channel (mix, outputs and
        /// extra slots); the custom layer one per multichannel slot.
        /// </summary>
        public MultiChannelView(MainSurfaceDm surface)
        {
            myStripController = new StripController(surface, BaseObject.MaxInputChannels, BaseObject.MaxMixChannels + BaseObject.MaxOutputChannels + BaseObject.NumberOfExtraSlots);
            CustomStripController = new StripController(surface, BaseObject.NumberOfMultiChannelSlots, BaseObject.NumberOfMultiChannelSlots);
            WindowStyle = WindowStyle.None;
            Content = new Grid();
        }

        /// <summary>Strips of the main layer.</summary>
        public StripController myStripController { get; private set; }

        /// <summary>Strips of the custom layer.</summary>
        public StripController CustomStripController { get; private set; }

        /// <summary>Number of custom strips and the side they are on.</summary>
        public int StripOffsett { get; private set; }
        public bool StripsOnLeft { get; private set; }
        public string CustomLayerName { get; private set; }

        /// <summary>Pop-out windows owned by this view, moved out of view together.</summary>
        public readonly List<Window> PopOutWindows = new List<Window>();

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyUpdate(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Moves every pop-out window of this view off the screen.</summary>
        public void MoveOutOfViewWindows()
        {
            foreach (Window window in PopOutWindows)
            {
                window.Top = SurfaceDevice.MainScreen.OffScreenPositionTop;
                SurfacePopOutWindow popOut = window as SurfacePopOutWindow;
                if (popOut != null)
                {
                    popOut.IsShown = false;
                }
            }
        }

        /// <summary>
        /// Shows numberofStrips custom strips (the given layer) on the left or right side.
        /// </summary>
        public void SetStripOffsett(int numberofStrips, bool onLeftSide, List<LayerLibItem.Libitem> customLayer, string layerName, bool redraw)
        {
            StripOffsett = numberofStrips;
            StripsOnLeft = onLeftSide;
            CustomLayerName = layerName;
            CustomStripController.Items = customLayer ?? new List<LayerLibItem.Libitem>();
            if (redraw)
            {
                NotifyUpdate("StripOffsett");
            }
        }
    }
}
