/*
 * A rich text box for editing a formula. It mixes typed numbers and operators with field
 * references shown as gray "<<name>>" blocks. _fields mirrors each block and is kept sorted by
 * StartAt. UpdateFieldsPosition re-finds every block in order, so positions must be refreshed
 * before any check against the selection. Typing is limited to arithmetic characters, and a
 * keystroke that would enter a block is refused. Delete or Backspace next to a block removes the
 * whole block and its entry. Clipboard shortcuts are blocked. Load turns the presenter's "[A0]",
 * "[A1]"… placeholders into blocks, in argument order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Mesa
{
	public class FormulaTextBox : RichTextBox
	{
		/// <summary>
		/// Set in OnKeyDown for Left and Right and read by OnKeyPress, so arrow keys can move
		/// through a block that typing may not touch.
		/// </summary>
		bool _navigationKey;
		List<FormulaField> _fields;

		public FormulaEditorPresenter Presenter
		{
			get; 
			set;
		}

		/// <summary>
		/// Used to stop repainting while the text and highlight are rewritten in several steps;
		/// passing 0 unlocks.
		/// </summary>
		[DllImport("user32", CharSet=CharSet.Ansi, SetLastError=true, ExactSpelling=true)]
		private static extern int LockWindowUpdate(int hWnd);

		/// <summary>
		/// LockWindowUpdate where user32 has it (Windows); elsewhere the box repaints as it goes.
		/// </summary>
		private static void LockUpdate(int hWnd)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				LockWindowUpdate(hWnd);
		}

		public FormulaTextBox()
		{
			_fields = new List<FormulaField>();

			MenuItem item = new MenuItem();
			item.Text = "Insert Field...";
			item.Click += new EventHandler(OnDisplayFields);
			ContextMenu menu = new ContextMenu();
			menu.MenuItems.Add(item);
			this.ContextMenu = menu;

			this.Font = new Font(Font.FontFamily, Font.Size + 2f);
			this.BorderStyle = System.Windows.Forms.BorderStyle.None;
		}

		public Button ButtonFields
		{
			get;
			set;
		}

		public Button ButtonOperators
		{
			get;
			set;
		}

		public List<FormulaField> Fields
		{
			get
			{
				return _fields;
			}
		}

		public void Load()
		{
			// Fields are added in the order the presenter yields arguments, which is also their
			// placeholder index. Their StartAt stays -1 until UpdateFieldsPosition runs at the
			// end.
			_fields.Clear();
			MesaUtilities.FormulaArgumentModel argument = Presenter.GetFirstArgument();
			while (argument != null)
			{
				_fields.Add(new FormulaField()
				{
					Aggregate = argument.Aggregate,
					StoredQueryId = argument.StoredQueryId,
					FieldId = FormulaEditorPresenter.GetFieldId(argument),
					FieldName = FormulaEditorPresenter.GetFieldName(Presenter.MesaApiUi, argument)
				});
				argument = Presenter.GetNextArgument();
			}
			
			string formula = Presenter.FormulaText;
			if (!string.IsNullOrEmpty(formula))
			{
				int index = 0;
				string token = string.Format("[A{0}]", index);
				int found = formula.IndexOf(token);
				// Replaces placeholders by increasing index and stops at the first index that is
				// absent. For "[A0]*[A1]" with fields X and Y, the text becomes "<<X>>*<<Y>>".
				while (found >= 0)
				{
					formula = formula.Replace(token, _fields[index].ToString());
					++index;
					token = string.Format("[A{0}]", index);
					found = formula.IndexOf(token);
				}
			}
			Text = formula;
			this.Select(Text.Length, Text.Length);
			Select();
			UpdateFieldsPosition();
		}

		protected void OnDisplayFields(object sender, EventArgs e)
		{
			DisplayFields();
		}

		public void InsertOperator(FormulaOperator op)
		{
			UpdateFieldsPosition();
			// Refuses to insert over or inside an existing block, beeping and keeping the current
			// selection.
			if (IntersectsField())
			{
				System.Media.SystemSounds.Beep.Play();
				this.Select();
				return;
			}

			SelectedText = string.Format("{0} ", op.Symbol);
			Select();
		}

		public void InsertField(string fieldId, string fieldName)
		{
			UpdateFieldsPosition();
			if (IntersectsField())
			{
				System.Media.SystemSounds.Beep.Play();
				this.Select();
				return;
			}

			int startAt = this.SelectionStart;
			// The extra 4 counts the "<<" and ">>" around the name, so "Qty" at position 10 spans
			// 10 to 17.
			int endAt = this.SelectionStart + fieldName.Length + 4;
			FormulaField field = new FormulaField()
			{
				StartAt = startAt,
				EndAt = endAt,
				FieldId = fieldId,
				FieldName = fieldName
			};
			_fields.Add(field);
			// Sorting keeps _fields in text order, which UpdateFieldsPosition depends on when it
			// searches forward.
			_fields.Sort();
			SelectedText = field.ToString();
			Select();
			// Re-finds every block after the new text shifts those that follow it.
			UpdateFieldsPosition();
		}

		public void InsertField(int aggregate, string aggregateFieldId, string fieldName, int storedQueryId)
		{
			UpdateFieldsPosition();
			if (IntersectsField())
			{
				System.Media.SystemSounds.Beep.Play();
				this.Select();
				return;
			}

			int startAt = this.SelectionStart;
			int endAt = this.SelectionStart + fieldName.Length + 4;
			FormulaField field = new FormulaField()
			{
				StartAt = startAt,
				EndAt = endAt,
				Aggregate = aggregate,
				FieldId = aggregateFieldId,
				FieldName = fieldName,
				StoredQueryId = storedQueryId
			};
			_fields.Add(field);
			_fields.Sort();
			SelectedText = field.ToString();
			Select();
			UpdateFieldsPosition();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			HighLightFields();
		}

		bool IsValidCharacter(char c)
		{
			// Digits, space, point, backspace, parentheses and the four arithmetic signs are the
			// only characters that may be typed.
			if ((c >= '0' && c <= '9') || c == ' ' || c == '.' || c == '\b' ||
				c == '(' || c == ')' || c == '+' || c == '-' || c == '*' || c == '/')
			{
				return true;
			}
			return false;
		}

		public void DisplayFields()
		{
			try
			{
				// Places the pop-up just under the Fields button. The point is converted through
				// the grandparent because the button is laid out in that container's coordinates.
				Point point = new Point(ButtonFields.Location.X, ButtonFields.Location.Y + ButtonFields.Size.Height + 3);

				FormulaEditorFieldsView view = new FormulaEditorFieldsView(Presenter);
				view.Selected += new FormulaEditorFieldSelected(OnFieldSelected);
				// The keyboard comes back to the box when the pop-up goes: without a window
				// manager nothing under Mono activates the editor again.
				view.Disposed += delegate { Focus(); };
				view.StartPosition = FormStartPosition.Manual;
				view.Location = this.Parent.Parent.PointToScreen(point);
				view.Width = this.Parent.Width / 3 * 2;
				view.Show(this);
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex);
			}
		}

		public void DisplayOperators()
		{
			try
			{
				Point point = new Point(ButtonOperators.Location.X, ButtonOperators.Location.Y + ButtonOperators.Size.Height + 3);

				FormulaEditorOperatorsView view = new FormulaEditorOperatorsView(Presenter);
				view.Selected += new FormulaEditorOperatorsSelected(OnOperatorSelected);
				view.Disposed += delegate { Focus(); };
				view.StartPosition = FormStartPosition.Manual;
				view.Location = this.Parent.Parent.PointToScreen(point);
				view.Width = this.Parent.Width / 3;
				view.Show(this);
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex);
			}
		}

		void OnFieldSelected(FindObject.Field field)
		{
			InsertField(field.SimpleFieldID, field.FullLabel);
		}

		void OnOperatorSelected(FormulaOperator op)
		{
			InsertOperator(op);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (!IsValidCharacter(e.KeyChar))
			{
				e.Handled = true;
				System.Media.SystemSounds.Beep.Play();
			}
			else
			{
				// Arrow keys pass through. Any other accepted character beeps instead of editing
				// when the selection overlaps a block.
				if (!_navigationKey && SelectionIntersectsFields())
				{
					System.Media.SystemSounds.Beep.Play();
					e.Handled = true;
				}
				else
				{
					base.OnKeyPress(e);
				}
			}
		}

		bool SelectionIntersectsFields()
		{
			int endAt = SelectionStart + SelectionLength;
			for (int i = 0; i < _fields.Count; ++i)
			{
				FormulaField field = _fields[i];
				if (field.StartAt < endAt && field.EndAt > SelectionStart)
				{
					return true;
				}
			}
			return false;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			_navigationKey = false;
			UpdateFieldsPosition();
			// Alt+Down is swallowed, so it has no effect in the box.
			if (e.KeyCode == Keys.Down && ((ModifierKeys & Keys.Alt) != 0))
			{
				e.Handled = true;
				return;
			}
			if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
			{
				// If the key removed a block, the key press is suppressed so the box does not
				// delete a further character.
				bool deleted = HasFieldBeenDeleted(e.KeyCode == Keys.Back);
				if (deleted)
				{
					e.SuppressKeyPress = true;
					return;
				}
			}
			if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
			{
				_navigationKey = true;
				return;
			}
			
			// Ctrl+X, Ctrl+C and Ctrl+V are swallowed, so text cannot enter or leave through the
			// clipboard, which would bypass the block bookkeeping.
			if ((ModifierKeys & Keys.Control) != 0)
			{
				if (e.KeyCode == Keys.X || e.KeyCode == Keys.C || e.KeyCode == Keys.V)
				{
					e.Handled = true;
					return;
				}
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Each search starts where the previous block ended, so identical names map to successive
		/// blocks. A block whose text is not found gets StartAt -1.
		/// </summary>
		void UpdateFieldsPosition()
		{
			int index = 0;
			FormulaField field;
			for (int i = 0; i < _fields.Count; ++i)
			{
				field = _fields[i];
				field.StartAt = this.Text.IndexOf(field.ToString(), index);
				field.EndAt = field.StartAt + field.ToString().Length;
				index = field.EndAt;
			}
		}


		/// <summary>
		/// When several blocks overlap the selection, the last one in list order is returned. Null
		/// means none.
		/// </summary>
		public FormulaField GetFieldFromCurPosition()
		{
			FormulaField result = null;
			int selStart = this.SelectionStart;
			int selEnd = this.SelectionStart + this.SelectionLength;
			for (int index = 0; index < _fields.Count; index++)
			{
				FormulaField field = _fields[index];

				if (field.StartAt < selEnd && field.EndAt > selStart)
				{
					result = field;
				}
			}

			return result;
		}

		public void UpdateFormulaField(int position, int aggregate, string fieldId,string fieldName, int storedQueryId)
		{
			for (int index = 0; index < _fields.Count; index++)
			{
				FormulaField formulaField = _fields[index];
				// Matches the block by its exact start, removes its old text, and writes the new
				// "<<name>>" in the same place.
				if (formulaField.StartAt == position)
				{
					this.Select(formulaField.StartAt, formulaField.EndAt - formulaField.StartAt);
					this.SelectedText = "";
					formulaField.Aggregate = aggregate;
					formulaField.FieldId = fieldId;
					formulaField.FieldName = fieldName;
					formulaField.StoredQueryId = storedQueryId;
					this.SelectedText = formulaField.ToString();
					Select();
				}
			}

			UpdateFieldsPosition();
		}

		bool IntersectsField()
		{
			if (!ReadOnly && Enabled)
			{
				int selBegin = this.SelectionStart;
				int selEnd = this.SelectionStart + this.SelectionLength;

				for (int i = 0; i < _fields.Count; ++i)
				{
					FormulaField field = _fields[i];
					if (field.StartAt < selEnd && field.EndAt > selBegin)
					{
						return true;
					}
				}
			}
			return false;
		}

		bool HasFieldBeenDeleted(bool backSpace)
		{
			if (!ReadOnly && Enabled)
			{
				// Check to see if delete intersects fields...
				List<FormulaField> deletedFields = new List<FormulaField>();
				int selBegin = this.SelectionStart;
				int selEnd = this.SelectionStart + this.SelectionLength;
				int rangeBegin = selBegin;
				int rangeEnd = selEnd;

				for (int i = 0; i < _fields.Count; ++i)
				{
					FormulaField field = _fields[i];
					// The test is widened by one position toward the deleted side. For example,
					// with the caret at 5 and a block spanning 0 to 5, Backspace matches because 5
					// + 1 > 5, while Delete does not.
					if (field.StartAt - (!backSpace ? 1 : 0) < selEnd && field.EndAt + (backSpace ? 1 : 0) > selBegin)
					{
						rangeBegin = Math.Min(rangeBegin, field.StartAt);
						rangeEnd = Math.Max(rangeEnd, field.EndAt);
						deletedFields.Add(field);
					}
				}
				// This is the total span covering the selection and every matched block. Block
				// lengths are subtracted below, so what remains is the non-block text still to be
				// removed.
				int length = rangeEnd - rangeBegin;

				// Stop screen from refreshing...
				LockUpdate(this.Handle.ToInt32());

				// Remove fields from this list...
				foreach (FormulaField item in deletedFields)
				{
					if (item.StartAt >= 0)
					{
						// Blocks are removed one at a time, re-finding positions after each,
						// because each removal shifts the blocks after it.
						this.Text = this.Text.Remove(item.StartAt, item.ToString().Length);
						length -= item.ToString().Length;
					}
					_fields.Remove(item);
					UpdateFieldsPosition();
				}

				// Remove fields from the control...
				if (deletedFields.Count > 0 && length > 0 && rangeBegin >= 0)
				{
					this.Text = this.Text.Remove(rangeBegin, length);
				}

				// Unlock seving after update...
				LockUpdate(0);
				// Leaves the caret where the removed range began, never below 0.
				this.SelectionStart = Math.Max(0, rangeBegin);

				return deletedFields.Count > 0;
			}
			return false;
		}

		void HighLightFields()
		{
			int selection = this.SelectionStart;
			
			// Stop screen from refreshing...
			LockUpdate(this.Handle.ToInt32());
			// Clears every background to white first, then shades each "<<…>>" match. Block
			// styling is rebuilt from the text alone on every change.
			this.SelectAll();
			SelectionBackColor = Color.White;

			int index = 0;
			Regex regex = new Regex(@"<<(.*?)>>");
			Match match = regex.Match(this.Text, index);
			while (match.Success)
			{
				index = match.Index + match.Length;
				this.SelectionStart = match.Index;
				this.SelectionLength = match.Length;
				SelectionBackColor = Color.Gainsboro;
				match = regex.Match(this.Text, index);
			}
			// Restores the caret saved at the start, with nothing selected, so highlighting does
			// not move it.
			this.SelectionStart = selection;
			this.SelectionLength = 0;
			this.SelectionBackColor = Color.White;

			// Unlock seving after update...
			LockUpdate(0);
		}
	}
}
