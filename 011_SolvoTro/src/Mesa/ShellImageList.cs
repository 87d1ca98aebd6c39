using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace Mesa
{
    /// <summary>
    /// Component that encapsulates a System.Windows.Forms.ImageList consisting of file 
    /// icons that correspond to a specific extension. 
    /// </summary>    
    public class ShellImageList : Component
	{
		/// <summary>
		/// Flags for SHGetFileInfo. The small-icon flag is used so the icons match the 16 by 16
		/// size of the image list.
		/// </summary>
		const uint SHGFI_ICON = 0x000000100;     // get icon
        const uint SHGFI_LARGEICON = 0x000000000; // get large icon
        const uint SHGFI_SMALLICON = 0x000000001; // get small icon

        private ImageList smallImageList;

        /// <summary>
        /// Gets the System.Windows.Forms.ImageList for small images that can be used
        /// in a TreeView or ListView.
        /// </summary>
        public ImageList SmallImageList
        {
            get 
            {
                return smallImageList;
            }
        }        

        /// <summary> 
        /// Contains information about a file object. 
        /// </summary>
        private struct SHFILEINFO 
        {
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;
            /// <summary>
            /// These buffer lengths fix the layout of the native structure, and Marshal.SizeOf in
            /// AddFileIcon depends on them.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        /// <summary>
        /// Creates and returns a handle to an icon that is associated with a specified file.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern IntPtr SHGetFileInfo(
            string pszPath, //Pointer to a null-terminated string of maximum length MAX_PATH that contains the path and file name
            uint dwFileAttributes, // Flags that specify the file attributes. 
            ref SHFILEINFO psfi, //Pointer to a SHFILEINFO structure to receive file information. 
            uint cbSizeFileInfo, //Specifies the size, in bytes, of the SHFILEINFO structure pointed to by the psfi parameter. 
            uint uFlags //Flags that specify the file information to retrieve.            
        );

        /// <summary>
        /// Destroy an icon
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool DestroyIcon( IntPtr handle );

        /// <summary>
        /// Dictionary used for keeping track of what extensions have corresponding images in
        /// the image list.
        /// </summary>
        private Dictionary<string, int> iconDictionary = new Dictionary<string, int>();              
        
        /// <summary>
        /// The main application container for ShellImageList. 
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ShellImageList()
        {
            InitializeComponent();
        }//end of constructor

        /// <summary>
        /// Constructor that accepts an existing IContainer.
        /// </summary>
        public ShellImageList(System.ComponentModel.IContainer container)
        {
            // Registering with the container means disposing the container also disposes this
            // component.
            container.Add(this);
            InitializeComponent();
        }//end of constructor

        /// <summary>
        /// Adds an icon that is associated with a particular file. 
        /// </summary>
        /// <param name="fileName">Physical file name</param>
        private int AddFileIcon(string fileName)
        {
            SHFILEINFO info = new SHFILEINFO();
            // The shell returns an icon handle that the caller must free, so it is destroyed once
            // the image has been added to the list.
            SHGetFileInfo(fileName, 0, ref info, (uint) Marshal.SizeOf(info), SHGFI_ICON | SHGFI_SMALLICON);
            if (info.hIcon == IntPtr.Zero)
            {
                return -1;
            }
            Icon icon = Icon.FromHandle(info.hIcon);
            smallImageList.Images.Add(icon);
            DestroyIcon(info.hIcon);
            
            string extension = Path.GetExtension(fileName);
            // New images are appended to the end. With three images already present, the new one
            // gets index 3.
            int index = smallImageList.Images.Count - 1;
            // This is only reached when the extension is absent, so Add never meets a duplicate.
            // The first file seen with an extension supplies the icon for every later file with
            // it.
            iconDictionary.Add(extension, index);
            return index;
        }//end of method

        /// <summary>
        /// Gets the index of an image in the image list that corresponds to the specified
        /// file name. 
        /// </summary>
        /// <param name="fileName">Physical file name.</param>        
        public int GetFileIconIndex(string fileName)
        {
            // Extensions are compared case-sensitively, so .TXT and .txt get separate entries.
            // Names without an extension all share one entry.
            string extension = Path.GetExtension(fileName);
            
            if (extension != null)
            {
            if (iconDictionary.ContainsKey(extension) == true)
            {
                return iconDictionary[extension];
            }
            else
            {
                return AddFileIcon(fileName);
            }
            }
            else
            {
                // Only a null file name reaches this branch, and callers get -1 instead of an
                // image index.
                return -1;
            }
        }//end of method

        /// <summary>
        /// Designer generated method.
        /// </summary>
        /// <param name="disposing">true if disposing false otherwise.</param>
        protected override void Dispose( bool disposing )
        {
            // The image list was created inside this container, so it is disposed here as well.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }//end of method

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.smallImageList = new System.Windows.Forms.ImageList(this.components);
            // 
            // smallImageList
            // 
            this.smallImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.smallImageList.TransparentColor = System.Drawing.Color.Transparent;            
        }//end of method
        #endregion
    }//end of class
}//end of namespace
