/*
 * Shows every embedded icon resource whose name matches Prefix and Suffix in a large-icon list,
 * and returns the chosen key. The constructor calls LoadImages at once, so the list is full before
 * the caller sets ImageId to preselect the current icon. OK or a double-click copies the selected
 * item's Name into _imageId and closes with DialogResult.OK. With nothing selected the dialog
 * closes as Cancel instead. ObjectType only hands back the value passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Mesa
{
    /// <summary>
    /// Lets the user pick an object type's icon among the type images that ship with the client
    /// (the "Mesa.MesaTypeImages.{key}32.gif" resources beside MesaApiUi). ImageId is the key.
    /// </summary>
    public class ImagePicker : Form
    {
        private const string Prefix = "Mesa.MesaTypeImages.";
        private const string Suffix = "32.gif";

        private ListView lvImages;
        private ImageList imageList;
        private Button btnOK;
        private Button btnCancel;
        private int _objectType;
        /// <summary>
        /// Changed only by the ImageId setter or by a confirmed selection, so a cancelled dialog
        /// still returns the preselected key.
        /// </summary>
        private string _imageId = string.Empty;

        public ImagePicker(int objectType)
        {
            _objectType = objectType;

            imageList = new ImageList();
            imageList.ImageSize = new Size(32, 32);
            imageList.ColorDepth = ColorDepth.Depth32Bit;

            lvImages = new ListView();
            lvImages.LargeImageList = imageList;
            lvImages.MultiSelect = false;
            lvImages.HideSelection = false;
            lvImages.Location = new Point(8, 8);
            lvImages.Size = new Size(364, 250);
            lvImages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvImages.DoubleClick += new EventHandler(OnImageDoubleClick);

            btnOK = new Button();
            btnOK.Text = "OK";
            btnOK.Location = new Point(216, 266);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.Click += new EventHandler(OnOKClick);

            btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(297, 266);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            Text = "Choose an Icon";
            ClientSize = new Size(380, 298);
            Controls.Add(lvImages);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;

            // Runs last, after lvImages and imageList exist. The ImageId setter needs the items to
            // be present before it can select one.
            LoadImages();
        }

        public int ObjectType
        {
            get { return _objectType; }
        }

        public string ImageId
        {
            get { return _imageId; }
            set
            {
                // Null becomes empty, which matches no item name, so every item is deselected.
                // Names are compared exactly, including case.
                _imageId = value ?? string.Empty;
                foreach (ListViewItem item in lvImages.Items)
                {
                    item.Selected = item.Name == _imageId;
                    if (item.Selected) item.EnsureVisible();
                }
            }
        }

        private void LoadImages()
        {
            Assembly asm = Assembly.GetAssembly(typeof(MesaApiUi));
            List<string> names = new List<string>(asm.GetManifestResourceNames());
            // Sorted so the icons appear in alphabetical order, ignoring case.
            names.Sort(StringComparer.OrdinalIgnoreCase);
            foreach (string name in names)
            {
                // The prefix must match exactly, but the suffix ignores case, so a name ending in
                // 32.GIF is also accepted.
                if (!name.StartsWith(Prefix, StringComparison.Ordinal) || !name.EndsWith(Suffix, StringComparison.OrdinalIgnoreCase)) continue;
                // Cuts off both ends. For "Mesa.MesaTypeImages.Note32.gif" (30 characters), Prefix
                // is 20 characters and Suffix is 6, so Substring(20, 4) gives "Note".
                string key = name.Substring(Prefix.Length, name.Length - Prefix.Length - Suffix.Length);
                using (Stream stream = asm.GetManifestResourceStream(name))
                {
                    if (stream == null) continue;
                    // Copying into a new Bitmap lets the image outlive the stream, which the using
                    // block disposes straight after.
                    imageList.Images.Add(key, new Bitmap(Image.FromStream(stream)));
                }
                // The item key, image key and Name are all the resource key, so ImageId and the
                // selected item match one to one.
                ListViewItem item = lvImages.Items.Add(key, string.Empty, key);
                item.Name = key;
            }
        }

        private void OnOKClick(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one item can be selected here.
            if (lvImages.SelectedItems.Count == 1)
            {
                _imageId = lvImages.SelectedItems[0].Name;
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
            Close();
        }

        private void OnImageDoubleClick(object sender, EventArgs e)
        {
            OnOKClick(sender, e);
        }
    }
}
