using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FlasherCommunicator.Utilities;
using Flasher_UserInterface.Helper;
using Flasher_UserInterface.Models;
using Flasher_UserInterface.Views;
using Flasher_UserInterface.WorkFlowEngine;
using Microsoft.Win32;
using Prism.Events;

namespace Flasher_UserInterface.ViewModels
{
    /// <summary>
    /// View model for the main window. It loads a hex file, keeps the three most recent paths in
    /// Setting.ini, and maps FlasherFlow's events onto FlasherModel for the bindings.
    /// </summary>
    public class FlasherViewModel : ViewModelBase, IDisposable
    {
        public FlasherModel FlasherModel { get; set; }
        public HexFileModel HexFileModel { set; get; }
        /// <summary>
        /// Method to assign the command for closebutton with their respective action method
        /// </summary>
        public RelayCommand CloseUI { set; get; }
        /// <summary>
        /// Method to assigns the commands for browse button with their respective action method
        /// </summary>
        public RelayCommand BrowseCommand { set; get; }
        /// <summary>
        /// Method to assign the recent hex command with their respective action method.
        /// </summary>
        public RelayCommand HexFileCommand { set; get; }
        /// <summary>
        /// Method to assign the mouse down command for dragging UI with their respective action method
        /// </summary>
        public RelayCommand MouseDownCommand { set; get; }
        /// <summary>
        /// Method to assign the command for PROGRAM button with their respective action method
        /// </summary>
        public RelayCommand ProgramCommand { set; get; }
        /// <summary>
        /// Method to assign the minimize command for minimize button with their respective action method
        /// </summary>
        public RelayCommand MinimizeUI { set; get; }
        /// <summary>
        /// Method to assigh the command for obtaining the state of the checkbox
        /// </summary>
        public RelayCommand Ischecked { set; get; }
        /// <summary>
        /// Method to assign the about command with their respective action method
        /// </summary>
        public RelayCommand AboutCommand { set; get; }
        /// <summary>
        /// Method to assign the back command with their respective action method
        /// </summary>
        public RelayCommand BackCommand { set; get; }
        /// <summary>
        /// Method to assign the Help command with their respective action method
        /// </summary>
        public RelayCommand HelpCommand { set; get; }
        /// <summary>
        /// Method to assign the User Manual command with their respective action method
        /// </summary>
        public RelayCommand ManualCommand { set; get; }
        List<string> fileList = new List<string>();
        List<string> timeList = new List<string>();
        private FlasherFlow flasherFlow;
        int dataProgress = 0;
        int previousResponse = 0;
        BackgroundWorker worker;
        IEventAggregator event_aggregator;
        string process_name = string.Empty;
        /// <summary>
        /// Setting.ini sits under CommonApplicationData in a folder named after this assembly, so
        /// every user of the machine shares one recent list.
        /// </summary>
        readonly string basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Prirator Tools\" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + @"\Data\Setting.ini");
        /// <summary>
        /// The manual is looked up beside the executable.
        /// </summary>
        readonly string manualPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Manual.pdf");
        /// <summary>
        /// Method to assigns every property of HexFile to Hexgrid property
        /// </summary>
        private ObservableCollection<HexFileModel> _hexFileInfo = new ObservableCollection<HexFileModel>();
        public ObservableCollection<HexFileModel> HexFileInfo
        {
            get { return _hexFileInfo; }
            set
            {
                _hexFileInfo = value;
                RaisePropertyChanged("HexFileInfo");
            }
        }
        private readonly bool NoResponse;        
        private string file_path;
        private int _selected_index;
        /// <summary>
        /// Any index other than -1 must be within HexFileInfo. -1 (no selection) is stored, but it
        /// loads nothing and raises no notification.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selected_index; }
            set
            {
                _selected_index = value;                
                if (SelectedIndex != -1)
                {
                    // file_path is set first because SelectHexFile reads it.
                    file_path = HexFileInfo[SelectedIndex].HexPathName;
                    SelectHexFile();
                    RaisePropertyChanged("SelectedIndex");
                }
            }
        }
        private object selectedItem;
        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // Setting the same item again does nothing. Only a HexFileModel loads a file;
                // other values are just stored and announced.
                if (value != selectedItem)
                {
                    selectedItem = value;
                    if (selectedItem is HexFileModel)
                    {
                        HexFileModel model = selectedItem as HexFileModel;
                        file_path = model.HexPathName;
                        SelectHexFile();
                        highLightButton("Reset");
                    }
                    RaisePropertyChanged("SelectedItem");
                }
            }
        }
        public FlasherViewModel()
        {
            // Initializing the view model class.
            FlasherModel = new FlasherModel();
            HexFileModel = new HexFileModel();
            flasherFlow = new FlasherFlow();
            CloseUI = new RelayCommand(Shutdown);
            BrowseCommand = new RelayCommand(BrowseHexFile);

            ProgramCommand = new RelayCommand(ProgramFileToPanel);
            MinimizeUI = new RelayCommand(MinimizeWindow);
            HexFileCommand = new RelayCommand(ShowHexFiles);
            BackCommand = new RelayCommand(ResetUI);
            AboutCommand = new RelayCommand(ShowAboutWindow);
            HelpCommand = new RelayCommand(HelpContext);
            ManualCommand = new RelayCommand(ViewManual);
            // Checked only once, here, so a manual added later shows only after a restart.
            FlasherModel.ManualMenuVisible = IsUserManualAvailable();
            FlasherModel.HexFiles = new string[0];
            FlasherModel.IsHelpEnabled = true;
            FlasherModel.IsHexFileEnabled = true;
            FlasherModel.IsBackEnabled = false;
            // Texts come from Application.Current.Resources, so the App's resources must be loaded
            // before this view model is created. A missing key returns null, and ToString then
            // throws.
            FlasherModel.StatusLbl = Application.Current.Resources["status"].ToString();
            // Developer copies add the developerflash text to the title.
            FlasherModel.FlasherToolLabel = CheckIfExecutableIsCustomerCopy() ? Application.Current.Resources["flashprogrammer"].ToString() : Application.Current.Resources["flashprogrammer"].ToString() + Application.Current.Resources["developerflash"].ToString();
            FlasherModel.StatusTextForeground = new BrushConverter().ConvertFromString("#20FFFFFF") as SolidColorBrush;
            // Frozen brushes are immutable and can be read from any thread; every brush made from
            // a string below follows the same pattern.
            FlasherModel.StatusTextForeground.Freeze();
            FlasherModel.ProgTextForeground = new BrushConverter().ConvertFromString("#20FFFFFF") as SolidColorBrush;
            FlasherModel.ProgTextForeground.Freeze();
            FlasherModel.BrowseTextForeground = new BrushConverter().ConvertFromString("#FFFFFF") as SolidColorBrush;
            FlasherModel.BrowseTextForeground.Freeze();
            FlasherModel.IsBtnBrowseEnabled = true;
            FlasherModel.BackPathFill = new BrushConverter().ConvertFromString("#20FFFFFF") as SolidColorBrush;
            FlasherModel.BackPathFill.Freeze();
            worker = new BackgroundWorker();
            // The aggregator is shared across view models and carries the answers from the
            // dialogs.
            event_aggregator = ViewModelsEvent.EventInstance.EventAggregator;
        }

        /// <summary>
        /// Receives the answer the message box publishes as PubSubEvent&lt;bool&gt; and passes it
        /// to FlasherFlow.
        /// </summary>
        private void GetUserResponse(bool response)
        {
            flasherFlow.UserResponse = response;
        }

        /// <summary>
        /// The method binds the MessageBoxView properties with viewmodel property.
        /// And load the view with various commands in the same interval after every call
        /// for a single thread.
        /// </summary>
        /// <param name="message_type">MessageBoxType property value</param>
        private void ShowMessageBoxView(Enum message_type)
        {
            MessageBoxView messageBoxView = new MessageBoxView(message_type);
            messageBoxView.Topmost = true;
            messageBoxView.Owner = Application.Current.MainWindow;
            // ShowDialog blocks until the box closes, which keeps the subscription in
            // MessageBoxResponse active for the whole dialog.
            messageBoxView.ShowDialog();
        }

        /// <summary>
        /// Check whether user manual is available or not
        /// </summary>
        /// <returns>Returns Visibility.Visible if file is available, else returns Visibility.Collapsed</returns>
        private Visibility IsUserManualAvailable()
        {
            Visibility availability = Visibility.Collapsed;
            if (File.Exists(manualPath))
            {
                availability = Visibility.Visible;
            }

            return availability;
        }

        private void WorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            FlasherModel.ProgressBarValue = e.ProgressPercentage;
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            worker.ReportProgress(dataProgress);
        }

        /// <summary>
        /// Check the app config file if executable is a customer copy or a developer copy
        /// </summary>
        /// <returns>Returns true if executable is a customer copy, else returns false</returns>
        private bool CheckIfExecutableIsCustomerCopy()
        {
            // If the IsCustomerCopy key is missing, Get returns null and ToString throws. The
            // match is case-sensitive, so only lowercase "true" marks a customer copy. Also sets
            // the shared Utils.IsCustomerCopy.
            Utils.IsCustomerCopy = ConfigurationSettings.AppSettings.Get("IsCustomerCopy").ToString() == "true";
            return Utils.IsCustomerCopy;
        }

        /// <summary>
        /// Method to view the user manual pdf file
        /// </summary>
        /// <param name="obj">Object will pass the null value while calling the method.</param>
        private void ViewManual(object obj)
        {
            if (System.IO.File.Exists(manualPath))
            {
                // Opens the PDF with whatever program the shell associates with it.
                System.Diagnostics.Process.Start(new ProcessStartInfo(manualPath));
            }
            else
            {
                MessageBox.Show(Application.Current.Resources["file_not_found"].ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// The method is called when help button is clicked.
        /// </summary>
        /// <param name="obj">Object will pass the null value while calling the method.</param>
        private void HelpContext(object obj)
        {
            highLightButton("About");
        }

        /// <summary>
        /// Method to switch the content presenter from SelectFilePgmMode to FlasherPgmMode
        /// </summary>
        /// <param name="obj">Object will pass the null value while calling the method.</param>
        private void ResetUI(object obj)
        {
            //This part will initializes every properties again to its original state.
            FlasherModel.BrowseBackground = "#424242";
            FlasherModel.BrowsePathFill = new BrushConverter().ConvertFromString("#356A90") as SolidColorBrush;
            FlasherModel.BrowsePathFill.Freeze();
            FlasherModel.ProgPathFill = new BrushConverter().ConvertFromString("#0C356A90") as SolidColorBrush;
            FlasherModel.ProgPathFill.Freeze();
            FlasherModel.ProgBackground = "#39424242";
            FlasherModel.FilePathName = String.Empty;
            FlasherModel.IsVisibleRunMode = Visibility.Collapsed;
            FlasherModel.IsVisibleProgress = Visibility.Collapsed;
            FlasherModel.IsVisibleStatus = Visibility.Collapsed;
            FlasherModel.IsHelpEnabled = true;
            FlasherModel.IsHexFileEnabled = true;
            dataProgress = 0;
            FlasherModel.ProgressBarValue = 0;
            FlasherModel.ProgLBL = " ";
            FlasherModel.IsBtnBrowseEnabled = true;
            FlasherModel.IsVisibleStatus = Visibility.Collapsed;
            FlasherModel.IsVisibleStatusFail = Visibility.Collapsed;
            FlasherModel.IsVisibleStatusDefault = Visibility.Visible;
            FlasherModel.StatusLbl = Application.Current.Resources["status"].ToString();
            FlasherModel.FlasherToolLabel = CheckIfExecutableIsCustomerCopy() ? Application.Current.Resources["flashprogrammer"].ToString() : Application.Current.Resources["flashprogrammer"].ToString() + Application.Current.Resources["developerflash"].ToString();
            FlasherModel.StatusTextForeground = new BrushConverter().ConvertFromString("#20FFFFFF") as SolidColorBrush;
            FlasherModel.StatusTextForeground.Freeze();
            FlasherModel.ProgTextForeground = new BrushConverter().ConvertFromString("#20FFFFFF") as SolidColorBrush;
            FlasherModel.ProgTextForeground.Freeze();
            FlasherModel.BrowseTextForeground = new BrushConverter().ConvertFromString("#FFFFFF") as SolidColorBrush;
            FlasherModel.BrowseTextForeground.Freeze();
            FlasherModel.IsVisibleProgMode = Visibility.Collapsed;
            FlasherModel.IsVisibleLoopCardMode = Visibility.Collapsed;
            FlasherModel.IsBackEnabled = false;
            FlasherModel.ConImagePath = "";
            FlasherModel.ConnectionStatus = "";
            FlasherModel.IsAboutView = false;
            highLightButton("Back");
            // Re-arms DataResponse, which shows only the first response of an attempt.
            previousResponse = 0;
            FlasherModel.BackPathFill = new BrushConverter().ConvertFromString("#20FFFFFF") as SolidColorBrush;
            FlasherModel.BackPathFill.Freeze();
            // Removing a handler that is not attached does nothing, so Back also works before any
            // programming.
            flasherFlow.FlasherDeviceResponse -= DataResponse;
            flasherFlow.FlasherProgressChanged -= ProgressChanged;
            flasherFlow.MessageBoxResponseEventHandler -= MessageBoxResponse;
        }

        /// <summary>
        /// The method is called when about button is clicked.
        /// </summary>
        /// <param name="obj">Object will pass the null value while calling the method.</param>
        private void ShowAboutWindow(object obj)
        {
            FlasherModel.IsAboutView = true;
            AboutView aboutView = new AboutView();
            aboutView.Topmost = true;
            aboutView.Owner = Application.Current.MainWindow;
            aboutView.ShowDialog();
        }

        /// <summary>
        /// Method to load the hex file selected from the recently programmed files
        /// </summary>
        private void SelectHexFile()
        {
            // BrowseData is async void and returns at its first await, so the panels switch before
            // the file has been parsed.
            BrowseData();
            FlasherModel.IsVisibleConBar = Visibility.Visible;
            FlasherModel.IsVisibleShowFiles = Visibility.Hidden;
        }

        private void ShowHexFiles(object obj)
        {
            try
            {
                highLightButton("Hex");
                // The Hex button toggles: a second press hides the list and shows the connection
                // bar again.
                if (FlasherModel.IsVisibleShowFiles == Visibility.Visible)
                {
                    highLightButton("Reset");
                    FlasherModel.IsVisibleConBar = Visibility.Visible;
                    FlasherModel.IsVisibleShowFiles = Visibility.Hidden;
                }
                else
                {
                    UpdateRecentHex();
                    FlasherModel.IsVisibleConBar = Visibility.Hidden;
                    FlasherModel.IsVisibleShowFiles = Visibility.Visible;
                    // UpdateRecentHex fills fileList and timeList with exactly three entries or
                    // none, so indexes 0 to 2 are in range here. Empty slots are skipped.
                    if (fileList.Count > 0)
                    {
                        if (fileList[0] != "")
                        {
                            HexFileInfo.Add(new HexFileModel { HexFile = Path.GetFileName(fileList[0]), HexPathName = fileList[0], Time = timeList[0] });
                        }
                        if (fileList[1] != "")
                        {
                            HexFileInfo.Add(new HexFileModel { HexFile = Path.GetFileName(fileList[1]), HexPathName = fileList[1], Time = timeList[1] });
                        }
                        if (fileList[2] != "")
                        {
                            HexFileInfo.Add(new HexFileModel { HexFile = Path.GetFileName(fileList[2]), HexPathName = fileList[2], Time = timeList[2] });
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Method to assign the recent opened files to the the grid.
        /// </summary>
        private void UpdateRecentHex()
        {
            fileList.Clear();
            timeList.Clear();
            // Cleared first so the list is rebuilt on every open instead of appended to.
            HexFileInfo.Clear();
            HexFileIni ini = new HexFileIni(basePath);
            // Read returns "" for a missing key, so fileList still gets three entries when only
            // some keys exist.
            if (ini.KeyExists("1") || ini.KeyExists("2") || ini.KeyExists("3"))
            {
                string Path1 = ini.Read("1");
                string Path2 = ini.Read("2");
                string Path3 = ini.Read("3");
                fileList.Add(Path1);
                fileList.Add(Path2);
                fileList.Add(Path3);
                UpdateHexGrid();
            }
        }

        /// <summary>
        /// Method to assign the time to the HexGrid's element
        /// We are obtaining the created time of a particular hex file and assigning its value to the grid's second field.
        /// </summary>
        private void UpdateHexGrid()
        {
            // Shows each file's creation time, not when it was last programmed. FileInfo does not
            // throw for a path that no longer exists.
            for (int i = 0; i <= 2; i++)
            {
                if (fileList[i] != "")
                {
                    FileInfo file = new FileInfo(fileList[i]);
                    DateTime timeCreated = file.CreationTime;
                    // Formatted with the current culture.
                    timeList.Add(timeCreated.ToString());
                }
                else
                {
                    timeList.Add("");
                }
            }
        }

        /// <summary>
        /// This is the main method of programming the loopcard or the mainprocessor
        /// </summary>
        /// <param name="obj">object will pass the null value while calling the method.</param>
        private void ProgramFileToPanel(object obj)
        {
            try
            {
                highLightButton("Reset");
                // DisplayMode runs before the handlers are attached and the flow starts, so the
                // buttons are already disabled by then.
                DisplayMode();
                FlasherModel.ProgBackground = "#39424242";
                FlasherModel.IsBtnProgEnabled = false;
                FlasherModel.BrowsePathFill = new BrushConverter().ConvertFromString("#0C356A90") as SolidColorBrush;
                FlasherModel.BrowsePathFill.Freeze();
                // Attached on every Program click; ResetUI and Dispose detach them.
                flasherFlow.FlasherDeviceResponse += DataResponse;
                flasherFlow.FlasherProgressChanged += ProgressChanged;
                flasherFlow.MessageBoxResponseEventHandler += MessageBoxResponse;
                // Not awaited; NoResponse is read as soon as this call returns.
                flasherFlow.FlasherWorkFlow(false);
                // 1, 2 and 3 are the failure codes DataResponse handles; any other value shows the
                // panel as connected.
                if (flasherFlow.NoResponse != 1 && flasherFlow.NoResponse != 2 && flasherFlow.NoResponse != 3)
                {
                    FlasherModel.PathForeground = new BrushConverter().ConvertFromString("#3FA443") as SolidColorBrush;
                    FlasherModel.PathForeground.Freeze();
                    FlasherModel.ConnForeground = Brushes.Green;
                    FlasherModel.ConImagePath = "\\Resources\\Images\\UsbConBlack.png";
                    FlasherModel.ConnectionStatus = Application.Current.Resources["panel_connected"].ToString();
                }
            }
            catch (Exception)
            {
                // Any exception from the flow is shown as a disconnected panel.
                FlasherModel.ConImagePath = "\\Resources\\Images\\UsbDisBlack.png";
                FlasherModel.ConnectionStatus = Application.Current.Resources["panel_disconnected"].ToString();
                FlasherModel.ConnForeground = new BrushConverter().ConvertFromString("#b71c1c") as SolidColorBrush;
                FlasherModel.ConnForeground.Freeze();
                DisableMode();
            }
        }

        /// <summary>
        /// The event is fire off when the MessageBoxResponseEventHandler event is triggered.
        /// </summary>
        /// <param name="sender">sender is the object instance of the class which triggers the event</param>
        /// <param name="message_type">is the enum MessageBoxType passed from the flasher flow class.</param>
        private void MessageBoxResponse(object sender, Enum message_type)
        {
            // Subscribed only while the dialog is open, so only the answer given in this dialog
            // reaches FlasherFlow.UserResponse.
            event_aggregator.GetEvent<PubSubEvent<bool>>().Subscribe(GetUserResponse);
            if (Application.Current.Dispatcher.CheckAccess())
            {
                ShowMessageBoxView(message_type);
            }
            else
            {
                // Invoke is synchronous: the thread that raised the event waits until the user
                // closes the box, so UserResponse is already set when this handler returns.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ShowMessageBoxView(message_type);
                });
            }
            event_aggregator.GetEvent<PubSubEvent<bool>>().Unsubscribe(GetUserResponse);
        }

        /// <summary>
        /// Method to perform some tasks when programming is initiated with help of a button.
        /// </summary>
        private void DisplayMode()
        {
            FlasherModel.IsHelpEnabled = false;
            FlasherModel.IsHexFileEnabled = false;
            FlasherModel.IsBackEnabled = false;
            FlasherModel.BackPathFill = new BrushConverter().ConvertFromString("#20FFFFFF") as SolidColorBrush;
            FlasherModel.BackPathFill.Freeze();
            FlasherModel.IsVisibleProgress = Visibility.Visible;
            FlasherModel.IsVisibleProgMode = Visibility.Collapsed;
            FlasherModel.IsVisibleLoopCardMode = Visibility.Collapsed;
            FlasherModel.ProgPathFill = new BrushConverter().ConvertFromString("#0C356A90") as SolidColorBrush;
            FlasherModel.ProgPathFill.Freeze();
            FlasherModel.ProgBackground = "#39424242";
            FlasherModel.ProgTextForeground = new BrushConverter().ConvertFromString("#20FFFFFF") as SolidColorBrush;
            FlasherModel.ProgTextForeground.Freeze();
            // Compares the displayed text with the resource texts. After a no-response or
            // disconnected attempt, the progress bar stays hidden.
            if (FlasherModel.ConnectionStatus == Application.Current.Resources["no_response"].ToString() ||
                FlasherModel.ConnectionStatus == Application.Current.Resources["panel_disconnected"].ToString())
            {
                FlasherModel.IsVisibleProgress = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Method to perform some tasks when no panel is connected or the panel is disconnected.
        /// </summary>
        private void DisableMode()
        {
            // Process names not listed here leave the layout unchanged.
            switch (process_name)
            {
                case "GOR8CLoopCard":
                case "MX5CR8CLoopCard":
                    FlasherModel.IsVisibleProgress = Visibility.Collapsed;
                    break;
                case "GoMainProcessor":
                case "MX5CMainProcessor":
                    FlasherModel.IsVisibleProgMode = Visibility.Collapsed;
                    FlasherModel.IsVisibleProgress = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Method to change the image after dropdown with their respective flasher software
        /// </summary>
        private void SetImageForRunAndPgmMode()
        {
            // Loop cards have no program-mode picture, so only their run image is set.
            switch (process_name)
            {
                case "GoMainProcessor":
                    FlasherModel.RunModeImage = (BitmapImage)Application.Current.Resources["runpng"];
                    FlasherModel.ProgramModeImage = (BitmapImage)Application.Current.Resources["programpng"];
                    break;
                case "MX5CMainProcessor":
                    FlasherModel.RunModeImage = (BitmapImage)Application.Current.Resources["newboardrunpng"];
                    FlasherModel.ProgramModeImage = (BitmapImage)Application.Current.Resources["newboardprogrampng"];
                    break;
                case "GOR8CLoopCard":
                    FlasherModel.RunModeImage = (BitmapImage)Application.Current.Resources["runpng"];
                    break;
                case "MX5CR8CLoopCard":
                    FlasherModel.RunModeImage = (BitmapImage)Application.Current.Resources["newboardrunpng"];
                    break;
            }
        }

        /// <summary>
        /// Method to browse hex file and display the browsed files in the UI
        /// </summary>
        private async void BrowseData()
        {
            try
            {
                //Check whether the file is available in the path which is specified or not. This is to ensure that
                //If the file is not available, it will not throw an exception while opening the file with read mode
                if (!File.Exists(file_path))
                {
                    FlasherModel.StatusLbl = Application.Current.Resources["file_not_found"].ToString();
                    HexFileError();
                }
                else
                {
                    // Runs before the file is parsed, so even an invalid hex file enters the
                    // recent list.
                    ReadWriteINI();
                    // DataResponse is attached only while the processor name is read, so responses
                    // raised during parsing update the connection area.
                    flasherFlow.FlasherDeviceResponse += DataResponse;
                    // process_name stays set for DisableMode, SetImageForRunAndPgmMode and
                    // RunMode.
                    process_name = await flasherFlow.GetProcessorName(file_path, 0);
                    FlasherModel.FilePathName = Path.GetFileName(file_path);
                    flasherFlow.FlasherDeviceResponse -= DataResponse;
                    switch (process_name)
                    {
                        case "GOR8CLoopCard":
                            FlasherModel.PathForeground = new BrushConverter().ConvertFromString("#3FA443") as SolidColorBrush;
                            FlasherModel.PathForeground.Freeze();
                            FlasherModel.IsVisibleLoopCardMode = Visibility.Visible;
                            EnableProgramMode();
                            SetImageForRunAndPgmMode();
                            // Loop cards use ObjectList[11] as the bar maximum; main processors
                            // use ObjectList[13] + 1, so 40 gives 41.
                            FlasherModel.ProgBarMax = (int)flasherFlow.ObjectList[11];
                            break;
                        case "MX5CR8CLoopCard":
                            FlasherModel.PathForeground = new BrushConverter().ConvertFromString("#3FA443") as SolidColorBrush;
                            FlasherModel.PathForeground.Freeze();
                            // Modal; the chosen index arrives through GetSelectedLoopCardIndex
                            // before ShowDialog returns. A LoopCardIndex of -1 keeps the Program
                            // button disabled.
                            ShowSubsystemCardSelectionWindow();
                            if (flasherFlow.LoopCardIndex != -1)
                            {
                                EnableProgramMode();
                                FlasherModel.ProgBarMax = (int)flasherFlow.ObjectList[11];
                                FlasherModel.IsVisibleLoopCardMode = Visibility.Visible;
                                SetImageForRunAndPgmMode();
                            }
                            break;
                        case "GoMainProcessor":
                            FlasherModel.PathForeground = new BrushConverter().ConvertFromString("#3FA443") as SolidColorBrush;
                            FlasherModel.PathForeground.Freeze();
                            FlasherModel.ProgBarMax = (int)flasherFlow.ObjectList[13] + 1;
                            FlasherModel.IsVisibleProgMode = Visibility.Visible;
                            EnableProgramMode();
                            SetImageForRunAndPgmMode();
                            break;
                        case "MX5CMainProcessor":
                            FlasherModel.PathForeground = new BrushConverter().ConvertFromString("#3FA443") as SolidColorBrush;
                            FlasherModel.PathForeground.Freeze();
                            FlasherModel.ProgBarMax = (int)flasherFlow.ObjectList[13] + 1;
                            FlasherModel.IsVisibleProgMode = Visibility.Visible;
                            EnableProgramMode();
                            SetImageForRunAndPgmMode();
                            break;
                        // Any other name leaves the screen as it was.
                        case "Invalid":
                            UpdateUIStatusOnError("hex_file_invalid");
                            break;
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // Also catches a file removed between the existence check and the read.
                FlasherModel.StatusLbl = Application.Current.Resources["file_not_found"].ToString();
                HexFileError();
            }
            catch (Exception)
            {
                FlasherModel.StatusLbl = Application.Current.Resources["hex_file_invalid"].ToString();
                HexFileError();
            }
        }

        /// <summary>
        /// Method to update the file path name and its respective UI elements according to the error_message passed.
        /// </summary>
        /// <param name="error_message">string variable containing the error message name which is used to update streams</param>
        private void UpdateUIStatusOnError(string error_message)
        {
            // error_message is a resource key; a missing key returns null and ToString throws.
            // Afterwards, Back is the only enabled way forward.
            FlasherModel.FilePathName = Path.GetFileName(file_path);
            FlasherModel.PathForeground = new BrushConverter().ConvertFromString("#F44336") as SolidColorBrush;
            FlasherModel.PathForeground.Freeze();
            FlasherModel.IsVisibleStatus = Visibility.Collapsed;
            FlasherModel.IsVisibleStatusFail = Visibility.Visible;
            FlasherModel.StatusLbl = Application.Current.Resources[error_message].ToString();
            FlasherModel.StatusTextForeground = new BrushConverter().ConvertFromString("#F44336") as SolidColorBrush;
            FlasherModel.StatusTextForeground.Freeze();
            FlasherModel.IsBackEnabled = true;
            FlasherModel.IsHexFileEnabled = false;
            FlasherModel.ProgBackground = "#39424242";
            FlasherModel.ProgPathFill = new BrushConverter().ConvertFromString("#0C356A90") as SolidColorBrush;
            FlasherModel.ProgPathFill.Freeze();
            FlasherModel.IsBtnProgEnabled = false;
            FlasherModel.ProgTextForeground = new BrushConverter().ConvertFromString("#20FFFFFF") as SolidColorBrush;
            FlasherModel.ProgTextForeground.Freeze();
            FlasherModel.BrowseBackground = "#39424242";
            FlasherModel.BrowsePathFill = new BrushConverter().ConvertFromString("#0C356A90") as SolidColorBrush;
            FlasherModel.BrowsePathFill.Freeze();
            FlasherModel.IsBtnBrowseEnabled = false;
            FlasherModel.BackPathFill = new BrushConverter().ConvertFromString("#FFFFFF") as SolidColorBrush;
            FlasherModel.BackPathFill.Freeze();
        }

        /// <summary>
        /// Method to launch subsystem loopcard window when a prirator custom file is programmed
        /// </summary>
        private void ShowSubsystemCardSelectionWindow()
        {
            // Subscribed only for the dialog's lifetime, so a later publish does not change
            // LoopCardIndex.
            event_aggregator.GetEvent<PubSubEvent<int>>().Subscribe(GetSelectedLoopCardIndex);
            SubsystemSelectionView subsystemSelectionView = new SubsystemSelectionView();
            subsystemSelectionView.Topmost = true;
            subsystemSelectionView.Owner = Application.Current.MainWindow;
            subsystemSelectionView.ShowDialog();
            event_aggregator.GetEvent<PubSubEvent<int>>().Unsubscribe(GetSelectedLoopCardIndex);
        }

        /// <summary>
        /// The method is executed when PubSubEvent<Int> event is fired off
        /// </summary>
        /// <param name="loopcard_index">The passed parameter is the integer data, which contains the loopcard index of the loopcard of a subsystem the user
        /// selects in the subsystem loopcard selection window</param>
        private void GetSelectedLoopCardIndex(int loopcard_index)
        {
            // Set from the index the subsystem selection window publishes.
            flasherFlow.LoopCardIndex = loopcard_index;
        }

        /// <summary>
        /// Method to update the UI controls when an error occurs while opening custom hex file.
        /// </summary>
        private void HexFileError()
        {
            // Same error look as UpdateUIStatusOnError, but StatusLbl is left to the caller and
            // both mode panels are hidden.
            FlasherModel.FilePathName = Path.GetFileName(file_path);
            FlasherModel.PathForeground = new BrushConverter().ConvertFromString("#F44336") as SolidColorBrush;
            FlasherModel.PathForeground.Freeze();
            FlasherModel.IsVisibleStatus = Visibility.Collapsed;
            FlasherModel.IsVisibleStatusFail = Visibility.Visible;
            FlasherModel.StatusTextForeground = new BrushConverter().ConvertFromString("#F44336") as SolidColorBrush;
            FlasherModel.StatusTextForeground.Freeze();
            FlasherModel.IsVisibleProgMode = Visibility.Collapsed;
            FlasherModel.IsVisibleLoopCardMode = Visibility.Collapsed;
            FlasherModel.IsBackEnabled = true;
            FlasherModel.IsHexFileEnabled = false;
            FlasherModel.IsBtnProgEnabled = false;
            FlasherModel.ProgTextForeground = new BrushConverter().ConvertFromString("#20FFFFFF") as SolidColorBrush;
            FlasherModel.ProgTextForeground.Freeze();
            FlasherModel.ProgPathFill = new BrushConverter().ConvertFromString("#0C356A90") as SolidColorBrush;
            FlasherModel.ProgPathFill.Freeze();
            FlasherModel.ProgBackground = "#39424242";
            FlasherModel.BrowseBackground = "#39424242";
            FlasherModel.BrowsePathFill = new BrushConverter().ConvertFromString("#0C356A90") as SolidColorBrush;
            FlasherModel.BrowsePathFill.Freeze();
            FlasherModel.IsBtnBrowseEnabled = false;
            FlasherModel.BackPathFill = new BrushConverter().ConvertFromString("#FFFFFF") as SolidColorBrush;
            FlasherModel.BackPathFill.Freeze();
        }

        /// <summary>
        /// The method manages the recent file and their backup
        /// </summary>
        private void ReadWriteINI()
        {
            // Keeps the recent list in keys 1 (newest) to 3, plus State and Count. Each Write or
            // DeleteKey rewrites the whole file.
            bool workForLessThanThree = false;
            bool workForEqualToThree = false;
            int compare;
            HexFileIni ini = new HexFileIni(basePath);
            string path1 = ini.Read("1");
            string path2 = ini.Read("2");
            string path3 = ini.Read("3");

            //To check whether the fileName is repeated or not
            for (int j = 1; j <= 3; j++)
            {
                // The first missing key among 1 to 3 takes the new path, and a path already listed
                // is not written again. Only that first gap is handled.
                if (ini.KeyExists(j.ToString()) == false)
                {
                    if (path1 != file_path && path2 != file_path && path3 != file_path)
                    {
                        ini.Write(j.ToString(), file_path);
                    }
                    if (ini.KeyExists("State") == false)
                    {
                        ini.Write("State", j.ToString());
                    }
                    else
                    {
                        ini.DeleteKey("State");
                        ini.Write("State", j.ToString());
                        // Count is 1 after a gap is filled and 0 after a full rotation.
                        ini.Write("Count", 1.ToString());
                    }
                    workForLessThanThree = true;
                    break;
                }
                workForLessThanThree = false;
            }

            //The value of path 1,2,3 is saved inside the variable
            string Path1 = ini.Read("1");
            string Path2 = ini.Read("2");
            string Path3 = ini.Read("3");

            // True only when all three keys already existed and the path is new, because a new
            // path for a gap has just been written.
            if (Path1 != file_path && Path2 != file_path && Path3 != file_path)
            {
                workForEqualToThree = true;
            }

            string state = ini.Read("State");
            string cnt = ini.Read("Count");

            //To rearrange the files again.
            if (workForEqualToThree == false)
            {
                // The match is ordinal and case-sensitive, so the same file spelt in a different
                // letter case counts as new.
                if (CompareFiles(Path1, file_path))
                    compare = 1;
                else if (CompareFiles(Path2, file_path))
                    compare = 2;
                else
                    compare = 3;
                // Moves the opened file to the front: from A,B,C, opening B gives B,A,C and
                // opening C gives C,A,B. Slot 3 is written even when it is empty, so afterwards it
                // exists with an empty value and the list counts as full.
                switch (compare)
                {
                    case 1:
                        //1 2 3
                        ini.Write(1.ToString(), Path1);
                        ini.Write(2.ToString(), Path2);
                        ini.Write(3.ToString(), Path3);
                        break;
                    case 2:
                        //2 1 3
                        ini.Write(1.ToString(), Path2);
                        ini.Write(2.ToString(), Path1);
                        ini.Write(3.ToString(), Path3);
                        break;
                    case 3:
                        //3 1 2
                        ini.Write(1.ToString(), Path3);
                        ini.Write(2.ToString(), Path1);
                        ini.Write(3.ToString(), Path2);
                        break;
                }
                
            }
            // A full list and a new path: the new path goes first, the rest shift down, and slot 3
            // is dropped, so D on A,B,C gives D,A,B. State cycles 1, 2, 3, 1; any other State
            // value leaves the list untouched.
            if (workForLessThanThree == false && workForEqualToThree == true)
            {
                switch (state)
                {
                    case "1":
                        state = 2.ToString();
                        ini.Write(1.ToString(), file_path);
                        ini.Write(2.ToString(), Path1);
                        ini.Write(3.ToString(), Path2);
                        break;
                    case "2":
                        state = 3.ToString();
                        ini.Write(1.ToString(), file_path);
                        ini.Write(2.ToString(), Path1);
                        ini.Write(3.ToString(), Path2);
                        break;
                    case "3":
                        state = 1.ToString();
                        ini.Write(1.ToString(), file_path);
                        ini.Write(2.ToString(), Path1);
                        ini.Write(3.ToString(), Path2);
                        break;
                }
                ini.Write("State", state.ToString());
                ini.Write("Count", 0.ToString());
            }
        }

        /// <summary>
        /// Method to check the condition whether the value of two parameter is same or not.
        /// </summary>
        /// <param name="file1">String which will be compared with another string</param>
        /// <param name="file2">String which will be compared with first string</param>
        /// <returns>returns boolean value which is true if file1 is equal to file2</returns>
        private bool CompareFiles(string file1, string file2)
        {
            // Read never returns null, so file1 is never null when this is called from
            // ReadWriteINI.
            return file1.Equals(file2);
        }

        /// <summary>
        /// This methods add the filter with particular extension type and browse and opens the file.
        /// </summary>
        /// <param name="obj">object will pass the null value while calling the method.</param>
        private void BrowseHexFile(object obj)
        {
            OpenFileDialog open_file = new OpenFileDialog();
            open_file.Filter = Application.Current.Resources["hex_file_types"].ToString();

            bool? result = open_file.ShowDialog();
            // Cancel leaves the current state untouched.
            if (result == false)
            {
                return;
            }
            else
            {
                file_path = open_file.FileName;
                // Not awaited (async void), so the lines below run before parsing finishes.
                BrowseData();
                FlasherModel.IsVisibleShowFiles = Visibility.Collapsed;
                FlasherModel.IsVisibleConBar = Visibility.Visible;
                highLightButton("Reset");
            }
        }

        /// <summary>
        /// When the custom flash file is browsed, this method enables the desired properties which will enable the program button on right
        /// </summary>
        private void EnableProgramMode()
        {
            // Once a file is loaded, Browse is disabled and Back is the way to pick another file.
            FlasherModel.BrowseBackground = "#39424242";
            FlasherModel.ProgBackground = "#424242";
            FlasherModel.BrowsePathFill = new BrushConverter().ConvertFromString("#0C356A90") as SolidColorBrush;
            FlasherModel.BrowsePathFill.Freeze();
            FlasherModel.ProgPathFill = new BrushConverter().ConvertFromString("#356A90") as SolidColorBrush;
            FlasherModel.ProgPathFill.Freeze();
            FlasherModel.IsBtnBrowseEnabled = false;
            FlasherModel.IsBtnProgEnabled = true;
            FlasherModel.IsBackEnabled = true;
            FlasherModel.BrowseTextForeground = new BrushConverter().ConvertFromString("#20FFFFFF") as SolidColorBrush;
            FlasherModel.BrowseTextForeground.Freeze();
            FlasherModel.ProgTextForeground = new BrushConverter().ConvertFromString("#FFFFFF") as SolidColorBrush;
            FlasherModel.ProgTextForeground.Freeze();
            FlasherModel.IsHelpEnabled = false;
            FlasherModel.IsHexFileEnabled = false;
            FlasherModel.BackPathFill = new BrushConverter().ConvertFromString("#FFFFFF") as SolidColorBrush;
            FlasherModel.BackPathFill.Freeze();
        }

        /// <summary>
        /// Method is used to close the flash programmer UI.
        /// </summary>
        /// <param name="parameter">Object will pass the null value while calling the method.</param>
        public void Shutdown(object parameter)
        {
            // Exit code 0 whatever the outcome of programming.
            Application.Current.Shutdown(0);
        }

        /// <summary>
        /// Method to update the UI elements which will run when there is any response from the firmware.
        /// The message which is displayed is according to their respective Response.
        /// </summary>
        /// <param name="sender">Method does not read the sender properties, hence it is null.</param>
        /// <param name="e">Method does not read the EventArgs properties, hence it is EventArg.Empty</param>
        private void DataResponse(object sender, EventArgs e)
        {
            try
            {
                // Only the first response of an attempt is shown, and ResetUI clears the latch. A
                // code of 0 is not latched.
                if (previousResponse != 0)
                    return;

                //Get response
                int res = flasherFlow.NoResponse;
                previousResponse = res;
                // Called for every first response, including those that fall through to the
                // default case.
                flasherFlow.ResetConnection();
                FlasherModel.IsBackEnabled = true;
                FlasherModel.BackPathFill = Brushes.White;
                switch (res)
                {
                    case 1:
                        //Not connected
                        FlasherModel.ConImagePath = "\\Resources\\Images\\UsbDisBlack.png";
                        FlasherModel.ConnForeground = new BrushConverter().ConvertFromString("#b71c1c") as SolidColorBrush;
                        FlasherModel.ConnForeground.Freeze();
                        FlasherModel.ConnectionStatus = Application.Current.Resources["panel_not_connected"].ToString();
                        FlasherModel.IsVisibleProgress = Visibility.Collapsed;
                        UpdateUIStatusOnError("not_connected");
                        break;
                    case 2:
                        //Comm failed
                        FlasherModel.ConImagePath = "\\Resources\\Images\\UsbDisBlack.png";
                        FlasherModel.ConnForeground = Brushes.DarkRed;
                        FlasherModel.ConnForeground = new BrushConverter().ConvertFromString("#b71c1c") as SolidColorBrush;
                        FlasherModel.ConnForeground.Freeze();
                        FlasherModel.ConnectionStatus = Application.Current.Resources["panel_disconnected"].ToString();
                        FlasherModel.PbarForeground = Brushes.Red;
                        FlasherModel.ProgLBL = Application.Current.Resources["programming_failed"].ToString();
                        UpdateUIStatusOnError("failed");
                        break;
                    case 3:
                        //No response
                        FlasherModel.ConImagePath = "\\Resources\\Images\\UsbDisBlack.png";
                        FlasherModel.ConnForeground = new BrushConverter().ConvertFromString("#b71c1c") as SolidColorBrush;
                        FlasherModel.ConnForeground.Freeze();
                        FlasherModel.ConnectionStatus = Application.Current.Resources["no_response"].ToString();
                        FlasherModel.IsVisibleProgress = Visibility.Collapsed;
                        UpdateUIStatusOnError("no_response_status");
                        break;
                    // Other codes change nothing here except that Back was enabled above.
                    default:
                        //Response ok
                        break;
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // finally also runs on the early return and in the catch, so every response event
                // re-enables the main window. Invoke runs this on the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!Application.Current.MainWindow.IsEnabled)
                        Application.Current.MainWindow.IsEnabled = true;
                });
            }
        }

        /// <summary>
        /// Method to update the UI elements which will run when there is any response from the firmware.
        /// The message which is displayed is according to their respective ProgressBar value
        /// </summary>
        /// <param name="sender">Method does not read the sender properties, hence it is null.</param>
        /// <param name="e">Method does not read the EventArgs properties, hence it is EventArg.Empty</param>
        private void ProgressChanged(object sender, EventArgs e)
        {
            try
            {
                dataProgress = flasherFlow.DataProgress;

                // 101 is the commission-mode failure signal; it is not a progress value.
                if (dataProgress == 101)
                {
                    FlasherModel.IsVisibleStatus = Visibility.Collapsed;
                    FlasherModel.IsVisibleStatusFail = Visibility.Visible;
                    FlasherModel.StatusTextForeground = Brushes.IndianRed;
                    FlasherModel.StatusLbl = Application.Current.Resources["failed"].ToString();
                    FlasherModel.PbarForeground = Brushes.Red;
                    FlasherModel.ProgLBL = Application.Current.Resources["commission_mode"].ToString();
                    FlasherModel.IsBackEnabled = true;
                    FlasherModel.BackPathFill = new BrushConverter().ConvertFromString("#FFFFFF") as SolidColorBrush;
                    FlasherModel.BackPathFill.Freeze();
                    FlasherModel.ConnForeground = new BrushConverter().ConvertFromString("#b71c1c") as SolidColorBrush;
                    FlasherModel.ConnForeground.Freeze();
                    FlasherModel.ConnectionStatus = Application.Current.Resources["panel_disconnected"].ToString();
                    FlasherModel.ConImagePath = "\\Resources\\Images\\UsbDisBlack.png";
                }
                else
                {
                    // 0 means nothing has been reported yet and is ignored.
                    if (dataProgress != 101 && dataProgress != 0)
                    {
                        // The bar shows one more than the reported count: a report of 40 shows 41.
                        FlasherModel.ProgressBarValue = dataProgress + 1;
                        FlasherModel.PbarForeground = Brushes.Green;
                        FlasherModel.ProgLBL = Application.Current.Resources["programming"].ToString();

                        // Completes once the reported count reaches ProgBarMax.
                        if (dataProgress >= FlasherModel.ProgBarMax)
                        {
                            FlasherModel.IsVisibleStatus = Visibility.Visible;
                            FlasherModel.StatusLbl = Application.Current.Resources["success"].ToString();
                            FlasherModel.StatusTextForeground = new BrushConverter().ConvertFromString("#3FA443") as SolidColorBrush;
                            FlasherModel.StatusTextForeground.Freeze();
                            FlasherModel.ProgLBL = Application.Current.Resources["programming_completed"].ToString();
                            FlasherModel.IsBackEnabled = true;
                            FlasherModel.BackPathFill = new BrushConverter().ConvertFromString("#FFFFFF") as SolidColorBrush;
                            FlasherModel.BackPathFill.Freeze();
                            FlasherModel.ConnForeground = new BrushConverter().ConvertFromString("#b71c1c") as SolidColorBrush;
                            FlasherModel.ConnForeground.Freeze();
                            FlasherModel.ConnectionStatus = Application.Current.Resources["panel_disconnected"].ToString();
                            FlasherModel.ConImagePath = "\\Resources\\Images\\UsbDisBlack.png";
                            RunMode();
                            // Detached so responses after completion no longer reach DataResponse
                            // and cannot replace the success display.
                            flasherFlow.FlasherDeviceResponse -= DataResponse;
                        }
                    }
                }
            }
            catch(Exception)
            {
                FlasherModel.ConnForeground = new BrushConverter().ConvertFromString("#b71c1c") as SolidColorBrush;
                FlasherModel.ConnForeground.Freeze();
                FlasherModel.ConnectionStatus = Application.Current.Resources["panel_disconnected"].ToString();
                FlasherModel.ConImagePath = "\\Resources\\Images\\UsbDisBlack.png";
            }
            finally
            {
                // The window is re-enabled only once the completed text is shown; the check
                // compares the displayed text with the resource.
                if(FlasherModel.ProgLBL == Application.Current.Resources["programming_completed"].ToString())
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (!Application.Current.MainWindow.IsEnabled)
                            Application.Current.MainWindow.IsEnabled = true;
                    });
                }
            }
        }

        private void UpdateProgress()
        {
            FlasherModel.IsVisibleStatus = Visibility.Visible;
            FlasherModel.StatusLbl = Application.Current.Resources["success"].ToString();
            FlasherModel.StatusTextForeground = new BrushConverter().ConvertFromString("#3FA443") as SolidColorBrush;
            FlasherModel.StatusTextForeground.Freeze();
            FlasherModel.ProgLBL = Application.Current.Resources["programming_completed"].ToString();
            FlasherModel.IsBackEnabled = true;
            FlasherModel.BackPathFill = new BrushConverter().ConvertFromString("#FFFFFF") as SolidColorBrush;
            FlasherModel.BackPathFill.Freeze();
            RunMode();
        }

        private void UpdateProgressBar()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                FlasherModel.ProgressBarValue = dataProgress + 1;
                FlasherModel.PbarForeground = Brushes.Green;
                FlasherModel.ProgLBL = Application.Current.Resources["programming"].ToString();
            });
        }
        /// <summary>
        /// Switch the desired XAML objects to visible state
        /// </summary>
        private void RunMode()
        {
            // Loop cards keep their layout; only main processors switch from the program-mode
            // picture to the run-mode picture.
            if (process_name.Equals("GoMainProcessor") || process_name.Equals("MX5CMainProcessor"))
            {
                FlasherModel.IsVisibleRunMode = Visibility.Visible;
                FlasherModel.IsVisibleProgMode = Visibility.Collapsed;
            }
        }
        private async Task Update()
        {
            await Task.Delay(100);
            FlasherModel.ProgressBarValue = dataProgress + 1;
            FlasherModel.PbarForeground = Brushes.Green;
            FlasherModel.ProgLBL = Application.Current.Resources["programming"].ToString();
        }

        /// <summary>
        /// The method enables background click events for the buttons on top.
        /// </summary>
        /// <param name="highlight">Contains the string values which is mapped with switch case.</param>
        public void highLightButton(string highlight)
        {
            // "Reset" and "Back" both clear all three highlights; unknown names change nothing.
            switch (highlight)
            {
                case "Hex":
                    FlasherModel.BtnRecBackground = Brushes.DarkSlateBlue;
                    FlasherModel.BtnBackBackground = Brushes.Transparent;
                    FlasherModel.BtnAboutBackground = Brushes.Transparent;
                    break;
                case "About":
                    FlasherModel.BtnBackBackground = Brushes.Transparent;
                    FlasherModel.BtnAboutBackground = Brushes.DarkSlateBlue;
                    FlasherModel.BtnRecBackground = Brushes.Transparent;
                    break;
                case "Reset":
                    FlasherModel.BtnBackBackground = Brushes.Transparent;
                    FlasherModel.BtnAboutBackground = Brushes.Transparent;
                    FlasherModel.BtnRecBackground = Brushes.Transparent;
                    break;
                case "Back":
                    FlasherModel.BtnBackBackground = Brushes.Transparent;
                    FlasherModel.BtnAboutBackground = Brushes.Transparent;
                    FlasherModel.BtnRecBackground = Brushes.Transparent;
                    break;
            }
        }

        /// <summary>
        /// The method is performed when the minimize button is clicked.
        /// </summary>
        /// <param name="parameter">Method does not read the object properties hence it is null.</param>
        public void MinimizeWindow(object parameter)
        {
            // Queued at Background priority, so the state change runs after the click and any
            // higher-priority dispatcher work.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                FlasherModel.CurWindowState = WindowState.Minimized;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        public void Dispose()
        {
            // Detaches everything so FlasherFlow no longer holds references to this view model.
            if (event_aggregator != null)
            {
                event_aggregator.GetEvent<PubSubEvent<bool>>().Unsubscribe(GetUserResponse);
            }
            if (flasherFlow != null)
            {
                flasherFlow.FlasherDeviceResponse -= DataResponse;
                flasherFlow.FlasherProgressChanged -= ProgressChanged;
                flasherFlow.MessageBoxResponseEventHandler -= MessageBoxResponse;
            }
        }
    }
}
