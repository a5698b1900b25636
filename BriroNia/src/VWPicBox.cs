/*
 * A user control that fills itself with one picture box. It exposes that box's image and re-raises
 * its mouse events with the control itself as sender, so handlers can read the grid position and
 * RxIP.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriroNia
{
    public partial class VWPicBox : UserControl
    {
        /// <summary>
        /// These four grid values are only stored here. Nothing in this class reads them.
        /// </summary>
        public int Max_Col { get; set; }
        public int Max_Row { get; set; }
        public int ColIndex { get; set; }
        public int RowIndex { get; set; }
        
        public string RxIP { get; set; }
        
        public Image Image
        {
            set
            {
                this.picbox.Image = value;
            }

            get
            {
                return this.picbox.Image;
            }
        }

        public VWPicBox()
        {
            InitializeComponent();
            // Defaults to a 1×1 grid at cell (0,0).
            Max_Col = Max_Row = 1;
            RowIndex = ColIndex = 0;
        }

        private void VWPicBox_Load(object sender, EventArgs e)
        {            
        }

        public event MouseEventHandler ImageMouseDown;
        private void Image_MouseDown(object sender, MouseEventArgs e)
        {
            if (ImageMouseDown != null)
            {       
                // The sender is this control, not the inner picture box. Because the box fills the
                // control, the event coordinates match the control's.
                ImageMouseDown(this, e);
            }
        }
        
        public event MouseEventHandler ImageMouseUp;
        private void Image_MouseUp(object sender, MouseEventArgs e)
        {
            if (ImageMouseUp != null)
            {
                ImageMouseUp(this, e);
            }
        }
        
        public event MouseEventHandler ImageMouseDoubleClick;
        private void Image_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (ImageMouseDoubleClick != null)
            {
                ImageMouseDoubleClick(this, e);
            }
        }
    }
}
