/*
 * Hosts one ControlBase inside a panel. SetControl chooses between two grids from the markup, a
 * scrolling one and a non-scrolling one, based on the control's DisableScroll flag. It shows the
 * chosen grid and collapses the other, then puts the control in it and applies the control's
 * margin. The close button's click is passed on as OnCloseButtonClick, with the container as
 * sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Alnovio.Controls;

namespace Alnovio.Panels
{
    public partial class PanelContentContainer
    {
        public double HeaderHeight
        {
            get { return 35;}
        }

        public event EventHandler OnCloseButtonClick;

        public PanelContentContainer()
        {
            InitializeComponent();
            // Bindings in the markup resolve against this container's own properties, such as
            // HeaderHeight.
            DataContext = this;
        }

        public void SetControl(ControlBase control)
        {
            Grid container = null;
            if (control.DisableScroll)
            {
                container = ContentContainerWithoutScroll;
                ContentContainerWithoutScroll.Visibility = Visibility.Visible;
                ContentWithScroll.Visibility = Visibility.Collapsed;
            }
            else
            {
                container = ContentContainer;
                ContentWithScroll.Visibility = Visibility.Visible;
                ContentContainerWithoutScroll.Visibility = Visibility.Collapsed;
            }

            // Clearing first keeps at most one control in the chosen grid across repeated calls.
            container.Children.Clear();
            container.Children.Add(control);
            container.Margin = control.ContainerMargin;
        }

        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            if (OnCloseButtonClick != null)
            {
                OnCloseButtonClick(this, EventArgs.Empty);
            }
        }
    }
}
