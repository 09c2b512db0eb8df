/*
 * A Windows Forms control with no behaviour of its own: OnPaint defers to the base class,
 * InitializeComponent only suspends and resumes layout, and Dispose releases the designer
 * component container when one exists.
 */
using System.ComponentModel;
using System.Windows.Forms;
using MelviNor.Client.VoicemeetingManaged;

namespace MelviNor.Client.QUATELIOControl.View
{
    public class VideoPanelForm : System.Windows.Forms.Control
    {
        private System.ComponentModel.IContainer components;

        public VideoPanelForm()
        {
            InitializeComponent();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
