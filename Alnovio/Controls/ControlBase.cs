/*
 * Base UserControl for panels: it merges a shared flat-control style dictionary, sets font, margin
 * and minimum-width defaults, and gives subclasses helper methods. UI-touching helpers such as
 * SetValidationMessage and SetEnabledStatus go through CallUiAction, so worker threads can call
 * them. OnClose raises OnPanelClose and then calls the virtual Reset. SetEnabledStatus sets
 * IsEnabled and then calls the virtual OnIsEnabledChanged hook.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Media;
using System.Reflection;
using System.Windows.Media.Media3D;
using Newtonsoft.Json;





// Base control for all panels

namespace Alnovio.Controls
{
    public class ControlBase : UserControl, INotifyPropertyChanged
    {
        

        #region Properties        
        /// <summary>
        /// Stays null unless a subclass assigns it; while it is null, SetValidationMessage does
        /// nothing.
        /// </summary>
        protected TextBlock ValidationTextBlock { get; set; }

        public event EventHandler OnPanelClose;
        public event PropertyChangedEventHandler PropertyChanged;
        public Thickness ContainerMargin { get; set; }
        public bool DisableScroll { get; set; }

        #endregion Properties

        #region Constructor


        public ControlBase()
        {
            ResourceDictionary dict = new ResourceDictionary();

            dict.Source = new Uri("pack://application:,,,/Shared;component/UITemplates/Resources/FlatControlsTemplates.xaml", UriKind.Absolute);
            this.Resources.MergedDictionaries.Add(dict);

            FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
            FontSize = 14;
            ContainerMargin = new Thickness(10);
            ValidationTextBlock = null;
            MinWidth = 280;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Off the dispatcher thread, the action is queued with BeginInvoke and this method returns
        /// before the action runs; on the dispatcher thread, it runs at once.
        /// </summary>
        protected void CallUiAction(Action action)
        {
            if (!Dispatcher.Thread.Equals(Thread.CurrentThread))
            {
                Dispatcher.BeginInvoke(action);
                return;
            }
            action();
        }

        public void SetValidationMessage(string message)
        {
            if (ValidationTextBlock != null)
            {
                CallUiAction(() =>
                {
                    ValidationTextBlock.Text = message;
                });
            }
        }

        public void OnClose()
        {
            if (OnPanelClose != null)
            {
                // Handlers run before Reset, so they still see the panel's state as it was when
                // closed.
                OnPanelClose(this, EventArgs.Empty);
            }
            Reset();
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// A call with a single string binds to the overload above; an empty array raises no event.
        /// </summary>
        public void NotifyPropertyChanged(params string[] propertyNames)
        {
            if (PropertyChanged != null)
            {
                foreach (string propertyName in propertyNames)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        protected virtual void OnIsEnabledChanged()
        {
        }

        public void SetEnabledStatus(bool status)
        {
            CallUiAction(() =>
            {
                IsEnabled = status;
                // Runs in the same dispatched action, so the hook sees the new IsEnabled value.
                OnIsEnabledChanged();
            });
        }

        public bool IsAllowedNotAuthorizedAccess()
        {
            return Attribute.GetCustomAttribute(this.GetType(), typeof(AllowNotAuthorizedAccessAttribute)) != null;
        }

        protected void DoWithViewModel<T>(object element, Action<T> action) where T : class
        {
            Action<object> doWithDataContext = dataContext =>
            {
                if (dataContext != null)
                {
                    // If the DataContext is not a T, the action receives null instead of being
                    // skipped. Elements that are neither FrameworkElement nor
                    // FrameworkContentElement get no call.
                    action(dataContext as T);
                }
            };

            if (element is FrameworkElement)
            {
                doWithDataContext((element as FrameworkElement).DataContext);
            }
            else if (element is FrameworkContentElement)
            {
                doWithDataContext((element as FrameworkContentElement).DataContext);
            }
        }

        public virtual void Reset()
        {
        }

        #endregion Methods

    }
}
