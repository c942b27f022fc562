/*
 * Drives a message dialog whose content depends on a MessageType value. The constructor takes all
 * of its text from application resources: the message, the Yes caption, the header and the second
 * button's caption. It also decides whether the Yes button shows. Each command first stores a true
 * or false answer in MessageBoxResponse, whose setter publishes it as a bool event on the shared
 * aggregator. It then closes the window bound to this view model. Because of that order, listeners
 * receive the answer while the dialog is still open.
 */
using Flasher_UserInterface.Helper;
using Flasher_UserInterface.Views;
using FlasherCommunicator.FlasherDefinitions;
using Prism.Events;
using System;
using System.Windows;

namespace Flasher_UserInterface.ViewModels
{
    public class MessageBoxViewModel : ViewModelBase
    {
        /// <summary>
        /// Taken from the shared ViewModelsEvent instance so that subscribers elsewhere get the
        /// same event objects; the MessageBoxResponse setter dereferences it.
        /// </summary>
        private IEventAggregator msgbox_event_aggregator;
        public RelayCommand ContinueProgramming { get; set; }
        public RelayCommand CancelProgramming { get; set; }
        private Visibility button_visibility;
        private string button_text;
        private string button_yes_text;
        private bool msg_box_response;
        private string message_type_string;
        private string header_text;
        public Visibility ButtonVisibility
        {
            get
            {
                return button_visibility;
            }
            set
            {
                button_visibility = value;
                RaisePropertyChanged("ButtonVisibility");
            }
        }
        public string ButtonYesText
        {
            get
            {
                return button_yes_text;
            }
            set
            {
                button_yes_text = value;
                RaisePropertyChanged("ButtonYesText");
            }
        }
        public string ButtonText
        {
            get
            {
                return button_text;
            }
            set
            {
                button_text = value;
                RaisePropertyChanged("ButtonText");
            }
        }
        public string MessageTypeString
        {
            get
            {
                return message_type_string;
            }
            set
            {
                message_type_string = value;
                RaisePropertyChanged("MessageTypeString");
            }
        }
        public Boolean MessageBoxResponse
        {
            get
            {
                return msg_box_response;
            }
            set
            {
                msg_box_response = value;
                RaisePropertyChanged("MessageBoxResponse");
                // Publishes on every assignment, even when the value is unchanged, so each button
                // press sends one event. GetEvent returns the single PubSubEvent<bool> of this
                // aggregator, so it is shared with any other code that uses that event type.
                msgbox_event_aggregator.GetEvent<PubSubEvent<bool>>().Publish(MessageBoxResponse);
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
        public MessageBoxViewModel(Enum message_type)
        {
            // Must be assigned before any command can run, because MessageBoxResponse publishes
            // through it.
            msgbox_event_aggregator = ViewModelsEvent.EventInstance.EventAggregator;
            ContinueProgramming = new RelayCommand(AllowFlashing);
            CancelProgramming = new RelayCommand(FailFlashing);
            DisplayRelevantMessage(message_type);
            // The Resources indexer returns null for a missing key, so each ToString call here
            // throws if the key is absent from the resources.
            ButtonYesText = Application.Current.Resources["button_yes"].ToString();         
            MessageBoxHeader = Application.Current.Resources["message_box_header"].ToString();
            ButtonVisibility = SetVisibility(message_type);
            ButtonText = SetButtonText(message_type);
        }
        /// <summary>
        /// EMPTY_PANEL, CUSTOMER_ID_CHECK_ERROR and WRONG_CARD_FITTED get the button_ok caption,
        /// and every other value gets button_no. For example, DEVELOPER_ID_CHECK_ERROR yields No,
        /// which pairs with the Yes button that SetVisibility shows for that type.
        /// </summary>
        private string SetButtonText(Enum message_type)
        {
            string button_text = string.Empty;
            switch (message_type)
            {
                case MessageType.EMPTY_PANEL:
                case MessageType.CUSTOMER_ID_CHECK_ERROR:
                case MessageType.WRONG_CARD_FITTED:
                    button_text = Application.Current.Resources["button_ok"].ToString();
                    break;
                default:
                    button_text = Application.Current.Resources["button_no"].ToString();
                    break;                
            }
            return button_text;
        }

        /// <summary>
        /// Only DEVELOPER_ID_CHECK_ERROR yields Visible. Any other value yields Collapsed,
        /// including a value of a different enum type, which matches no case.
        /// </summary>
        private Visibility SetVisibility(Enum message_type)
        {
            Visibility visibility;
            switch (message_type)
            {
                case MessageType.DEVELOPER_ID_CHECK_ERROR:
                    visibility = Visibility.Visible;
                    break;
                default:
                    visibility = Visibility.Collapsed;
                    break;
            }
            return visibility;
        }
        /// <summary>
        /// Values with no case leave MessageTypeString empty instead of throwing. WRONG_CARD_FITTED
        /// reads the wrong_loop_fitted resource key.
        /// </summary>
        private void DisplayRelevantMessage(Enum message_type)
        {
            switch(message_type)
            {
                case MessageType.CUSTOMER_ID_CHECK_ERROR:
                    MessageTypeString = Application.Current.Resources["cust_id_error"].ToString();
                    break;
                case MessageType.DEVELOPER_ID_CHECK_ERROR:
                    MessageTypeString = Application.Current.Resources["dvlpr_id_error"].ToString();
                    break;
                case MessageType.EMPTY_PANEL:
                    MessageTypeString = Application.Current.Resources["empty_panel"].ToString();
                    break;
                case MessageType.WRONG_CARD_FITTED:
                    MessageTypeString = Application.Current.Resources["wrong_loop_fitted"].ToString();
                    break;
                default:
                    MessageTypeString = string.Empty;
                    break;
            }
        }
        /// <summary>
        /// Publishes false through the setter before the window closes.
        /// </summary>
        private void FailFlashing(object obj)
        {
            MessageBoxResponse = false;
            CloseWindow();
        }
        /// <summary>
        /// Publishes true through the setter before the window closes.
        /// </summary>
        private void AllowFlashing(object obj)
        {
            MessageBoxResponse = true;
            CloseWindow();
        }
        /// <summary>
        /// Walks the application's open windows and closes the first whose DataContext is this
        /// exact instance; if none matches, nothing is closed.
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
