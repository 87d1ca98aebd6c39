/*
 * Remembers a form's bounds per key in the current user's registry. The constructor hooks the
 * form's Load event to restore the bounds and its FormClosing event to save them, so no further
 * calls are needed. The saved value is one comma-separated string of x, y, width, height and a
 * maximized flag. IgnoreSize and IgnoreLocation only affect a restore that runs after they are
 * set, so set them before the form loads.
 */
using MesaUtilities;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mesa
{
  public class MRUFormPosition
  {
    private Form _form = null;
    private string _keyName = null;
    private bool _bIgnoreSize = false;
    private bool _bIgnoreLocation = false;

    public MRUFormPosition(Form form, string keyName)
    {
      this._form = form;
      this._keyName = keyName;
      form.Load += new EventHandler(this.OnLoading);
      form.FormClosing += new FormClosingEventHandler(this.OnClosing);
    }

    public bool IgnoreSize
    {
      set
      {
        this._bIgnoreSize = value;
      }
    }

    public bool IgnoreLocation
    {
      set
      {
        this._bIgnoreLocation = value;
      }
    }

    public void SavePosition()
    {
      TorlaroUserRegistry torlaroUserRegistry = new TorlaroUserRegistry("MRUFormPos");
      int x = this._form.Location.X;
      int y = this._form.Location.Y;
      int width = this._form.Size.Width;
      int height = this._form.Size.Height;
      bool flag = false;
      // For a minimized or maximized form, the normal bounds come from RestoreBounds, so reopening
      // restores the unmaximized size. Example: a maximized form with restore bounds
      // 100,50,800,600 and both boxes present saves "100,50,800,600,True".
      if (this._form.WindowState != FormWindowState.Normal)
      {
        x = this._form.RestoreBounds.X;
        y = this._form.RestoreBounds.Y;
        width = this._form.RestoreBounds.Width;
        height = this._form.RestoreBounds.Height;
        if (this._form.WindowState == FormWindowState.Maximized && this._form.MaximizeBox && this._form.ControlBox)
          flag = true;
      }
      string str = string.Format("{0},{1},{2},{3},{4}", x, y, width, height, flag);
      torlaroUserRegistry.SetRegistryKeyValue(this._keyName, str);
    }

    private void OnClosing(object sender, FormClosingEventArgs e)
    {
      this.SavePosition();
    }

    public void RestorePosition()
    {
      TorlaroUserRegistry torlaroUserRegistry = new TorlaroUserRegistry("MRUFormPos");
      string str;
      if (!torlaroUserRegistry.GetRegistryKeyValue(this._keyName, out str))
        return;
      string[] strArray = str.Split(',');
      // A missing value or fewer than four fields leaves the form untouched. A non-numeric field
      // makes Convert.ToInt32 throw further down.
      if (strArray.Length < 4)
        return;
      bool flag = this._form.WindowState == FormWindowState.Maximized;
      // The form is switched to Normal first so that the location and size set below become the
      // normal bounds. Maximizing, if needed, is reapplied at the end. Without a fifth field, the
      // form's current maximized state decides.
      if (this._form.WindowState != FormWindowState.Normal)
        this._form.WindowState = FormWindowState.Normal;
      if (strArray.Length > 4)
        flag = MesaUtilsBase.ParseBoolean(strArray[4], false);
      if (!this._bIgnoreLocation)
      {
        Point location = new Point(Convert.ToInt32(strArray[0]), Convert.ToInt32(strArray[1]));
        // A location outside every screen's working area is dropped, unless the form will be
        // maximized anyway.
        if (this.ValidLocation(location) || flag)
          this._form.Location = location;
      }
      if (!this._bIgnoreSize)
      {
        // Forms with fixed border styles keep their designed size.
        switch (this._form.FormBorderStyle)
        {
          case FormBorderStyle.FixedSingle:
          case FormBorderStyle.Fixed3D:
          case FormBorderStyle.FixedDialog:
          case FormBorderStyle.FixedToolWindow:
            break;
          default:
            Size size = new Size(Convert.ToInt32(strArray[2]), Convert.ToInt32(strArray[3]));
            this._form.Size = size;
            break;
        }
      }
      if (!flag || !this._form.MaximizeBox || !this._form.ControlBox)
        return;
      this._form.WindowState = FormWindowState.Maximized;
    }

    private void OnLoading(object sender, EventArgs e)
    {
      this.RestorePosition();
    }

    private bool ValidLocation(Point location)
    {
      bool flag = false;
      // Only the top-left corner is tested, so a form whose corner is on a screen passes even if
      // the rest of it is off screen.
      foreach (Screen allScreen in Screen.AllScreens)
      {
        if (allScreen.WorkingArea.Contains(location))
        {
          flag = true;
          break;
        }
      }
      return flag;
    }
  }
}
