/*
 * A single-line rich text box that lets users embed merge fields, shown as <<label>> runs on a
 * gray background. It converts the text to and from a stored form in which each run holds the
 * field's reporting arguments instead of its label. FromArgs turns stored text into display text
 * and fills _mergeFields with one MergeField per run, in text order. ToReportingArgs walks the
 * runs in that same order to go back. Each entry's offset is kept in StartAt and refreshed from
 * the text by UpdateFieldPosition, and the key handlers use those offsets so a run can be removed
 * whole but never typed into or split.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace Mesa

{
    internal class MergeTextBox : RichTextBox
    {
        /// <summary>
        /// Passed to the field popup and the object-type dialog, and used by FromArgs to list the
        /// object type's fields.
        /// </summary>
        private MesaApiUi _mesaApiUi;
        bool _navigationKey;

        /// <summary>
        /// Locks painting of the given window, and 0 unlocks it; it wraps multi-step selection and
        /// text changes so the box does not repaint between steps.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        static extern int LockWindowUpdate(int hWnd);

        /// <summary>
        /// LockWindowUpdate where user32 has it (Windows); elsewhere the box repaints as it goes.
        /// </summary>
        static void LockUpdate(int hWnd)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                LockWindowUpdate(hWnd);
        }

        /// <summary>
        /// -1 means no object type yet; DisplayFields treats any value not above 0 as unset and
        /// asks for one.
        /// </summary>
        int _objectType = -1;
        /// <summary>
        /// One entry per &lt;&lt;...&gt;&gt; run, kept in text order, because ToReportingArgs pairs
        /// the n-th run with the n-th entry and UpdateFieldPosition searches for each entry after
        /// the previous one.
        /// </summary>
        List<MergeField> _mergeFields = new List<MergeField>();

        public MergeTextBox()
            : base()
        {
            // The only menu item opens the same field popup as DisplayFields.
            ContextMenu cm = new ContextMenu();
            MenuItem menu = new MenuItem();
            menu.Text = "Insert Field...";
            menu.Click += new EventHandler(OnDisplayFields);
            cm.MenuItems.Add(menu);
            ContextMenu = cm;
            Multiline = false;
            BorderStyle = System.Windows.Forms.BorderStyle.None;
        } 

        /// <summary>
        /// Each display run is replaced by its entry's reporting arguments wrapped in &lt;* and
        /// *&gt;, which the pattern no longer matches, so searching from the start each time still
        /// reaches the next unconverted run; the markers become &lt;&lt; and &gt;&gt; at the end.
        /// For example, 'Dear &lt;&lt;First Name&gt;&gt;' with one entry whose arguments are 'a'
        /// yields 'Dear &lt;&lt;a&gt;&gt;'. A run beyond the number of entries is removed and not
        /// replaced.
        /// </summary>
        public string ToReportingArgs()
        {
            string textArgs = this.Text;

            Match m;
            Regex regEx = new Regex("<<(.*?)>>");
            int count = 0;
            int pos = 0;
            do
            {
                m = regEx.Match(textArgs, pos);
                if (m.Success)
                {
                    textArgs = textArgs.Remove(m.Index, m.Length);
                    if (count < _mergeFields.Count)
                    {
                        textArgs = textArgs.Insert(m.Index, string.Format("<*{0}*>", _mergeFields[count++].ToReportingArgs()));
                    }
                }
            } while (m.Success);

            textArgs = textArgs.Replace("<*", "<<").Replace("*>", ">>");

            return textArgs;
        }

        /// <summary>
        /// Builds a field for arguments that matched none of the object type's fields, so a stored
        /// run still gets an entry and a label. The first three comma parts are parsed as
        /// ObjectType, ParentItem and ItemType (fallback -1), but only when there are more than two
        /// parts. Every later part joins Chain, and each one with exactly one ':' adds '[b],a' to
        /// TreeChain: '3,0,5,12:Name' gives Chain '12:Name' and TreeChain '[Name],12'.
        /// </summary>
        FindObject.Field NewFieldFromReportingArgs(string args)
        {
            FindObject.Field field = new FindObject.Field();

            string[] fields = args.Split(new char[] { ',' });
            if (fields.Length > 2)
            {
                field.ObjectType = MesaUtilities.MesaUtilsBase.ParseInteger(fields[0], -1);
                field.ParentItem = MesaUtilities.MesaUtilsBase.ParseInteger(fields[1], -1);
                field.ItemType = MesaUtilities.MesaUtilsBase.ParseInteger(fields[2], -1);
            }

            field.NodeObjectType = field.ObjectType;
            StringBuilder chain = new StringBuilder();
            StringBuilder treeChain = new StringBuilder();
            for (int i = 3; i < fields.Length; i++)
            {
                if (chain.Length > 0) chain.Append(",");
                chain.Append(fields[i]);
                string[] cols = fields[i].Split(new char[] { ':' });
                if (cols.Length == 2)
                {
                    if (treeChain.Length > 0) treeChain.Append(",");
                    treeChain.AppendFormat("[{0}],{1}", cols[1], cols[0]);
                }
            }

            field.Chain = chain.ToString();
            field.TreeChain = treeChain.ToString();

            field.SetLabel();

            return field;
        }

        /// <summary>
        /// Converts stored text into display text, replacing each &lt;&lt;args&gt;&gt; run with
        /// &lt;&lt;label&gt;&gt; and adding an entry for it. Unknown arguments get a field from
        /// NewFieldFromReportingArgs, so every run yields an entry.
        /// </summary>
        public void FromArgs(string text)
        {
            _mergeFields.Clear();
            // With no API or no object type the labels cannot be looked up, so the text is shown
            // as stored and the field list stays empty until setting them loads it again.
            if (_mesaApiUi == null || _objectType == -1)
            {
                this.Text = text;
            }
            else
            {
                FindObject.FindObject fieldsObj = new FindObject.FindObject(_objectType, _mesaApiUi);
                Dictionary<string, FindObject.Field> fields = new Dictionary<string, FindObject.Field>();
                List<FindObject.Field> fs = fieldsObj.Fields;

                FindObject.Field f;
                string r = string.Empty;

                for (int i = 0; i < fs.Count; i++)
                {
                    f = fs[i];
                    r = f.ToReportingArgs();
                    // Keys are the fields' reporting arguments; a duplicate key keeps the first
                    // field, since Dictionary.Add would throw on a second.
                    if (!fields.ContainsKey(r)) fields.Add(r, f);
                }

                string textArgs = text;

                Match m;
                Regex regEx = new Regex("<<(.*?)>>");
                int pos = 0;
                do
                {
                    m = regEx.Match(textArgs, pos);
                    if (m.Success)
                    {
                        string v = textArgs.Substring(m.Index, m.Length).Replace("<<", string.Empty).Replace(">>", string.Empty);
                        textArgs = textArgs.Remove(m.Index, m.Length);
                        if (fields.ContainsKey(v))
                        {
                            // m.Index is already a display-text offset, because every earlier run
                            // in textArgs has been rewritten to its label before this match.
                            MergeField mf = new MergeField(m.Index, fields[v]);
                            _mergeFields.Add(mf);
                            textArgs = textArgs.Insert(m.Index, string.Format("<*{0}*>", fields[v].FullLabel));
                        }
                        else
                        {
                            FindObject.Field nf = NewFieldFromReportingArgs(v);
                            MergeField mf = new MergeField(m.Index, nf);
                            _mergeFields.Add(mf);
                            textArgs = textArgs.Insert(m.Index, string.Format("<*{0}*>", nf.FullLabel));
                        }
                    }
                } while (m.Success);

                textArgs = textArgs.Replace("<*", "<<").Replace("*>", ">>");

                this.Text = textArgs;

                HighLightMergeFields();
            }
        }

        void OnDisplayFields(object sender, EventArgs e)
        {
            DisplayFields();
        }

        /// <summary>
        /// Text loaded before the object type and the API were both set is still in its stored
        /// form with no field list; setting either loads it again, so its fields are kept.
        /// </summary>
        public int ObjectType
        {
            get { return _objectType; }
            set
            {
                _objectType = value;
                if (_mergeFields.Count == 0 && this.Text.Contains("<<")) FromArgs(this.Text);
            }
        }

        public MesaApiUi MesaApiUi
        {
            get { return _mesaApiUi; }
            set
            {
                _mesaApiUi = value;
                if (_mergeFields.Count == 0 && this.Text.Contains("<<")) FromArgs(this.Text);
            }
        }

        /// <summary>
        /// The popup is non-modal, sits just below this box's parent and is the parent's width plus
        /// 2, and a chosen field goes to InsertField at the caret. It needs Parent and
        /// Parent.Parent; failures are passed to CustomExceptionHandler.
        /// </summary>
        public void DisplayFields()
        {
            if (!(ObjectType > 0))
            {
                DisplayObjectTypeDlg();
            }
            if (!(ObjectType > 0))
            {
                return;
            }
            try
            {
                // Parent.Location is relative to Parent.Parent, so the point is converted with
                // that control's PointToScreen, one pixel below the parent's bottom edge.
                Point p = new Point(this.Parent.Location.X, this.Parent.Location.Y + this.Parent.Size.Height + 1);
                HTMLEditorFields m = new HTMLEditorFields(_mesaApiUi, ObjectType);
                m.Border = false;
                m.Selected += new HTMLEditorFieldSelected(OnFieldSelected);
                m.StartPosition = FormStartPosition.Manual;
                m.Location = this.Parent.Parent.PointToScreen(p);
                m.Width = this.Parent.Width + 2;
                m.Show(this);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
        }

        void OnFieldSelected(FindObject.Field field)
        {
            InsertField(field);
        }

        /// <summary>
        /// Positions are refreshed before the new entry is put in order, so its caret-based StartAt
        /// is compared against current offsets; a run starting at the caret is moved on by the new
        /// text, so the new entry goes before it. They are refreshed again after inserting its text
        /// moves the later runs. A caret inside a field, or a selection over one, would break its run,
        /// so no field is inserted there, as typed keys are not.
        /// </summary>
        void InsertField(FindObject.Field field)
        {
            UpdateFieldPosition();
            if (SelectionIntersectsFields())
            {
                System.Media.SystemSounds.Beep.Play();
                return;
            }
            MergeField mf = new MergeField(this.SelectionStart,field);
            int index = _mergeFields.BinarySearch(mf);
            _mergeFields.Insert(index < 0 ? ~index : index, mf);
            this.SelectedText = mf.Text;
            UpdateFieldPosition();
        }

        /// <summary>
        /// Searches the text for each entry's &lt;&lt;label&gt;&gt; starting where the previous
        /// entry's run ends, so two entries with the same label map to successive runs. Must run
        /// after any text change that moves runs.
        /// </summary>
        void UpdateFieldPosition() 
        {
            int startAt = 0;
            MergeField mf;
            for (int i = 0; i < _mergeFields.Count; i++)
            {
                mf = _mergeFields[i];
                mf.StartAt = this.Text.IndexOf(mf.Text, startAt);
                startAt = mf.StartAt + mf.Text.Length;
            }

        }

        /// <summary>
        /// Every text change, typed or set in code, repaints the field backgrounds.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            HighLightMergeFields();
        }

        /// <summary>
        /// '&lt;' and '&gt;' are refused so typed text cannot form or break the markers that
        /// FromArgs, ToReportingArgs and the highlighting look for.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == '<' || e.KeyChar == '>')
            {
                e.Handled = true;
                System.Media.SystemSounds.Beep.Play();
            }
            else if (!_navigationKey && SelectionIntersectsFields())
            {
                System.Media.SystemSounds.Beep.Play();
                e.Handled = true;
            }
            else base.OnKeyPress(e);
        }

        /// <summary>
        /// Backspace and Delete that reach a field remove its whole run and its entry, not one of
        /// its characters.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // SuppressKeyPress stops the control from deleting one more character after
            // FieldHasBeenDeleted has already edited the text.
            if ((e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete) && FieldHasBeenDeleted(e.KeyCode == Keys.Back))
            {
                e.SuppressKeyPress = true;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Overlap is strict: with the caret at 8 and a run from 8 to 14, the test 8 &lt; 8 fails,
        /// so typing right before or right after a run is allowed.
        /// </summary>
        bool SelectionIntersectsFields()
        {
            int selEndAt = this.SelectionStart + this.SelectionLength;
            for (int i = 0; i < _mergeFields.Count; i++)
            {
                MergeField mf = _mergeFields[i];
                if (mf.StartAt < selEndAt && mf.EndAt > this.SelectionStart)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Removes every run touched by the selection or by the key's side of the caret, together
        /// with its entry, then removes the rest of the selected range. It changes no text when the
        /// box is read-only or disabled, or when no run is touched.
        /// </summary>
        bool FieldHasBeenDeleted(bool backSpace)
        {
            if (ReadOnly || !Enabled) return false;

            List<MergeField> toRemove = new List<MergeField>();
            int selStart = this.SelectionStart;
            int selEnd = this.SelectionStart + this.SelectionLength;
            int startAt = selStart;
            int endAt = selEnd;
            for (int i = 0; i < _mergeFields.Count; i++)
            {
                MergeField mf = _mergeFields[i];
                // With nothing selected the range is widened by one character on the side the key
                // deletes toward: to the left of the caret for Backspace, to the right for Delete.
                // This catches a run sitting right next to the caret.
                if (mf.StartAt - (backSpace || selEnd > selStart ? 0 : 1) < selEnd && mf.EndAt + (backSpace && selEnd == selStart ? 1 : 0) > selStart)
                {
                    startAt = Math.Min(startAt, mf.StartAt);
                    endAt = Math.Max(endAt, mf.EndAt);
                    toRemove.Add(mf);
                }
            }

            // The span counts the runs plus the plain characters, and subtracting each run's
            // length leaves only the plain ones. For a selection 5..20 over a run 8..14, 15 - 6
            // leaves 9 characters, removed from 5 once the run is gone.
            int remaining = endAt - startAt;
            LockUpdate(this.Handle.ToInt32());
            foreach (MergeField mf in toRemove)
            {
                // Removing a run shifts the runs after it, so offsets are refreshed before the
                // next removal reads StartAt.
                this.Text = this.Text.Remove(mf.StartAt, mf.Text.Length);
                remaining -= mf.Text.Length;
                _mergeFields.Remove(mf);
                UpdateFieldPosition();
            }

            if (toRemove.Count > 0 && remaining > 0)
            {
                this.Text = this.Text.Remove(startAt, remaining);
            }
            LockUpdate(0);
            this.SelectionStart = startAt;

            return toRemove.Count > 0;
        }

        /// <summary>
        /// Finds runs by pattern, not from _mergeFields, and paints them Gainsboro on a white base.
        /// Since painting moves the selection, window updates are locked around it and the caret is
        /// restored with no selection.
        /// </summary>
        void HighLightMergeFields()
        {
            int storeSelStart = this.SelectionStart;
            LockUpdate(this.Handle.ToInt32());
            this.SelectAll();
            base.SelectionBackColor = Color.White;

            int start = 0;
            Match m;
            Regex regEx = new Regex("<<(.*?)>>");
            do
            {
                m = regEx.Match(this.Text, start);
                if (m.Success)
                {
                    start = m.Index + m.Length;
                    this.SelectionStart = m.Index;
                    this.SelectionLength = m.Length;
                    base.SelectionBackColor = Color.Gainsboro;                    
                }
                // Each pass ends with an empty selection at the saved caret and a white back
                // color, so text typed there is not gray.
                this.SelectionStart = storeSelStart;
                this.SelectionLength = 0;
                base.SelectionBackColor = Color.White;
            } while (m.Success);
            
            LockUpdate(0);
        }

        /// <summary>
        /// On OK the ObjectType setter runs, which can reload stored text; errors go to
        /// CustomExceptionHandler.
        /// </summary>
        private void DisplayObjectTypeDlg()
        {
            try
            {
                using (HtmlEditorObjectType objTypeDlg = new HtmlEditorObjectType(_mesaApiUi))
                {
                    if (DialogResult.OK == objTypeDlg.ShowDialog(this))
                    {
                        ObjectType = objTypeDlg.ObjectType;
                    }
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e);
            }
        }

    }

    /// <summary>
    /// One run in the text: the field it shows and the offset where its &lt;&lt;label&gt;&gt;
    /// starts.
    /// </summary>
    class MergeField : IComparable
    {
        FindObject.Field _field;
        int _startAt;

        public MergeField(int startAt,FindObject.Field field)
        {
            _field = field;
            _startAt = startAt;
        }

        /// <summary>
        /// Its length sets EndAt, and it is the exact string UpdateFieldPosition searches for.
        /// </summary>
        public string Text
        {
            get { return string.Format("<<{0}>>", _field.FullLabel); }
        }

        public string ToReportingArgs()
        {
            return _field.ToReportingArgs();
        }

        public int StartAt
        {
            get { return _startAt; }
            set { _startAt = value; }
        }

        /// <summary>
        /// Exclusive end, the first offset after the closing '&gt;&gt;'.
        /// </summary>
        public int EndAt
        {
            get { return _startAt + Text.Length; }
        }

        /// <summary>
        /// Orders entries by StartAt, which InsertField's BinarySearch uses. Any object that is not
        /// a MergeField counts as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            MergeField mf = obj as MergeField;
            if (mf != null)
            {
                return _startAt.CompareTo(mf.StartAt);
            }

            return 0;
        }
    }
}
