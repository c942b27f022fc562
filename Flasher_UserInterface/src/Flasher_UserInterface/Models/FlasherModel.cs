/*
 * Holds the state the main window binds to: which panels, buttons and status areas are visible or
 * enabled, their brushes and colour strings, labels, progress values, images and the list of hex
 * files. Every setter stores the value and raises PropertyChanged through ViewModelBase even when
 * the value is unchanged, so bound views refresh on each assignment. Several brush setters also
 * freeze the brush they receive. Visibility fields without an initializer take the enum default,
 * Visible, while the others start Collapsed. Boolean flags start false and numeric values start at
 * 0.
 */
using Flasher_UserInterface.Helper;
using System;
using System.Windows;
using System.Windows.Media;

namespace Flasher_UserInterface.Models
{
    public class FlasherModel : ViewModelBase
    {
        private Visibility _isVisibleProgMode = Visibility.Collapsed;

        public Visibility IsVisibleProgMode
        {
            get { return _isVisibleProgMode; }
            // Names passed as string literals, as here, must match the property name exactly, or
            // bindings on it are not refreshed. The later properties use nameof, which stays
            // correct if a property is renamed.
            set { _isVisibleProgMode = value; RaisePropertyChanged("IsVisibleProgMode"); }
        }

        private Visibility _isVisibleRunMode = Visibility.Collapsed;

        public Visibility IsVisibleRunMode
        {

            get { return _isVisibleRunMode; }
            set { _isVisibleRunMode = value; RaisePropertyChanged("IsVisibleRunMode"); }
        }

        private Visibility _isVisibleLoopCardMode = Visibility.Collapsed;
        public Visibility IsVisibleLoopCardMode
        {
            
            get { return _isVisibleLoopCardMode; }
            set { _isVisibleLoopCardMode = value; RaisePropertyChanged("IsVisibleLoopCardMode"); }
        }

        private Visibility _isVisibleProgress = Visibility.Collapsed;

        public Visibility IsVisibleProgress
        {
            
            get { return _isVisibleProgress; }
            set { _isVisibleProgress = value; RaisePropertyChanged("IsVisibleProgress"); }
        }

        private string _filePathName;

        public string FilePathName
        {
            get { return _filePathName; }
            set { _filePathName = value; RaisePropertyChanged("FilePathName"); }
        }

        /// <summary>
        /// These colours are held as strings, not brushes. The six-digit form is opaque RGB, while
        /// the eight-digit strings below put an alpha byte first, so they start partly transparent.
        /// </summary>
        private string _browseBackground =  "#424242" ;
        public string BrowseBackground
        {
            get { return _browseBackground; }
            set { _browseBackground = value; RaisePropertyChanged("BrowseBackground"); }
        }


        private string _progBackground =  "#39424242" ;
        public string ProgBackground
        {
            get { return _progBackground; }
            set { _progBackground = value; RaisePropertyChanged("ProgBackground"); }
        }


        private string _statusBackground =  "#39424242" ;
          public string StatusBackground
        {
            get { return _statusBackground; }
            set { _statusBackground = value; RaisePropertyChanged("StatusBackground"); }
        }

        /// <summary>
        /// With no initializer this starts as Visibility.Visible, the enum's zero value, unlike the
        /// Collapsed fields around it. IsVisibleBrowseBtn, IsVisibleStatusDefault, IsVisibleConBar
        /// and ManualMenuVisible start the same way.
        /// </summary>
        private Visibility _isVisibleProgBtn;
        public Visibility IsVisibleProgBtn
        {
            get { return _isVisibleProgBtn; }
            set { _isVisibleProgBtn = value; RaisePropertyChanged("IsVisibleProgBtn"); }
        }



        private Visibility _isVisibleBrowseBtn;
        public Visibility IsVisibleBrowseBtn
        {
            get { return _isVisibleBrowseBtn; }
            set { _isVisibleBrowseBtn = value; RaisePropertyChanged("IsVisibleBrowseBtn"); }
        }

        private Visibility _isVisibleStatus = Visibility.Collapsed;
        public Visibility IsVisibleStatus
        {
            get { return _isVisibleStatus; }
            set { _isVisibleStatus = value; RaisePropertyChanged("IsVisibleStatus"); }
        }

        private Visibility _isVisibleStatusDefault;
        public Visibility IsVisibleStatusDefault
        {
            get { return _isVisibleStatusDefault; }
            set { _isVisibleStatusDefault = value; RaisePropertyChanged("IsVisibleStatusDefault"); }
        }
        private Visibility _isVisibleStatusFail = Visibility.Collapsed;
        public Visibility IsVisibleStatusFail
        {
            get { return _isVisibleStatusFail; }
            set { _isVisibleStatusFail = value; RaisePropertyChanged("IsVisibleStatusFail"); }
        }



        /// <summary>
        /// BrushConverter parses the colour string into a new SolidColorBrush. The as cast would
        /// leave null if the result were any other type.
        /// </summary>
        private Brush _browsePathFill = new BrushConverter().ConvertFromString("#356A90") as SolidColorBrush ;
        public Brush BrowsePathFill
        {
            get { return _browsePathFill; }
            // Freezing makes the brush read-only and usable from threads other than the one that
            // created it. It freezes the caller's own object, so a later change to that brush
            // throws. Freeze also throws on null or on a brush that cannot be frozen.
            set { _browsePathFill = value; _browsePathFill.Freeze();  RaisePropertyChanged("BrowsePathFill"); }
        }

        private Brush _progPathFill = new BrushConverter().ConvertFromString("#0C356A90") as SolidColorBrush ;
        public Brush ProgPathFill
        {
            get { return _progPathFill; }
            set { _progPathFill = value; _progPathFill.Freeze(); RaisePropertyChanged("ProgPathFill"); }
        }

        /// <summary>
        /// No initializer and no Freeze in the setter, so this is null until set and keeps whatever
        /// frozen state the caller's brush has. PathForeground, StatusTextForeground,
        /// ProgTextForeground and BrowseTextForeground behave the same way.
        /// </summary>
        private Brush _statusPathFill ;
        public Brush StatusPathFill
        {
            get { return _statusPathFill; }
            set { _statusPathFill = value; RaisePropertyChanged("StatusPathFill"); }
        }

        private int _progressBarValue;
        public int ProgressBarValue
        {
            get { return _progressBarValue; }
            // The value and ProgBarMax are set independently, and both start at 0. Nothing here
            // keeps the value between 0 and the maximum.
            set { _progressBarValue = value; RaisePropertyChanged(nameof(ProgressBarValue)); }
        }

        /// <summary>
        /// Starts as "Success", as does StatusLbl further down.
        /// </summary>
        private string flasher_tool_Lbl = "Success";

        public string FlasherToolLabel
        {
            get => flasher_tool_Lbl;
            set
            {
                flasher_tool_Lbl = value;
                RaisePropertyChanged(nameof(FlasherToolLabel));
            }
        }

        /// <summary>
        /// The setter takes an already-built image and neither loads nor freezes it.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage program_mode_image;

        public System.Windows.Media.Imaging.BitmapImage ProgramModeImage
        {
            get { return program_mode_image; }
            set { program_mode_image = value; RaisePropertyChanged("ProgramModeImage"); }
        }

        private System.Windows.Media.Imaging.BitmapImage run_mode_image;

        public System.Windows.Media.Imaging.BitmapImage RunModeImage
        {
            get { return run_mode_image; }
            set { run_mode_image = value; RaisePropertyChanged("RunModeImage"); }
        }


        private String _statusLbl = "Success" ;

        public String StatusLbl
        {
            get => _statusLbl;
            set
            {
                _statusLbl = value;
                RaisePropertyChanged(nameof(StatusLbl));
            }
        }

        private Brush _pathForeground;
        public Brush PathForeground
        {
            get { return _pathForeground; }
            set { _pathForeground = value; RaisePropertyChanged(nameof(PathForeground)); }
        }

        private Brush _statusTextForeground;
        public Brush StatusTextForeground
        {
            get { return _statusTextForeground; }
            set { _statusTextForeground = value; RaisePropertyChanged(nameof(StatusTextForeground)); }
        }

        private String _progLBL;
        public String ProgLBL
        {
            get { return _progLBL; }
            set { _progLBL = value; RaisePropertyChanged(nameof(ProgLBL)); }
        }

        /// <summary>
        /// ConnForeground and PbarForeground start from the same colour string but are separate
        /// brush objects, so freezing or replacing one leaves the other alone.
        /// </summary>
        private Brush _connForeground = new BrushConverter().ConvertFromString("#33691E") as SolidColorBrush ;
        public Brush ConnForeground
        {
            get { return _connForeground; }
            set { _connForeground = value; _connForeground.Freeze(); RaisePropertyChanged(nameof(ConnForeground)); }
        }

        private Brush _pBarForeground = new BrushConverter().ConvertFromString("#33691E") as SolidColorBrush;
        public Brush PbarForeground
        {
            get { return _pBarForeground; }
            set { _pBarForeground = value; _pBarForeground.Freeze(); RaisePropertyChanged(nameof(PbarForeground)); }
        }


        private int _progBarMax;
        public int ProgBarMax
        {
            get { return _progBarMax; }
            set { _progBarMax = value; RaisePropertyChanged(nameof(ProgBarMax)); }
        }

        private String _conImagePath;
        public String ConImagePath
        {
            get { return _conImagePath; }
            set { _conImagePath = value; RaisePropertyChanged(nameof(ConImagePath)); }
        }




        private String _connectionStatus;
        public String ConnectionStatus
        {
            get { return _connectionStatus; }
            set { _connectionStatus = value; RaisePropertyChanged(nameof(ConnectionStatus)); }
        }

        private String _programStatus;
        public String ProgramStatus
        {
            get { return _programStatus; }
            set { _programStatus = value; RaisePropertyChanged(nameof(ProgramStatus)); }
        }

        private Visibility _isVisibleConBar;
        public Visibility IsVisibleConBar
        {
            get { return _isVisibleConBar; }
            set { _isVisibleConBar = value; RaisePropertyChanged(nameof(IsVisibleConBar)); }
        }

        private Visibility _isVisibleShowFiles = Visibility.Collapsed;
        public Visibility IsVisibleShowFiles
        {
            get { return _isVisibleShowFiles; }
            set { _isVisibleShowFiles = value; RaisePropertyChanged(nameof(IsVisibleShowFiles)); }
        }

        /// <summary>
        /// A change is announced only when a new array is assigned. Writing into an element of the
        /// current array raises nothing, so bound lists keep showing the old contents.
        /// </summary>
        private string[] _hexFiles;
        public string[] HexFiles
        {
            get { return _hexFiles; }
            set { _hexFiles = value; RaisePropertyChanged(nameof(HexFiles)); }
        }

        /// <summary>
        /// Starts at WindowState.Normal, the enum's zero value.
        /// </summary>
        private WindowState _curWindowState;
        public WindowState CurWindowState
        {
            get { return _curWindowState; }
            set { _curWindowState = value; RaisePropertyChanged(nameof(CurWindowState)); }
        }

        /// <summary>
        /// This flag and the other enable flags below start false, so their controls stay disabled
        /// until something sets them.
        /// </summary>
        private Boolean _isHexFileEnabled;
        public Boolean IsHexFileEnabled
        {
            get { return _isHexFileEnabled; }
            set { _isHexFileEnabled = value; RaisePropertyChanged(nameof(IsHexFileEnabled)); }
        }

        private Boolean _isHelpEnabled;
        public Boolean IsHelpEnabled
        {
            get { return _isHelpEnabled; }
            set { _isHelpEnabled = value; RaisePropertyChanged(nameof(IsHelpEnabled)); }
        }

        private Visibility _isHelpVisible = Visibility.Collapsed;
        public Visibility IsHelpVisible
        {
            get { return _isHelpVisible; }
            set { _isHelpVisible = value; RaisePropertyChanged(nameof(IsHelpVisible)); }
        }

        private Visibility manual_menu_visible;
        public Visibility ManualMenuVisible
        {
            get { return manual_menu_visible; }
            set { manual_menu_visible = value; RaisePropertyChanged(nameof(ManualMenuVisible)); }
        }


        private Boolean _isBackEnabled ;
        public Boolean IsBackEnabled
        {
            get { return _isBackEnabled; }
            set { _isBackEnabled = value; RaisePropertyChanged(nameof(IsBackEnabled)); }
        }

        private Boolean _isBtnBrowseEnabled;
        public Boolean IsBtnBrowseEnabled
        {
            get { return _isBtnBrowseEnabled; }
            set { _isBtnBrowseEnabled = value; RaisePropertyChanged(nameof(IsBtnBrowseEnabled)); }
        }

        private Boolean _isBtnProgEnabled;
        public Boolean IsBtnProgEnabled
        {
            get { return _isBtnProgEnabled; }
            set { _isBtnProgEnabled = value; RaisePropertyChanged(nameof(IsBtnProgEnabled)); }
        }
        private Brush _progTextForeground;
        public Brush ProgTextForeground
        {
            get { return _progTextForeground; }
            set { _progTextForeground = value; RaisePropertyChanged(nameof(ProgTextForeground)); }
        }

        private Brush _browseTextForeground;
        public Brush BrowseTextForeground
        {
            get { return _browseTextForeground; }
            set { _browseTextForeground = value; RaisePropertyChanged(nameof(BrowseTextForeground)); }
        }


        private Boolean _isAboutView;
        public Boolean IsAboutView
        {
            get { return _isAboutView; }
            set { _isAboutView = value; RaisePropertyChanged(nameof(IsAboutView)); }
        }

        /// <summary>
        /// The back, record and about backgrounds and BackPathFill start null and freeze each brush
        /// they are given, like BrowsePathFill.
        /// </summary>
        private Brush _btnBackBackground;
        public Brush BtnBackBackground
        {
            get { return _btnBackBackground; }
            set { _btnBackBackground = value; _btnBackBackground.Freeze(); ; RaisePropertyChanged(nameof(BtnBackBackground)); }
        }

        private Brush _btnRecBackground;
        public Brush BtnRecBackground
        {
            get { return _btnRecBackground; }
            set { _btnRecBackground = value; _btnRecBackground.Freeze(); RaisePropertyChanged(nameof(BtnRecBackground)); }
        }


        private Brush _btnAboutBackground;
        public Brush BtnAboutBackground
        {
            get { return _btnAboutBackground; }
            set { _btnAboutBackground = value; _btnAboutBackground.Freeze(); RaisePropertyChanged(nameof(BtnAboutBackground)); }
        }

        private Brush _backPathFill;

        public Brush BackPathFill
        {
            get { return _backPathFill; }
            set { _backPathFill = value; _backPathFill.Freeze(); RaisePropertyChanged(nameof(BackPathFill)); }
        }


    }
}
