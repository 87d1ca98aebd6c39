// Stand-in for the Office shared library (Microsoft.Office.Core), written from the add-in's
// calls: the command bars of Outlook's windows, kept in memory, and the ribbon control size.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Office.Core
{
    public enum MsoBarPosition
    {
        msoBarLeft = 0,
        msoBarTop = 1,
        msoBarRight = 2,
        msoBarBottom = 3,
        msoBarFloating = 4
    }

    public enum MsoControlType
    {
        msoControlButton = 1
    }

    public enum MsoButtonStyle
    {
        msoButtonAutomatic = 0,
        msoButtonIcon = 1,
        msoButtonCaption = 2,
        msoButtonIconAndCaption = 3
    }

    public enum MsoButtonState
    {
        msoButtonUp = 0,
        msoButtonDown = -1
    }

    public enum RibbonControlSize
    {
        RibbonControlSizeRegular = 0,
        RibbonControlSizeLarge = 1
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    /// <summary>
    /// The bars of one window. Looking up a bar that is not there throws, as in Office.
    /// </summary>
    public class CommandBars : IEnumerable
    {
        private readonly List<CommandBar> bars = new List<CommandBar>();

        public int Count { get { return bars.Count; } }

        public CommandBar this[object Index]
        {
            get
            {
                string name = Index as string;
                CommandBar bar = name != null ? bars.Find(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase))
                                              : bars[Convert.ToInt32(Index) - 1];
                if (bar == null)
                {
                    throw new ArgumentException("The command bar '" + Index + "' does not exist.");
                }
                return bar;
            }
        }

        /// <summary>
        /// Position, MenuBar and Temporary are ignored here, and a name already in use is simply
        /// added a second time. In Office, Position docks or floats the new bar, Temporary removes
        /// the bar when the application closes, and a duplicate name raises an error.
        /// </summary>
        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            CommandBar bar = new CommandBar(this, Given(Name) ? Name.ToString() : "Custom " + (bars.Count + 1));
            bars.Add(bar);
            return bar;
        }

        internal void Remove(CommandBar bar)
        {
            bars.Remove(bar);
        }

        internal static bool Given(object value)
        {
            return value != null && !(value is Missing);
        }

        public IEnumerator GetEnumerator()
        {
            return bars.ToArray().GetEnumerator();
        }
    }

    public class CommandBar
    {
        private readonly CommandBars parent;

        internal CommandBar(CommandBars parent, string name)
        {
            this.parent = parent;
            Name = name;
            Controls = new CommandBarControls();
        }

        public string Name { get; private set; }
        public bool Visible { get; set; }
        public CommandBarControls Controls { get; private set; }

        /// <summary>
        /// The first control matching every criterion given (type, id, tag, visibility), or null.
        /// </summary>
        public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive)
        {
            // Recursive is ignored, so only this bar's own controls are searched. In Office, a
            // true Recursive also searches the bar's pop-up submenus.
            foreach (CommandBarControl control in Controls)
            {
                if ((!CommandBars.Given(Type) || Convert.ToInt32(Type) == (int)control.Type) &&
                    (!CommandBars.Given(Id) || Convert.ToInt32(Id) == control.Id) &&
                    (!CommandBars.Given(Tag) || Tag.ToString() == control.Tag) &&
                    (!CommandBars.Given(Visible) || !(bool)Visible || control.Visible))
                {
                    return control;
                }
            }
            return null;
        }

        public void Delete()
        {
            parent.Remove(this);
        }
    }

    public class CommandBarControls : IEnumerable
    {
        private readonly List<CommandBarControl> controls = new List<CommandBarControl>();

        public int Count { get { return controls.Count; } }
        public CommandBarControl this[object Index] { get { return controls[Convert.ToInt32(Index) - 1]; } }

        /// <summary>
        /// Adds a control before the 1-based position Before, or at the end.
        /// </summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            // Any control type other than a button throws here, and Parameter and Temporary are
            // ignored. Office's Add also creates pop-ups, combo boxes, edit boxes and drop-downs.
            MsoControlType type = CommandBars.Given(Type) ? (MsoControlType)Convert.ToInt32(Type) : MsoControlType.msoControlButton;
            if (type != MsoControlType.msoControlButton)
            {
                throw new NotSupportedException("Only buttons are available on this command bar.");
            }
            // The Id is only stored here. In Office, the Id of a built-in command adds that
            // built-in control.
            CommandBarControl control = new CommandBarButton(this, CommandBars.Given(Id) ? Convert.ToInt32(Id) : 1);
            int index = CommandBars.Given(Before) ? Math.Min(Convert.ToInt32(Before) - 1, controls.Count) : controls.Count;
            controls.Insert(index, control);
            return control;
        }

        internal void Remove(CommandBarControl control)
        {
            controls.Remove(control);
        }

        public IEnumerator GetEnumerator()
        {
            return controls.ToArray().GetEnumerator();
        }
    }

    public class CommandBarControl
    {
        private readonly CommandBarControls parent;

        internal CommandBarControl(CommandBarControls parent, MsoControlType type, int id)
        {
            this.parent = parent;
            Type = type;
            Id = id;
            Visible = true;
            Caption = Tag = TooltipText = DescriptionText = OnAction = string.Empty;
        }

        public MsoControlType Type { get; private set; }
        public int Id { get; private set; }
        public string Caption { get; set; }
        public string Tag { get; set; }
        public string TooltipText { get; set; }
        public string DescriptionText { get; set; }
        public string OnAction { get; set; }
        public bool BeginGroup { get; set; }
        public bool Visible { get; set; }

        public void Delete(object Temporary = null)
        {
            parent.Remove(this);
        }

        /// <summary>
        /// Runs the control as if the user clicked it.
        /// </summary>
        public virtual void Execute()
        {
        }
    }

    public class CommandBarButton : CommandBarControl
    {
        internal CommandBarButton(CommandBarControls parent, int id)
            : base(parent, MsoControlType.msoControlButton, id)
        {
        }

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        public int FaceId { get; set; }
        public MsoButtonStyle Style { get; set; }
        public MsoButtonState State { get; set; }

        /// <summary>
        /// Raises Click for the button.
        /// </summary>
        public override void Execute()
        {
            // Only the Click handlers run here, and whatever they set in CancelDefault is dropped.
            // Office's Execute also runs the control's OnAction macro and, unless a handler
            // cancels it, the button's built-in command.
            bool cancelDefault = false;
            if (Click != null)
            {
                Click(this, ref cancelDefault);
            }
        }
    }
}
