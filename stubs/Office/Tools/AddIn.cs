// Stand-in for the VSTO runtime (Microsoft.Office.Tools), written from the add-in's calls: the
// add-in base class and its factory, and the start-up a host drives. No COM, no Office loader.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    /// <summary>
    /// An add-in loaded by its host: Initialize, then its ribbons are made, then Startup; Shutdown on unload.
    /// </summary>
    public abstract class AddInBase
    {
        private IRibbonExtension[] ribbons = new IRibbonExtension[0];
        private Type[] composeRibbonTypes = new Type[0];
        private readonly Dictionary<Microsoft.Office.Interop.Outlook.Inspector, RibbonBase[]> composeRibbons =
            new Dictionary<Microsoft.Office.Interop.Outlook.Inspector, RibbonBase[]>();

        protected AddInBase(Microsoft.Office.Tools.Outlook.Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            HostFactory = factory;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        internal Microsoft.Office.Tools.Outlook.Factory HostFactory { get; private set; }

        /// <summary>
        /// Host driving: loads the add-in as Office does and raises each ribbon's Load. A ribbon
        /// whose Load throws is dropped, as Office drops it; the add-in carries on without it.
        /// Compose ribbons are not loaded here: Outlook asks for one for each compose window.
        /// </summary>
        public void Load()
        {
            Initialize();
            RibbonBase[] made = CreateRibbonObjects().OfType<RibbonBase>().ToArray();
            composeRibbonTypes = made.Where(IsCompose).Select(r => r.GetType()).ToArray();
            foreach (RibbonBase compose in made.Where(IsCompose))
                compose.Factory.Ribbons.Remove(compose);
            FinishInitialization();
            ribbons = LoadRibbons(made.Where(r => !IsCompose(r)));
            HostFactory.Application.Inspectors.NewInspector += LoadComposeRibbons;
        }

        private static bool IsCompose(RibbonBase ribbon)
        {
            return (ribbon.RibbonType ?? string.Empty).Contains("Microsoft.Outlook.Mail.Compose");
        }

        private static RibbonBase[] LoadRibbons(IEnumerable<RibbonBase> made)
        {
            List<RibbonBase> loaded = new List<RibbonBase>();
            foreach (RibbonBase ribbon in made)
            {
                try
                {
                    ribbon.RaiseLoad();
                    loaded.Add(ribbon);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Ribbon {0} dropped: its Load failed: {1}", ribbon.Name, ex.Message);
                    ribbon.Factory.Ribbons.Remove(ribbon);
                }
            }
            return loaded.ToArray();
        }

        /// <summary>
        /// A window opens: for a mail not yet sent, a new instance of each compose ribbon, loaded.
        /// </summary>
        private void LoadComposeRibbons(Microsoft.Office.Interop.Outlook.Inspector inspector)
        {
            Microsoft.Office.Interop.Outlook.MailItem mail = inspector.CurrentItem as Microsoft.Office.Interop.Outlook.MailItem;
            if (mail != null && !mail.Sent)
                composeRibbons[inspector] = LoadRibbons(composeRibbonTypes.Select(t => (RibbonBase)Activator.CreateInstance(t)));
        }

        /// <summary>
        /// Host driving: the add-in's ribbons that loaded, with those of the active compose
        /// window, for the host to click their controls.
        /// </summary>
        public IList<RibbonBase> Ribbons
        {
            get
            {
                RibbonBase[] window;
                Microsoft.Office.Interop.Outlook.Inspector active = HostFactory.Application.ActiveInspector();
                return ribbons.OfType<RibbonBase>()
                    .Concat(active != null && composeRibbons.TryGetValue(active, out window) ? window : new RibbonBase[0]).ToList();
            }
        }

        /// <summary>
        /// Host driving: the host closes; Shutdown is raised.
        /// </summary>
        public void Unload()
        {
            OnShutdown();
        }

        /// <summary>
        /// The host object of the given type: this stand-in hosts only the Outlook application.
        /// </summary>
        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            return (T)(object)HostFactory.Application;
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void FinishInitialization()
        {
            OnStartup();
        }

        /// <summary>
        /// One instance of each ribbon class of the add-in's assembly that has a public
        /// parameterless constructor.
        /// </summary>
        protected virtual IRibbonExtension[] CreateRibbonObjects()
        {
            return GetType().Assembly.GetTypes()
                .Where(t => typeof(RibbonBase).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (IRibbonExtension)Activator.CreateInstance(t))
                .ToArray();
        }

        protected virtual void OnStartup()
        {
            if (Startup != null)
            {
                Startup(this, EventArgs.Empty);
            }
        }

        protected virtual void OnShutdown()
        {
            if (Shutdown != null)
            {
                Shutdown(this, EventArgs.Empty);
            }
        }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    /// <summary>
    /// Hands the add-in its host application and its ribbon factory.
    /// </summary>
    public class Factory
    {
        private readonly RibbonFactory ribbonFactory = new RibbonFactory();

        public Factory(Microsoft.Office.Interop.Outlook.Application application)
        {
            Application = application;
        }

        public Microsoft.Office.Interop.Outlook.Application Application { get; private set; }

        public RibbonFactory GetRibbonFactory()
        {
            return ribbonFactory;
        }
    }

    /// <summary>
    /// An Outlook add-in; it declares no form regions, so its windows show none.
    /// </summary>
    public abstract class OutlookAddInBase : AddInBase
    {
        protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
            : base(factory, serviceProvider, primaryCookie, identifier)
        {
        }

        public IList<IFormRegion> GetFormRegions()
        {
            return new List<IFormRegion>();
        }

        /// <summary>
        /// The form regions shown in one explorer or inspector, as a collection of the given type.
        /// </summary>
        public FormRegionCollectionBase GetFormRegions(object windowContext, Type type)
        {
            return (FormRegionCollectionBase)Activator.CreateInstance(type, GetFormRegions());
        }
    }

    /// <summary>
    /// A form region shown in an Outlook window.
    /// </summary>
    public interface IFormRegion
    {
    }

    public class FormRegionCollectionBase : ReadOnlyCollection<IFormRegion>
    {
        public FormRegionCollectionBase(IList<IFormRegion> list)
            : base(list)
        {
        }
    }
}
