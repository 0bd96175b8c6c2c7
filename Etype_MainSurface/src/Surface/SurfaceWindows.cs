using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Galritra;
using static Galritra.Objects.StateVariablesIds;

namespace Galritra.Objects
{
    /// <summary>
    /// A surface pop-out window that is shown by sliding it onto the screen and hidden by moving it
    /// off the screen (MainScreen.OffScreenPositionTop).
    /// </summary>
    public class SurfacePopOutWindow : Window
    {
        public SurfacePopOutWindow()
        {
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;
            Top = SurfaceDevice.MainScreen.OffScreenPositionTop;
        }

        /// <summary>
        /// Whether the window is on the screen.
        /// </summary>
        public bool IsShown { get; set; }

        /// <summary>
        /// Moves the window off the screen.
        /// </summary>
        protected void MoveOffScreen()
        {
            Top = SurfaceDevice.MainScreen.OffScreenPositionTop;
            IsShown = false;
        }
    }

    /// <summary>Bus send window of an input strip.</summary>
    public class BusExtendedWnd : SurfacePopOutWindow
    {
        public void CloseBusExtendedWnd()
        {
            MoveOffScreen();
        }
    }

    /// <summary>Matrix send window of an output strip: one bus row per output.</summary>
    public class BusExtendedWndOutput : SurfacePopOutWindow
    {
        public readonly List<BusControlOutput> BusList = new List<BusControlOutput>();

        public BusExtendedWndOutput()
        {
            StackPanel rows = new StackPanel();
            for (int i = 1; i <= BaseObject.MaxOutputChannels; i++)
            {
                BusControlOutput row = new BusControlOutput { Name = "BusControlOutput" + i };
                BusList.Add(row);
                rows.Children.Add(row);
            }
            Content = rows;
        }

        public BusControlOutput getBusControl(int index)
        {
            return BusList[index];
        }
    }

    /// <summary>Bus setup window.</summary>
    public class BusesSetupWndIW : SurfacePopOutWindow
    {
        public void CloseBusesSettingsWnd()
        {
            MoveOffScreen();
        }
    }

    /// <summary>Channel setup window; it follows the screen it was launched from.</summary>
    public class ChannelsSetupWndIW : SurfacePopOutWindow
    {
        public bool IsOnLeftScreen { get; set; }
        public bool IsOnSideCarScreen { get; set; }
        public int ScreenIndex { get; set; }

        public void CloseChannelSettingsWnd()
        {
            BeginAnimation(TopProperty, null);
            MoveOffScreen();
        }

        /// <summary>
        /// While a VCA pop-out is active on this window's screen the window is disabled.
        /// </summary>
        public void VCAPopoutActive(bool active, int screenIndex)
        {
            if (screenIndex == ScreenIndex)
            {
                IsEnabled = !active;
            }
        }
    }

    /// <summary>VCA and mute setup window.</summary>
    public class VcaSetupWindowIW : SurfacePopOutWindow
    {
        public void Close_VCA_MUTE_Window()
        {
            MoveOffScreen();
        }
    }

    /// <summary>Cue-ripple parameter selection window.</summary>
    public class CueRippleSelectionFrameWnd : SurfacePopOutWindow
    {
    }

    /// <summary>Fader data pop-up bar.</summary>
    public class DataPopupInfoBar : SurfacePopOutWindow
    {
        public void Enable()
        {
            IsEnabled = true;
            IsShown = true;
        }

        /// <summary>Drops the bar at once, without animation.</summary>
        public void displayDownFast()
        {
            BeginAnimation(TopProperty, null);
            IsEnabled = false;
            MoveOffScreen();
        }
    }

    /// <summary>A 16-cell horizontal OLED display window.</summary>
    public class HozOledDisplay16 : SurfacePopOutWindow
    {
    }

    /// <summary>One bus of the multi-bus bar.</summary>
    public class MultiBusDisplay : UserControl
    {
        private byte selected = 0xFF;

        /// <summary>0 when the bus is selected, 0xFF when not.</summary>
        public byte Selected_Value
        {
            get { return selected; }
            set { selected = value; Opacity = value == 0 ? 1.0 : 0.5; }
        }
    }

    /// <summary>
    /// The multi-bus bar: one display per output bus, copy/paste buttons and the bus GEQ.
    /// </summary>
    public class MultiBusInfoBar : SurfacePopOutWindow
    {
        public readonly MultiBusDisplay[] BusDisplayArray;
        public readonly Button CopyFromBus_btn = new Button { Content = "Copy from\n     Bus" };
        public readonly Button Paste_btn = new Button { Content = "Paste" };
        private GraphicEQExtendedWnd GEQWindow;

        public MultiBusInfoBar()
        {
            StackPanel bar = new StackPanel { Orientation = Orientation.Horizontal };
            BusDisplayArray = new MultiBusDisplay[BaseObject.MaxOutputChannels];
            for (int i = 0; i < BusDisplayArray.Length; i++)
            {
                BusDisplayArray[i] = new MultiBusDisplay();
                bar.Children.Add(BusDisplayArray[i]);
            }
            bar.Children.Add(CopyFromBus_btn);
            bar.Children.Add(Paste_btn);
            Content = bar;
            SelectedBusProperty = 255;
        }

        public SurfaceDevice MySurfaceDM { get; set; }
        public int SelectedBusProperty { get; set; }
        public StateVariableIDs.OutputChannelBusWidths BusWidth { get; set; }
        public StateVariableIDs.OutputChannelBusModes ShowBusPanMode { get; set; }
        public bool ShowBusPans { get; set; }
        public bool ShowGEQProperty { get; set; }

        /// <summary>True while the bus GEQ window is open.</summary>
        public bool GEQ_InFocus
        {
            get { return GEQWindow != null; }
        }

        /// <summary>Opens the GEQ of the selected bus beside the multichannel window.</summary>
        public void CreateGEQ(int left, SurfaceDevice surface)
        {
            KillGEQ();
            MySurfaceDM = surface;
            GEQWindow = new GraphicEQExtendedWnd { Left = left, Top = 0 };
            GEQWindow.Show();
        }

        public void KillGEQ()
        {
            if (GEQWindow != null)
            {
                GEQWindow.Close();
                GEQWindow = null;
            }
        }

        /// <summary>Dims every bus but the selected one.</summary>
        public void UpDateBusOpacity()
        {
            for (int i = 0; i < BusDisplayArray.Length; i++)
            {
                BusDisplayArray[i].Opacity = (SelectedBusProperty == 255 || SelectedBusProperty == i) ? 1.0 : 0.5;
            }
        }
    }

    /// <summary>Information bar (VCA or bus).</summary>
    public class InformationBar : SurfacePopOutWindow { }
    /// <summary>Copy/paste and recall-safe selection frame.</summary>
    public class SelectionFrameWnd : SurfacePopOutWindow { }
    /// <summary>Window that swaps the top and bottom strip sections.</summary>
    public class SwapWindow : SurfacePopOutWindow { }
    /// <summary>Graphic EQ window.</summary>
    public class GraphicEQExtendedWnd : SurfacePopOutWindow { }
    /// <summary>Input gain window.</summary>
    public class InputGainExtendedWnd : SurfacePopOutWindow { }
    /// <summary>Input dynamics window.</summary>
    public class DynamicsExtended : SurfacePopOutWindow { }
    /// <summary>Output dynamics window.</summary>
    public class DynamicsExtendedOutput : SurfacePopOutWindow { }
    /// <summary>Output pan window.</summary>
    public class OutputPanExtendedWnd : SurfacePopOutWindow { }
    /// <summary>Input pan window.</summary>
    public class LeftRightPanExtendedWnd : SurfacePopOutWindow { }
    /// <summary>Output trim window.</summary>
    public class OutputTrimExtendedWnd : SurfacePopOutWindow { }
    /// <summary>FX unit window.</summary>
    public class FxUnitExtendedWnd : SurfacePopOutWindow { }
    /// <summary>VCA display window.</summary>
    public class VCADisplayWnd : SurfacePopOutWindow { }
    /// <summary>Debug window.</summary>
    public class DebugWindow : Window { }
    /// <summary>EQ section window.</summary>
    public class EQSectionWindow : SurfacePopOutWindow { }
    /// <summary>Full-screen lock.</summary>
    public class LockScreen : Window { }
}
