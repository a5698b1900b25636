/*
 * WinForms user control that shows one AV device as an icon button with a label, a tooltip, an
 * optional checkbox and a monitor-on picture. Mouse events from the button, the label and the
 * control itself are raised again as the UC* events, always with this control as sender. Focus is
 * shown only through BackColor, and SetFocus and ClearFocus keep the checkbox in step when it is
 * visible. The video-wall fields start at -1 from init() and SetStatus clears x and y for any off
 * status. The static helpers act on the direct children of a panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriroNia
{
    public partial class UC_AVIcon : UserControl
    {

        /// <summary>
        /// Equals the Width that SetSize gives an 80-pixel button (80 + 15).
        /// </summary>
        public const int WIDTH = 95;
        /// <summary>
        /// 95 + 48 = 143, which matches the designer height.
        /// </summary>
        public const int HEIGHT = WIDTH + 48;

        /// <summary>
        /// init() does not touch this, so VWIndex stays 0 until a caller sets it.
        /// </summary>
        int vw_index = 0;
        public string IP
        {
            get { return _ip; }
            set { _ip = value; }
        }

        public string IconToolTipText
        {
            // No field backs this; the text lives in toolTip1 for btnIcon, so reading returns
            // whatever the tooltip currently holds.
            get { return toolTip1.GetToolTip(btnIcon); }
            set { toolTip1.SetToolTip(btnIcon, value); }
        }

        public string CustomName
        {
            get { return _customname; }
            set { _customname = value; }
        }

        public string Label
        {
            get { return label1.Text; }
            set { label1.Text = value; }
        }

        public int VW_X { get { return vw_x; } set { vw_x = value; } }
        public int VW_Y { get { return vw_y; } set { vw_y = value; } }
        public int VW_Type { get { return vw_type; } set { vw_type = value; } }
        public int VW_COLS { get { return vw_cols; } set { vw_cols = value; } }
        public int VW_ROWS { get { return vw_rows; } set { vw_rows = value; } }
        public int Outer_VW_Index { get { return outer_vw_index; } set { outer_vw_index = value; } }

        public AVInfo TargetTx { get { return target_tx; } set { target_tx = value; } }

        public int ImageIndex
        {
            get { return btnIcon.ImageIndex; }
            set { btnIcon.ImageIndex = value; }
        }
        /// <summary>
        /// The setter changes only btnIcon.ImageList, not imageList1, so SetStatus keeps checking
        /// the image count of imageList1.
        /// </summary>
        public ImageList ImageList
        {
            get { return btnIcon.ImageList; }
            set { btnIcon.ImageList = value; }
        }

        public bool UseCheckbox
        {
            get { return checkBox1.Visible; }
            set
            {
                // Hiding the checkbox also disables it, so checkBox1_Click then returns early for
                // every sender; CheckboxEnabled can later change Enabled on its own.
                checkBox1.Visible = checkBox1.Enabled = value;
            }
        }

        public bool IsChecked
        {
            // Read-only; SetChecked, SetFocus and ClearFocus change the state.
            get { return checkBox1.Checked; }
        }

        /// <summary>
        /// Focus is inferred only from the LightGray BackColor that SetFocus applies.
        /// </summary>
        public bool IsFocused
        {
            get { return BackColor == Color.LightGray; }
        }

        /// <summary>
        /// Subscribers always receive this control as sender, never the inner button or label.
        /// </summary>
        public event MouseEventHandler UCMouseDown;
        public event MouseEventHandler UCMouseMove;
        public event MouseEventHandler UCMouseUp;
        public event System.EventHandler UCMouseHover;

        public event System.EventHandler UCClick;

        public int VWIndex
        {
            get { return vw_index; }
            set { vw_index = value; }
        }
        private string _ip;
        private string _customname;

        int vw_x;
        int vw_y;
        int vw_type;
        int vw_cols;
        int vw_rows;
        int outer_vw_index;

        AVInfo target_tx;

        public UC_AVIcon()
        {
            // InitializeComponent must run first because init() uses imageList1, btnIcon and
            // pictureBox1.
            InitializeComponent();

            init();
        }
        public UC_AVIcon(ImageList imgList)
        {
            InitializeComponent();
            // Replaces the designer's list before init(), which then assigns it to the button.
            imageList1 = imgList;

            init();
        }

        #region MONITOR ON/OFF CONTROL

        public bool MonitorOn
        {
            // The monitor-on state is just the visibility of pictureBox1, which init() hides.
            get { return pictureBox1.Visible; }
            set { pictureBox1.Visible = value; }
        }
        #endregion


        /// <summary>
        /// -1 marks an icon with no video-wall position; 1 column by 1 row is a single cell.
        /// </summary>
        private void init()
        {
            vw_x = -1;
            vw_y = -1;
            vw_type = -1;
            vw_cols = 1;
            vw_rows = 1;
            outer_vw_index = -1;
            // Status "1" leaves vw_x and vw_y at the -1 set just above; only other values clear
            // them.
            SetStatus("1");
            ImageList = imageList1;
            pictureBox1.Visible = false;
            ScreenMode = VWScreenMode.LandScape;
            // TargetTx starts as a new AVInfo rather than null.
            target_tx = new AVInfo(0);
        }
        public void SetChecked(bool yesno)
        {
            checkBox1.Checked = yesno;
        }
        /// <summary>
        /// "1" shows image 0, "2" shows image 3, and anything else shows image 1 and clears the
        /// wall position. Nothing happens when the list holds more than 4 images.
        /// </summary>
        public void SetStatus(string onoff)
        {
            // The checks use ordinal string equality, so values such as "01" fall into the off
            // branch, and a null argument throws at onoff.Equals.
            if (imageList1.Images.Count > 4) return;
            if (onoff.Equals("1"))
            {
                btnIcon.ImageIndex = 0; // On
            }
            else if (onoff.Equals("2"))
            {
                btnIcon.ImageIndex = 3;
            }
            else
            {
                btnIcon.ImageIndex = 1; // Off
                // Only x and y are cleared; type, cols, rows and the outer index keep their
                // values.
                vw_x = -1; vw_y = -1;
            }
        }
        /// <summary>
        /// For width 80 and height 61, the control becomes 95 wide and 61 + label height + 10 high.
        /// </summary>
        public void SetSize(int width, int height)
        {
            // Button and label share the given width, and the control is 15 pixels wider. Its
            // height adds the label height plus 10 to the button height.
            Width = width + 15;
            btnIcon.Width = label1.Width = width;
            Height = height + label1.Height + 10;
            btnIcon.Height = height;
        }

        /// <summary>
        /// The sender passed on here does not matter, because UC_MouseDown always raises with this.
        /// </summary>
        private void UC_AVIcon_MouseDown(object sender, MouseEventArgs e)
        {
            UC_MouseDown(sender, e);
        }
        private void UC_MouseHover(object sender, EventArgs e)
        {
            if (UCMouseHover != null)
            {
                UCMouseHover(this, e);
            }
        }
        private void UC_MouseDown(object sender, MouseEventArgs e)
        {
            if (UCMouseDown != null)
            {
                UCMouseDown(this, e);
            }
        }
        private void btnIcon_MouseDown(object sender, MouseEventArgs e)
        {
            // Button and label presses are forwarded as presses on the whole control.
            UC_MouseDown(this, e);
        }

        private void label1_MouseDown(object sender, MouseEventArgs e)
        {
            UC_MouseDown(this, e);
        }

        private void UC_AVIcon_MouseMove(object sender, MouseEventArgs e)
        {
            UC_MouseMove(sender, e);
        }
        private void UC_MouseMove(object sender, MouseEventArgs e)
        {
            if (UCMouseMove != null)
            {
                UCMouseMove(this, e);
            }
        }

        private void btnIcon_MouseMove(object sender, MouseEventArgs e)
        {
            UC_MouseMove(this, e);
        }

        private void label1_MouseMove(object sender, MouseEventArgs e)
        {
            UC_MouseMove(this, e);
        }

        private void UC_MouseUp(object sender, MouseEventArgs e)
        {
            if (UCMouseUp != null)
            {
                UCMouseUp(this, e);
            }
        }

        private void UC_AVIcon_MouseUp(object sender, MouseEventArgs e)
        {
            UC_MouseUp(sender, e);
        }

        private void btnIcon_MouseUp(object sender, MouseEventArgs e)
        {
            UC_MouseUp(this, e);
        }

        private void label1_MouseUp(object sender, MouseEventArgs e)
        {
            UC_MouseUp(this, e);
        }

        public void ClearFocus(bool clearCheckbox = true)
        {
            // White is any color other than LightGray, so IsFocused becomes false. Passing false
            // for clearCheckbox keeps the checkbox state.
            BackColor = Color.White;
            if (clearCheckbox)
            {
                if (UseCheckbox) checkBox1.Checked = false;
            }
        }

        public void SetFocus()
        {
            BackColor = Color.LightGray;
            // The checkbox is ticked only when it is visible, so a hidden checkbox keeps its old
            // state.
            if (UseCheckbox) checkBox1.Checked = true;
        }

        /// <summary>
        /// Only direct children of the panel are visited.
        /// </summary>
        public static void ClearAll(Panel pn, bool clearCheckbox = true)
        {
            // Children of any other type are skipped.
            foreach (Control cont in pn.Controls)
            {
                if (cont is UC_AVIcon)
                {
                    UC_AVIcon instance = (UC_AVIcon)cont;
                    instance.ClearFocus(clearCheckbox);
                }
            }
        }

        public static void EnableAllCheckbox(Panel pn, bool enabled)
        {
            foreach (Control cont in pn.Controls)
            {
                if (cont is UC_AVIcon)
                {
                    UC_AVIcon instance = (UC_AVIcon)cont;
                    // Only Enabled changes and visibility is left as it is. A disabled checkbox
                    // makes checkBox1_Click ignore clicks from every sender.
                    instance.CheckboxEnabled = enabled;
                }
            }
        }


        private void btnIcon_MouseHover(object sender, EventArgs e)
        {
            // UC_MouseHover raises with this, so the button's sender is replaced.
            UC_MouseHover(sender, e);
        }

        /// <summary>
        /// Shared Click handler for the button, the label, the control and the checkbox. The
        /// checkbox toggles itself, so only the other senders flip it here. A left MouseDown is
        /// raised first so listeners see a press before UCClick.
        /// </summary>
        private void checkBox1_Click(object sender, EventArgs e)
        {
            if (!checkBox1.Enabled) return;
            // The synthetic event carries zero clicks at coordinates 0,0, so listeners should not
            // rely on its position.
            UC_MouseDown(this, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
            if (!(sender is CheckBox))
            {
                checkBox1.Checked = !checkBox1.Checked;
            }
            if (UCClick != null) UCClick(this, e);
        }

        public bool CheckboxEnabled
        {
            get { return checkBox1.Enabled; }
            set { checkBox1.Enabled = value; }
        }

        /// <summary>
        /// init() sets this to LandScape.
        /// </summary>
        public VWScreenMode ScreenMode { get; set; }

        /// <summary>
        /// There is no default, so this is null until a caller assigns it.
        /// </summary>
        public string DefaultChSelect { get; set; }

    }
}
