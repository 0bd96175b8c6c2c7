using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Etype_MainSurface;

// Stand-ins for the surface's strip controls (WPF views that the surface uses but no file holds):
// each holds the parts and values its callers use, laid out as plain WPF controls.
namespace Galritra.Objects
{
    /// <summary>Input gain control of a strip.</summary>
    public class InputGainObj : UserControl
    {
        public bool StereoChannelModeValue { get; set; }
    }

    /// <summary>Input pan (left/right) control of a strip.</summary>
    public class PanLeftRightObj : UserControl
    {
        public bool StereoChannelModeValue { get; set; }
    }

    /// <summary>Output pan control of an output strip.</summary>
    public class OutputPanObj : UserControl
    {
        /// <summary>True when the strip's bus is in matrix mode.</summary>
        public bool GUIDisplayMatrixMode_Value { get; set; }
    }

    /// <summary>The channel name label of an output strip.</summary>
    public class ChannelNameLabel : Label
    {
        public string TextValue_Value
        {
            get { return Content as string; }
            set { Content = value; }
        }
    }

    /// <summary>A bus send of an input strip: left and right halves of one bus pair.</summary>
    public class BusControlSmall : UserControl
    {
        public string BusA_LeftName_Value { get; set; }
        public string BusA_RightName_Value { get; set; }
        public int BusA_LeftMode_Value { get; set; }
        public int BusA_RightMode_Value { get; set; }
        public int BusAStereo_Value { get; set; }
        public bool BusStereoChannel_Value { get; set; }
    }

    /// <summary>A matrix send row of an output strip.</summary>
    public class BusControlSmallOutput : UserControl
    {
        public string BusA_LeftName_Value { get; set; }
    }

    /// <summary>A matrix send row of the matrix send window.</summary>
    public class BusControlOutput : UserControl
    {
        public string BusA_LeftName_Value { get; set; }
    }

    /// <summary>Top section of an input strip (gain, dynamics, EQ).</summary>
    public class TopControls : UserControl
    {
        public readonly InputGainObj TopControls_InputGainControl = new InputGainObj();

        public TopControls(MainSurfaceDm surface)
        {
            myMainSurfaceDm = surface;
            Content = TopControls_InputGainControl;
        }

        public MainSurfaceDm myMainSurfaceDm { get; private set; }
    }

    /// <summary>Middle section of an input strip: one bus send per bus pair and the talkback ident.</summary>
    public class MiddleControls : UserControl
    {
        private readonly List<BusControlSmall> BusControls = new List<BusControlSmall>();
        public readonly Label TalkBackIdent = new Label { Content = "TB", Visibility = Visibility.Collapsed };

        public MiddleControls()
        {
            StackPanel panel = new StackPanel();
            for (int i = 0; i < BaseObject.MaxOutputChannels / 2; i++)
            {
                BusControlSmall bus = new BusControlSmall();
                BusControls.Add(bus);
                panel.Children.Add(bus);
            }
            panel.Children.Add(TalkBackIdent);
            Content = panel;
        }

        public BusControlSmall getBusControl(int index)
        {
            return BusControls[index];
        }
    }

    /// <summary>Bottom section of an input strip (pan, name).</summary>
    public class BottomControls : UserControl
    {
        public readonly PanLeftRightObj LeftRightCtrl = new PanLeftRightObj();
        public readonly Label StripeChannelName = new Label();

        public BottomControls()
        {
            Resources.Add("MonoChannelColorResource", new SolidColorBrush(Colors.DimGray));
            Resources.Add("MonoChannelColorResourceFG", new SolidColorBrush(Colors.White));
            Resources.Add("LinkedChannelColorResource", new SolidColorBrush(Colors.SteelBlue));
            Resources.Add("LinkedChannelColorResourceFG", new SolidColorBrush(Colors.White));
            Resources.Add("StereoChannelColorResource", new SolidColorBrush(Colors.DarkGreen));
            Resources.Add("StereoChannelColorResourceFG", new SolidColorBrush(Colors.White));
            Resources.Add("TalkBackChannelColorResource", new SolidColorBrush(Colors.Gold));
            Resources.Add("TalkBackChannelColorResourceFG", new SolidColorBrush(Colors.Black));
            StackPanel panel = new StackPanel();
            panel.Children.Add(LeftRightCtrl);
            panel.Children.Add(StripeChannelName);
            Content = panel;
        }

        /// <summary>0 mono, 1 linked, 2 stereo, 4 talkback.</summary>
        public int ChannelMode { get; set; }
        public bool EnableTalkBack { get; set; }
    }

    /// <summary>Top section of an output strip.</summary>
    public class TopControlsOutputChannels : UserControl
    {
        public readonly UserControl TopControlsOutputChannels_FGQControl = new UserControl();
        public readonly UserControl TopControlsOutputChannels_TrimControl = new UserControl();
        public readonly UserControl topctrlOutputCompressor = new UserControl();

        public TopControlsOutputChannels()
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(TopControlsOutputChannels_TrimControl);
            panel.Children.Add(topctrlOutputCompressor);
            panel.Children.Add(TopControlsOutputChannels_FGQControl);
            Content = panel;
        }
    }

    /// <summary>Middle section of an output strip: one matrix row per output, named BusContrOutput1...</summary>
    public class MiddleControlsOutputChannels : UserControl
    {
        private readonly List<BusControlSmallOutput> BusControls = new List<BusControlSmallOutput>();
        public readonly StackPanel stckPanel = new StackPanel();

        public MiddleControlsOutputChannels()
        {
            NameScope.SetNameScope(this, new NameScope());
            for (int i = 0; i < BaseObject.MaxOutputChannels; i++)
            {
                BusControlSmallOutput row = new BusControlSmallOutput { Name = "BusContrOutput" + (i + 1) };
                RegisterName(row.Name, row);
                BusControls.Add(row);
                stckPanel.Children.Add(row);
            }
            Content = stckPanel;
        }

        public bool MatrixStrip { get; set; }
        public bool MonitorStrip { get; set; }
        public bool LCRStrip { get; set; }
        public bool PhonesStrip { get; set; }
        public bool MonitorLRStrip { get; set; }
        public bool WedgeStrip { get; set; }

        public BusControlSmallOutput getBusControl(int index)
        {
            return BusControls[index];
        }
    }

    /// <summary>Bottom section of an output strip (pan, name, the lines joining a stereo pair).</summary>
    public class BottomControlsOutputChannels : UserControl
    {
        public readonly OutputPanObj OutputPanCtrl = new OutputPanObj();
        public readonly ChannelNameLabel StripeChannelNameOutput = new ChannelNameLabel { Width = 118 };
        public readonly Line lineLeft = new Line();
        public readonly Line lineRight = new Line();

        public BottomControlsOutputChannels()
        {
            Resources.Add("BottomAuxMode", new SolidColorBrush(Colors.Orange));
            Resources.Add("BottomGroupMode", new SolidColorBrush(Colors.DarkBlue));
            Resources.Add("BottomMatrixMode", new SolidColorBrush(Colors.LightGreen));
            StackPanel panel = new StackPanel();
            panel.Children.Add(OutputPanCtrl);
            panel.Children.Add(lineLeft);
            panel.Children.Add(StripeChannelNameOutput);
            panel.Children.Add(lineRight);
            Content = panel;
        }

        public bool MonitorStrip { get; set; }
    }

    /// <summary>A VCA strip.</summary>
    public class VCAstrip : UserControl { }
}
