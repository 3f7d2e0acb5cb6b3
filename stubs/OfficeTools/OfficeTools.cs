// Plain stand-in of the Office tools runtime (VSTO) that the add-in compiles against; Outlook and
// that runtime do not exist here. It holds only the members the add-in calls: the add-in base
// class that the runtime creates and starts, the task pane collection, the factory and the
// ribbon and form region collections.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    /// <summary>
    /// A pane beside an Outlook window. The dock values are the Office enums.
    /// </summary>
    public class CustomTaskPane
    {
        private bool _visible;

        public event EventHandler VisibleChanged;

        public UserControl Control { get; private set; }
        public object Window { get; private set; }
        public string Title { get; private set; }
        public Enum DockPosition { get; set; }
        public Enum DockPositionRestrict { get; set; }
        public int Width { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value) return;
                _visible = value;
                var handler = VisibleChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }

        internal CustomTaskPane(UserControl control, string title, object window)
        {
            Control = control;
            Title = title;
            Window = window;
        }
    }

    public class CustomTaskPaneCollection
    {
        private readonly List<CustomTaskPane> _panes = new List<CustomTaskPane>();

        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            var pane = new CustomTaskPane(control, title, window);
            _panes.Add(pane);
            return pane;
        }

        public bool Remove(CustomTaskPane taskPane)
        {
            return _panes.Remove(taskPane);
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonFactory
    {
    }

    public abstract class RibbonCollectionBase
    {
        protected RibbonCollectionBase(RibbonFactory factory)
        {
        }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    public interface Factory
    {
        RibbonFactory GetRibbonFactory();
    }

    public interface IFormRegion
    {
    }

    public abstract class FormRegionCollectionBase : ReadOnlyCollection<IFormRegion>
    {
        protected FormRegionCollectionBase(IList<IFormRegion> list) : base(list)
        {
        }
    }

    /// <summary>
    /// The runtime creates the add-in with the host's services and calls Initialize, then
    /// FinishInitialization, whose override in the designer part raises Startup through OnStartup;
    /// OnShutdown when Outlook closes. Host objects such as the Application come from the service
    /// provider by their type.
    /// </summary>
    public abstract class OutlookAddInBase
    {
        private readonly IServiceProvider _serviceProvider;

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        public CustomTaskPaneCollection CustomTaskPanes { get; private set; }

        protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            _serviceProvider = serviceProvider;
            CustomTaskPanes = new CustomTaskPaneCollection();
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void FinishInitialization()
        {
        }

        protected virtual void OnStartup()
        {
            var handler = Startup;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected virtual void OnShutdown()
        {
            var handler = Shutdown;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Outlook asks for the ribbon callbacks object through this.
        /// </summary>
        protected virtual object CreateRibbonExtensibilityObject()
        {
            return null;
        }

        protected T GetHostItem<T>(Type type, string cookie)
        {
            return (T)_serviceProvider.GetService(type);
        }

        /// <summary>
        /// The add-in declares no form regions.
        /// </summary>
        public IList<IFormRegion> GetFormRegions()
        {
            return new List<IFormRegion>();
        }

        public object GetFormRegions(object window, Type type)
        {
            return Activator.CreateInstance(type, GetFormRegions());
        }
    }
}
