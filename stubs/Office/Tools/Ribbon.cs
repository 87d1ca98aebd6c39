// Stand-in for the VSTO ribbon runtime (Microsoft.Office.Tools.Ribbon), written from the add-in's
// calls: ribbons built by the designer code, kept in memory. Nothing is drawn; a host clicks a
// control through PerformClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public class RibbonControlEventArgs : EventArgs
    {
        internal RibbonControlEventArgs(RibbonControl control)
        {
            Control = control;
        }

        public RibbonControl Control { get; private set; }
    }

    public enum RibbonControlIdType
    {
        Custom = 0,
        Office = 1
    }

    /// <summary>
    /// Names a built-in Office control (Office) or one of the add-in's own (Custom).
    /// </summary>
    public class RibbonControlId
    {
        public RibbonControlIdType ControlIdType { get; set; }
        public string OfficeId { get; set; }
    }

    /// <summary>
    /// Where a group stands relative to a built-in one.
    /// </summary>
    public class RibbonPosition
    {
        internal RibbonPosition(string officeId, bool before)
        {
            OfficeId = officeId;
            Before = before;
        }

        public string OfficeId { get; private set; }
        public bool Before { get; private set; }
    }

    public class RibbonPositionFactory
    {
        public RibbonPosition BeforeOfficeId(string officeId)
        {
            return new RibbonPosition(officeId, true);
        }

        public RibbonPosition AfterOfficeId(string officeId)
        {
            return new RibbonPosition(officeId, false);
        }
    }

    /// <summary>
    /// A marker for the ribbons an add-in hands its host.
    /// </summary>
    public interface IRibbonExtension
    {
    }

    /// <summary>
    /// Makes the ribbon parts and keeps the ribbons made with it.
    /// </summary>
    public class RibbonFactory
    {
        internal readonly List<RibbonBase> Ribbons = new List<RibbonBase>();

        internal RibbonFactory()
        {
            RibbonPosition = new RibbonPositionFactory();
        }

        public RibbonPositionFactory RibbonPosition { get; private set; }

        public RibbonTab CreateRibbonTab() { return new RibbonTab(); }
        public RibbonGroup CreateRibbonGroup() { return new RibbonGroup(); }
        public RibbonButton CreateRibbonButton() { return new RibbonButton(); }
        public RibbonCheckBox CreateRibbonCheckBox() { return new RibbonCheckBox(); }
    }

    /// <summary>
    /// What every ribbon part has: a name and the designer's layout calls (nothing to lay out here).
    /// </summary>
    public abstract class RibbonComponent : Component
    {
        public string Name { get; set; }
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
        public void PerformLayout() { }
    }

    /// <summary>
    /// A ribbon of the add-in; it registers with its factory so the ribbon collection finds it.
    /// </summary>
    public class RibbonBase : RibbonComponent, IRibbonExtension
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            Tabs = new List<RibbonTab>();
            factory.Ribbons.Add(this);
        }

        public event RibbonUIEventHandler Load;

        public RibbonFactory Factory { get; private set; }
        public IList<RibbonTab> Tabs { get; private set; }

        /// <summary>The Office ribbon ids this ribbon is shown for, e.g. "Microsoft.Outlook.Mail.Compose".</summary>
        public string RibbonType { get; set; }

        /// <summary>
        /// Host driving: the control of this ribbon with that name, or null.
        /// </summary>
        public RibbonControl FindControl(string name)
        {
            return Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items).FirstOrDefault(c => c.Name == name);
        }

        internal void RaiseLoad()
        {
            if (Load != null)
            {
                Load(this, new RibbonUIEventArgs());
            }
        }
    }

    public class RibbonTab : RibbonComponent
    {
        internal RibbonTab()
        {
            Groups = new List<RibbonGroup>();
            ControlId = new RibbonControlId();
        }

        public string Label { get; set; }
        public RibbonControlId ControlId { get; private set; }
        public IList<RibbonGroup> Groups { get; private set; }
    }

    public class RibbonGroup : RibbonComponent
    {
        internal RibbonGroup()
        {
            Items = new List<RibbonControl>();
        }

        public string Label { get; set; }
        public RibbonPosition Position { get; set; }
        public IList<RibbonControl> Items { get; private set; }
    }

    public abstract class RibbonControl : RibbonComponent
    {
        public event RibbonControlEventHandler Click;

        public string Label { get; set; }

        /// <summary>
        /// Host driving: the user clicks the control.
        /// </summary>
        public virtual void PerformClick()
        {
            if (Click != null)
            {
                Click(this, new RibbonControlEventArgs(this));
            }
        }
    }

    public class RibbonButton : RibbonControl
    {
        internal RibbonButton()
        {
        }

        public RibbonControlSize ControlSize { get; set; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
    }

    public class RibbonCheckBox : RibbonControl
    {
        internal RibbonCheckBox()
        {
        }

        public string Description { get; set; }
        public bool Checked { get; set; }

        /// <summary>
        /// A click flips the box before Click is raised.
        /// </summary>
        public override void PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
        }
    }

    /// <summary>
    /// The add-in's ribbons, by type; every window shares the add-in's one ribbon of each type.
    /// </summary>
    public class RibbonCollectionBase
    {
        private readonly RibbonFactory factory;

        public RibbonCollectionBase(RibbonFactory factory)
        {
            this.factory = factory;
        }

        protected T GetRibbon<T>() where T : RibbonBase
        {
            return factory.Ribbons.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The ribbons of one explorer or inspector window, as a collection of the given type.
        /// </summary>
        protected T GetRibbonContextCollection<T>(object context) where T : RibbonCollectionBase
        {
            return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { factory }, null);
        }
    }
}
