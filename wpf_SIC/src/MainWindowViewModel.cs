/*
 * View model for the main window: onConection carries the polling thread's status code and
 * notifies bindings on every set.
 */
using System;

namespace wpf_SIC
{
    public class MainWindowViewModel : ViewModelBase
    {
        String _onConection;

        public MainWindowViewModel()
        {
        }

        #region PropiedadesTabla
        public String onConection
        {
            get { return _onConection; }
            set { _onConection = value; RaisePropertyChanged("onConection"); }
        }
        #endregion
    }
}
