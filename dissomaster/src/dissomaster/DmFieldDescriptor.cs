/*
 * A user control that shows a field's description label, with a help-text label beneath it that
 * stays hidden until ToggleHelpText shows it. Setting Font passes the font to the description
 * label and derives a smaller help-text font from it, and the preferred size is taken from the
 * inner flow panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace dissomaster
{
    public partial class DmFieldDescriptor : UserControl
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public DmFieldDescriptor()
        {
            InitializeComponent();
            // Clears the designer's placeholder help text so an unset help text stays empty.
            lblHelpText.Text = String.Empty;

            this.lblDescription.FontChanged += 
                new EventHandler(lblDescription_FontChanged);
        }

        void lblDescription_FontChanged(object sender, EventArgs e)
        {
        }

        public DmFieldDescriptor(String helpText)
            : this()
        {
            // Null help text is stored as an empty string.
            this.lblHelpText.Text = (null == helpText ? String.Empty : helpText);
        }


        public override String Text
        {
            get { return lblDescription.Text; }
            set { this.lblDescription.Text = value; }
        }

        public String HelpText
        {
            get { return lblHelpText.Text; }
            set { lblHelpText.Text = value; }
        }

        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                this.lblDescription.Font = value;
                // Runs after base.Font is set, because AdjustHelpTextFont reads the new size from
                // this.Font.
                AdjustHelpTextFont();
            }
        }

        public void AdjustHelpTextFont()
        {
            // At 7 points or more the help text is two points smaller (9pt gives 7pt, 7pt gives
            // 5pt); below 7 points it uses the same font.
            if (this.Font.SizeInPoints >= 7)
            {
                lblHelpText.Font = new Font(this.Font.FontFamily, this.Font.SizeInPoints - 2);
            }
            else
            {
                lblHelpText.Font = this.Font;
            }
        }

        public void ToggleHelpText()
        {
            this.lblHelpText.Visible = !this.lblHelpText.Visible;
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Sizing follows the flow panel's contents rather than the control's designer size of
            // 437 by 150.
            return this.fplLayout.GetPreferredSize(proposedSize);
        }

    }
}
