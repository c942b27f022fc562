/*
 * Backs a dialog where the user picks one of four loop cards whose names come from resource
 * strings. Confirming publishes the current SelectedSubsystemIndex as an Int32 event on the shared
 * aggregator, and cancelling publishes -1. Either way, the window bound to this view model then
 * closes. The value is published from the LoopCardSelectionResponse setter, so subscribers receive
 * it before the dialog closes.
 */
using Flasher_UserInterface.Helper;
using System;
using System.Windows;
using Prism.Events;

namespace Flasher_UserInterface.ViewModels
{
    public class SubsystemSelectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Comes from the shared ViewModelsEvent instance; the LoopCardSelectionResponse setter
        /// needs it, so it is assigned first in the constructor.
        /// </summary>
        private IEventAggregator loopcard_selection_event_aggregator;
        public RelayCommand ContinueProgramming { get; set; }
        public RelayCommand CancelProgramming { get; set; }
        private string button_cancel_text;
        private int selected_index;
        private string button_ok_text;
        private string select_loop_text;
        private int selection_response;
        private string header_text;
        private string[] items_array;
        public string SelectLoopText
        {
            get
            {
                return select_loop_text;
            }
            set
            {
                select_loop_text = value;
                RaisePropertyChanged("SelectLoopText");
            }
        }
        public string ButtonOkText
        {
            get
            {
                return button_ok_text;
            }
            set
            {
                button_ok_text = value;
                RaisePropertyChanged("ButtonOkText");
            }
        }
        public string ButtonCancelText
        {
            get
            {
                return button_cancel_text;
            }
            set
            {
                button_cancel_text = value;
                RaisePropertyChanged("ButtonCancelText");
            }
        }
        public int SelectedSubsystemIndex
        {
            get
            {
                return selected_index;
            }
            set
            {
                selected_index = value;
                RaisePropertyChanged("SelectedSubsystemIndex");
            }
        }
        public int LoopCardSelectionResponse
        {
            get
            {
                return selection_response;
            }
            set
            {
                selection_response = value;
                RaisePropertyChanged("LoopCardSelectionResponse");
                // Publishes on every set, including the -1 sent by cancel. For example, confirming
                // with the third card selected sends 2. The PubSubEvent<Int32> instance is shared
                // with any other publisher of that type on this aggregator.
                loopcard_selection_event_aggregator.GetEvent<PubSubEvent<Int32>>().Publish(LoopCardSelectionResponse);
            }
        }
        public string MessageBoxHeader
        {
            get
            {
                return header_text;
            }
            set
            {
                header_text = value;
                RaisePropertyChanged("MessageBoxHeader");
            }
        }
        public string[] ItemsSource
        {
            get
            {
                return items_array;
            }
            set
            {
                items_array = value;
                RaisePropertyChanged("ItemsSource");
            }
        }
        public SubsystemSelectionViewModel()
        {
            // Assigned before the commands exist, so no response can be published without an
            // aggregator.
            loopcard_selection_event_aggregator = ViewModelsEvent.EventInstance.EventAggregator;
            ContinueProgramming = new RelayCommand(AllowFlashing);
            CancelProgramming = new RelayCommand(FailFlashing);
            ButtonOkText = Application.Current.Resources["button_ok"].ToString();     
            ButtonCancelText = Application.Current.Resources["button_cancel"].ToString();
            MessageBoxHeader = Application.Current.Resources["message_box_header"].ToString();
            SelectLoopText = Application.Current.Resources["select_sub_system"].ToString();
            InitialiseItemsArray();
        }

        /// <summary>
        /// Writes the backing fields directly, so no PropertyChanged fires. That is enough because
        /// the only caller is the constructor, which runs before the view binds.
        /// </summary>
        private void InitialiseItemsArray()
        {
            // The field is always null here, since only the constructor calls this method. The
            // four entries loop_card1 to loop_card4 therefore load in order as indexes 0 to 3.
            if (items_array == null)
            {
                items_array = new string[] { Application.Current.Resources["loop_card1"].ToString(), Application.Current.Resources["loop_card2"].ToString(), Application.Current.Resources["loop_card3"].ToString(), Application.Current.Resources["loop_card4"].ToString() };
            }
            // Starts the selection at 0, the first card.
            selected_index = 0;
        }

        /// <summary>
        /// Sends -1 to mean cancel, which cannot be confused with an index into the four items.
        /// </summary>
        private void FailFlashing(object obj)
        {
            LoopCardSelectionResponse = -1;
            CloseWindow();
        }
        private void AllowFlashing(object obj)
        {
            LoopCardSelectionResponse = SelectedSubsystemIndex;
            CloseWindow();
        }
        /// <summary>
        /// Closes only the first open window whose DataContext is this instance.
        /// </summary>
        private void CloseWindow()
        {
            foreach (Window window in Application.Current.Windows)
            {
                if (window.DataContext == this)
                {                    
                    window.Close();
                    break;
                }
            }
        }

    }
}
