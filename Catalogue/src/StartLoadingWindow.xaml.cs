/*
 * Holds a loading message as a bindable property: setting LoadingMessage to new text raises
 * PropertyChanged so bound controls refresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

using System.ComponentModel;
using System.Runtime.CompilerServices;

using System.IO.Ports;

using System.Windows.Forms;

using Catalogue.Repository; // Global PATH

namespace Catalogue {
    /// <summary>
    /// StartLoadingWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StartLoadingWindow : Window, INotifyPropertyChanged {

        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        string __message;
        public string LoadingMessage {
            get {
                return __message;
            }
            set {
                // Equal text, including null replacing null, returns early and raises no event.
                if (string.Equals(value, __message))
                    return;
                __message = value;
                OnPropertyChanged("LoadingMessage");
            }
        }

        public StartLoadingWindow() {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged; // OnPropertyChanged event Chage

        protected virtual void OnPropertyChanged(string propertyName) {
            // With no subscribers the notification is dropped.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
